// Stand-in for the Unity engine's Vector3.
namespace UnityEngine;

public record struct Vector3(float x, float y, float z)
{
    public static Vector3 zero => default;

    /// <summary>
    /// Zero gives NaN here; Unity gives zero.
    /// </summary>
    public readonly Vector3 normalized => this * (1f / Mathf.Sqrt((x * x) + (y * y) + (z * z)));

    public static Vector3 operator +(Vector3 first, Vector3 second) => new(first.x + second.x, first.y + second.y, first.z + second.z);

    public static Vector3 operator *(Vector3 vector, float factor) => new(vector.x * factor, vector.y * factor, vector.z * factor);
}
