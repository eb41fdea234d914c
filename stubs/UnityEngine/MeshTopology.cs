// Stand-in for the Unity engine's MeshTopology.
namespace UnityEngine;

public enum MeshTopology
{
    Triangles = 0
}
