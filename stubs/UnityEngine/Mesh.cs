// Stand-in for the Unity engine's Mesh: keeps the geometry it is given and gives it back.
using System;
using System.Collections.Generic;
using UnityEngine.Rendering;

namespace UnityEngine;

public sealed class Mesh : Object
{
    private int[] _indices = Array.Empty<int>();

    public IndexFormat indexFormat { get; set; }

    public Vector3[] vertices { get; private set; } = Array.Empty<Vector3>();

    public Color32[] colors32 { get; private set; } = Array.Empty<Color32>();

    public Vector2[] uv { get; private set; } = Array.Empty<Vector2>();

    public int vertexCount => vertices.Length;

    public void MarkDynamic()
    {
    }

    public void Clear()
    {
        vertices = Array.Empty<Vector3>();
        colors32 = Array.Empty<Color32>();
        uv = Array.Empty<Vector2>();
        _indices = Array.Empty<int>();
    }

    public void SetVertices(List<Vector3> inVertices)
    {
        vertices = inVertices.ToArray();
    }

    public void SetColors(List<Color32> inColors)
    {
        colors32 = inColors.ToArray();
    }

    /// <summary>
    /// Any channel fills uv here; Unity writes the channel named.
    /// </summary>
    public void SetUVs(int channel, List<Vector2> uvs)
    {
        uv = uvs.ToArray();
    }

    /// <summary>
    /// Topology and submesh are ignored here; Unity keeps indices per submesh.
    /// </summary>
    public void SetIndices(List<int> indices, MeshTopology topology, int submesh, bool calculateBounds)
    {
        _indices = indices.ToArray();
    }

    public int[] GetIndices(int submesh)
    {
        return (int[])_indices.Clone();
    }
}
