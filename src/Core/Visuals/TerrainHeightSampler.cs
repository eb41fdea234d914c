/*
 * Returns the surface height at a world point by bilinear interpolation over the heightmap that
 * the biome sampler holds for that point's zone. The result is raised to at least the water level.
 * Points with no heightmap return the water level itself.
 */
using System.Collections.Generic;
using UnityEngine;

namespace PlantBiomeHeeler.Core.Visuals
{
    internal sealed class TerrainHeightSampler
    {
        private readonly PlantBiomeSampler _biomeSampler;

        public TerrainHeightSampler(PlantBiomeSampler biomeSampler)
        {
            _biomeSampler = biomeSampler;
        }

        public float SampleSurfaceHeight(Vector2 point, float waterLevel)
        {
            if (!_biomeSampler.TryGetHeightmap(point, out Heightmap heightmap))
            {
                return waterLevel;
            }

            int resolution = heightmap.m_width;
            // Heights form a (resolution+1)-square vertex grid stored row by row along z, so one
            // row advances the index by stride.
            int stride = resolution + 1;
            float scale = heightmap.m_scale;
            float halfExtent = resolution * scale * 0.5f;
            Vector3 center = heightmap.transform.position;

            // Converts to grid units from the heightmap's corner and clamps to its edges.
            // Resolution 64, scale 1, center x 100 and point x 80 give (80-100+32)/1 = 12.
            float gridX = Mathf.Clamp((point.x - center.x + halfExtent) / scale, 0f, resolution);
            float gridZ = Mathf.Clamp((point.y - center.z + halfExtent) / scale, 0f, resolution);
            // At the far edge gridX equals resolution, so the cell is capped at the last one and
            // fractionX becomes 1. This keeps cellX+1 inside the row.
            int cellX = Mathf.Min((int)gridX, resolution - 1);
            int cellZ = Mathf.Min((int)gridZ, resolution - 1);
            float fractionX = gridX - cellX;
            float fractionZ = gridZ - cellZ;

            List<float> heights = heightmap.m_heights;
            int bottomIndex = (cellZ * stride) + cellX;
            int topIndex = bottomIndex + stride;
            float bottom = Mathf.LerpUnclamped(heights[bottomIndex], heights[bottomIndex + 1], fractionX);
            float top = Mathf.LerpUnclamped(heights[topIndex], heights[topIndex + 1], fractionX);
            // Stored heights are relative to the heightmap's transform, so its y is added.
            float terrainHeight = center.y + Mathf.LerpUnclamped(bottom, top, fractionZ);

            return Mathf.Max(terrainHeight, waterLevel);
        }
    }
}
