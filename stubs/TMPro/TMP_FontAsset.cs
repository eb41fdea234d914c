// Stand-in for TextMeshPro's TMP_FontAsset: a name, with no glyphs.
namespace TMPro;

public sealed class TMP_FontAsset : UnityEngine.Object
{
}
