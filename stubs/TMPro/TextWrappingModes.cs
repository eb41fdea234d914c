// Stand-in for TextMeshPro's TextWrappingModes.
namespace TMPro;

public enum TextWrappingModes
{
    NoWrap = 0,
    Normal = 1
}
