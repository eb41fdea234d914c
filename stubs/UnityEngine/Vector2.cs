// Stand-in for the Unity engine's Vector2, compared by value.
namespace UnityEngine;

public record struct Vector2(float x, float y)
{
    public readonly float sqrMagnitude => (x * x) + (y * y);

    /// <summary>
    /// A zero vector gives NaN here; Unity's normalized gives zero for near-zero lengths.
    /// </summary>
    public readonly Vector2 normalized => this / Mathf.Sqrt(sqrMagnitude);

    public static float Dot(Vector2 first, Vector2 second)
    {
        return (first.x * second.x) + (first.y * second.y);
    }

    public static Vector2 operator +(Vector2 first, Vector2 second) => new(first.x + second.x, first.y + second.y);

    public static Vector2 operator -(Vector2 first, Vector2 second) => new(first.x - second.x, first.y - second.y);

    public static Vector2 operator *(Vector2 vector, float factor) => new(vector.x * factor, vector.y * factor);

    public static Vector2 operator /(Vector2 vector, float divisor) => new(vector.x / divisor, vector.y / divisor);
}
