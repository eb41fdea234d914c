// Stand-in for the Unity engine's Physics: rays meet only the game stand-in's heightmap ground.
namespace UnityEngine;

public static class Physics
{
    private const float StepLength = 0.05f;

    /// <summary>
    /// Walks the ray in short steps up to maxDistance and reports the first point at or under the
    /// ground. The layer mask is not read: the ground is all there is.
    /// </summary>
    public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
    {
        Vector3 step = direction.normalized * StepLength;
        Vector3 point = origin;
        for (float distance = 0f; distance <= maxDistance; distance += StepLength, point += step)
        {
            if (Heightmap.TryGetGroundHeight(point, out float groundHeight) && point.y <= groundHeight)
            {
                hitInfo = new RaycastHit { point = point };
                return true;
            }
        }

        hitInfo = default;
        return false;
    }
}
