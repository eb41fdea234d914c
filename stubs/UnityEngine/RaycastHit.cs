// Stand-in for the Unity engine's RaycastHit.
namespace UnityEngine;

public struct RaycastHit
{
    public Vector3 point { get; set; }
}
