// Stand-in for the Unity engine's Mathf, on System.MathF.
using System;
using System.Numerics;

namespace UnityEngine;

public static class Mathf
{
    public static float Sqrt(float value) => MathF.Sqrt(value);

    public static float Round(float value) => MathF.Round(value);

    public static int RoundToInt(float value) => (int)MathF.Round(value);

    public static int FloorToInt(float value) => (int)MathF.Floor(value);

    public static int CeilToInt(float value) => (int)MathF.Ceiling(value);

    public static int Min(int first, int second) => Math.Min(first, second);

    public static int Max(int first, int second) => Math.Max(first, second);

    public static float Max(float first, float second) => MathF.Max(first, second);

    /// <summary>
    /// With min above max and value below min this gives max; Unity's Clamp gives min.
    /// </summary>
    public static float Clamp(float value, float min, float max) => MathF.Min(MathF.Max(value, min), max);

    public static float Clamp01(float value) => Clamp(value, 0f, 1f);

    public static float LerpUnclamped(float from, float to, float fraction) => from + ((to - from) * fraction);

    public static int NextPowerOfTwo(int value) => (int)BitOperations.RoundUpToPowerOf2((uint)value);
}
