// Stand-in for the Unity engine's Color.
using System;

namespace UnityEngine;

public record struct Color(float r, float g, float b, float a)
{
    public Color(float r, float g, float b)
        : this(r, g, b, 1f)
    {
    }

    public static Color white => new(1f, 1f, 1f, 1f);

    /// <summary>
    /// The colour converted from sRGB to linear space; alpha is kept.
    /// </summary>
    public readonly Color linear => new(ToLinear(r), ToLinear(g), ToLinear(b), a);

    private static float ToLinear(float value)
    {
        return value <= 0.04045f ? value / 12.92f : MathF.Pow((value + 0.055f) / 1.055f, 2.4f);
    }

    public static implicit operator Color32(Color color)
    {
        return new Color32(ToByte(color.r), ToByte(color.g), ToByte(color.b), ToByte(color.a));
    }

    private static byte ToByte(float value)
    {
        return (byte)Mathf.RoundToInt(Mathf.Clamp01(value) * 255f);
    }
}
