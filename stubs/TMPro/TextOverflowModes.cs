// Stand-in for TextMeshPro's TextOverflowModes.
namespace TMPro;

public enum TextOverflowModes
{
    Overflow = 0
}
