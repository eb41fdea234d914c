/*
 * Gathers the loaded heightmaps whose zones reach a focus circle and keys them by zone coordinate,
 * then answers heightmap and biome lookups for points in that area. Prepare must run before any
 * lookup. A point whose zone has no collected heightmap classifies as Biome.None.
 * TerrainHeightSampler shares this same map for its height lookups.
 */
using System.Collections.Generic;
using UnityEngine;

namespace PlantBiomeHeeler.Core.Visuals
{
    internal sealed class PlantBiomeSampler
    {
        // Half the diagonal of a 64x64-unit heightmap zone (45.25 units).
        private const float ZoneHalfDiagonal = 45.26f;

        private readonly Dictionary<Vector2s, Heightmap> _heightmapsByZone = new Dictionary<Vector2s, Heightmap>(64);

        /// <summary>
        /// Exposes the heightmaps kept by the last Prepare.
        /// </summary>
        public Dictionary<Vector2s, Heightmap>.ValueCollection Heightmaps => _heightmapsByZone.Values;

        public static bool IsWithinReach(Vector3 heightmapCenter, Vector2 focus, float radius)
        {
            // Keep zones reaching the radius from their center, so the whole circle stays classified.
            float reach = radius + ZoneHalfDiagonal;
            float deltaX = heightmapCenter.x - focus.x;
            float deltaZ = heightmapCenter.z - focus.y;
            // Compares squared distances to avoid a square root. Radius 30 gives a reach of 75.26.
            return (deltaX * deltaX) + (deltaZ * deltaZ) <= reach * reach;
        }

        public void Prepare(Vector2 focus, float radius)
        {
            // Heightmaps from an earlier focus are dropped before the new set is collected.
            _heightmapsByZone.Clear();
            List<Heightmap> allHeightmaps = Heightmap.GetAllHeightmaps();
            for (int heightmapIdx = 0; heightmapIdx < allHeightmaps.Count; heightmapIdx++)
            {
                Heightmap heightmap = allHeightmaps[heightmapIdx];
                Vector3 heightmapCenter = heightmap.transform.position;
                if (IsWithinReach(heightmapCenter, focus, radius))
                {
                    // If two heightmaps resolve to the same zone, the later one in the list
                    // replaces the earlier.
                    _heightmapsByZone[ZoneSystem.GetZone(heightmapCenter)] = heightmap;
                }
            }
        }

        public void Clear()
        {
            _heightmapsByZone.Clear();
        }

        public bool TryGetHeightmap(Vector2 point, out Heightmap heightmap)
        {
            // The point is lifted to world space at y 0. Only x and z decide the zone.
            return _heightmapsByZone.TryGetValue(ZoneSystem.GetZone(new Vector3(point.x, 0f, point.y)), out heightmap);
        }

        public Heightmap.Biome Classify(Vector2 point)
        {
            if (!TryGetHeightmap(point, out Heightmap heightmap))
            {
                return Heightmap.Biome.None;
            }

            return heightmap.GetBiome(new Vector3(point.x, 0f, point.y), 0.02f, false);
        }
    }
}
