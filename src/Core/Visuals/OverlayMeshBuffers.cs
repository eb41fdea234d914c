/*
 * Collects vertices, colors, optional UVs and triangle indices in reusable lists, then writes them
 * into a Unity Mesh. AddVertex returns the new vertex's index for use in AddTriangle or AddQuad.
 * Clear empties the lists and keeps their capacity for the next build.
 */
using System.Collections.Generic;
using UnityEngine;

namespace PlantBiomeHeeler.Core.Visuals
{
    internal sealed class OverlayMeshBuffers
    {
        private readonly List<Vector3> _vertices;
        private readonly List<Color32> _colors;
        private readonly List<Vector2> _uvs;
        private readonly List<int> _indices;

        public OverlayMeshBuffers(int vertexCapacity)
        {
            _vertices = new List<Vector3>(vertexCapacity);
            _colors = new List<Color32>(vertexCapacity);
            _uvs = new List<Vector2>();
            _indices = new List<int>(vertexCapacity * 2);
        }

        /// <summary>
        /// True once any triangle has been added. Vertices alone do not count.
        /// </summary>
        public bool HasGeometry => _indices.Count > 0;

        public void Clear()
        {
            _vertices.Clear();
            _colors.Clear();
            _uvs.Clear();
            _indices.Clear();
        }

        public int AddVertex(Vector3 position, Color32 color)
        {
            _vertices.Add(position);
            _colors.Add(color);
            return _vertices.Count - 1;
        }

        /// <summary>
        /// The UV is appended alongside the position and color, keeping it at the same index as the
        /// vertex.
        /// </summary>
        public int AddVertex(Vector3 position, Color32 color, Vector2 uv)
        {
            _uvs.Add(uv);
            return AddVertex(position, color);
        }

        public void AddTriangle(int first, int second, int third)
        {
            _indices.Add(first);
            _indices.Add(second);
            _indices.Add(third);
        }

        public void AddQuad(int first, int second, int third, int fourth)
        {
            AddTriangle(first, second, third);
            // Splits the quad along the first-third diagonal. Giving the corners in order around
            // the quad keeps both triangles in the same winding.
            AddTriangle(first, third, fourth);
        }

        public void ApplyTo(Mesh mesh)
        {
            // Cleared first so that empty buffers leave the mesh empty rather than holding the
            // previous geometry.
            mesh.Clear();

            if (_vertices.Count == 0)
            {
                return;
            }

            mesh.SetVertices(_vertices);
            mesh.SetColors(_colors);
            // UV channel 0 is set only when some vertex was added with a UV.
            if (_uvs.Count > 0)
            {
                mesh.SetUVs(0, _uvs);
            }
            // The final argument recalculates the mesh bounds from the new indices.
            mesh.SetIndices(_indices, MeshTopology.Triangles, 0, true);
        }
    }
}
