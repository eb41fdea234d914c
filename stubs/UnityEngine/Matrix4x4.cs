// Stand-in for the Unity engine's Matrix4x4, on System.Numerics.
namespace UnityEngine;

public readonly record struct Matrix4x4(System.Numerics.Matrix4x4 Value)
{
    public static Matrix4x4 identity => new(System.Numerics.Matrix4x4.Identity);
}
