// Stand-in for Unity UI's Image.
namespace UnityEngine.UI;

public sealed class Image : Graphic
{
}
