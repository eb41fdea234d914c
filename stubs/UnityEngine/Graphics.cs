// Stand-in for the Unity engine's Graphics: there is no renderer, so a draw is only recorded.
using System.Collections.Generic;

namespace UnityEngine;

public static class Graphics
{
    /// <summary>
    /// Stand-in only: the meshes drawn since the frame began, with their materials.
    /// </summary>
    public static List<(Mesh Mesh, Material Material)> Draws { get; } = new();

    public static void DrawMesh(Mesh mesh, Matrix4x4 matrix, Material material, int layer)
    {
        Draws.Add((mesh, material));
    }
}
