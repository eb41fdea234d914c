// Stand-in for the Unity engine's ColorUtility.
namespace UnityEngine;

public static class ColorUtility
{
    public static string ToHtmlStringRGB(Color color)
    {
        Color32 color32 = color;
        return $"{color32.r:X2}{color32.g:X2}{color32.b:X2}";
    }
}
