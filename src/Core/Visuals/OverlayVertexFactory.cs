/*
 * Turns 2D points, where y is world z, into overlay vertex data. Each point gets a world position
 * draped on terrain or water plus a height offset, fill and border colors per biome, and a hatch
 * texture coordinate. Prepare must run with a spec before the Get methods, because it caches the
 * focus, radii, hatch parameters and per-biome colors. Colors keep full alpha within 65% of the
 * radius, then fade to zero at the radius along a smoothstep curve.
 */
using PlantBiomeHeeler.Configuration;
using UnityEngine;

namespace PlantBiomeHeeler.Core.Visuals
{
    internal sealed class OverlayVertexFactory
    {
        // Fraction of the radius kept at full color before the fade begins.
        private const float InnerFadeFraction = 0.65f;

        private readonly TerrainHeightSampler _heightSampler;
        private readonly Color32[] _fillColors = new Color32[BiomeHelpers.Count];
        private readonly Color32[] _borderColors = new Color32[BiomeHelpers.Count];

        private Vector2 _focus;
        private float _radius;
        private float _radiusSquared;
        private float _innerRadius;
        private float _innerRadiusSquared;
        private float _heightOffset;
        private float _waterLevel;
        private float _hatchOrigin;
        private float _hatchFrequency;

        public OverlayVertexFactory(TerrainHeightSampler heightSampler)
        {
            _heightSampler = heightSampler;
        }

        public void Prepare(in OverlayBuildSpec spec)
        {
            _focus = spec.FocusCenter;
            _radius = spec.Radius;
            _radiusSquared = spec.Radius * spec.Radius;
            // For example, radius 40 gives an inner radius of 26.
            _innerRadius = spec.Radius * InnerFadeFraction;
            _innerRadiusSquared = _innerRadius * _innerRadius;
            _heightOffset = spec.HeightOffset;
            _waterLevel = spec.WaterLevel;

            // Stripes run along x + z; the origin is snapped to a whole stripe period.
            float orthogonalPeriod = spec.HatchLineSpacing * Mathf.Sqrt(2f);
            // Lines x+z=c and x+z=c+p lie p/√2 apart, so a period of spacing·√2 along x+z keeps
            // stripes exactly spacing apart. Spacing 2 gives period ≈2.83 and frequency ≈0.354.
            _hatchFrequency = 1f / orthogonalPeriod;
            // Shifting the origin by a whole period shifts u by an integer. The stripes therefore
            // stay fixed in the world while u stays small near the focus.
            _hatchOrigin = Mathf.Round((_focus.x + _focus.y) / orthogonalPeriod) * orthogonalPeriod;

            for (Heightmap.BiomeIndex idx = Heightmap.BiomeIndex.Meadows; idx < Heightmap.BiomeIndex.Count; idx++)
            {
                // Converted to linear space before it is stored as a vertex color.
                Color biomeColor = ModConfig.GetBiomeColor(idx.ToBiome()).linear;
                Color borderColor = biomeColor;
                // The border replaces the configured alpha with BorderOpacity. The fill instead
                // scales it, so config alpha 0.8 with interior opacity 0.5 gives 0.4.
                borderColor.a = spec.BorderOpacity;

                biomeColor.a *= spec.InteriorOpacity;

                _fillColors[(int)idx] = biomeColor;
                _borderColors[(int)idx] = borderColor;
            }
        }

        public Vector3 GetPosition(Vector2 point)
        {
            // The height is terrain or water, whichever is higher, plus the offset.
            return new Vector3(point.x, _heightSampler.SampleSurfaceHeight(point, _waterLevel) + _heightOffset, point.y);
        }

        public Color32 GetFillColor(Heightmap.Biome biome, Vector2 point)
        {
            return ApplyRadialFade(_fillColors[biome.ToIndex()], point);
        }

        public Color32 GetBorderColor(Heightmap.Biome biome, Vector2 point)
        {
            return ApplyRadialFade(_borderColors[biome.ToIndex()], point);
        }

        public Vector2 GetHatchUv(Vector2 point)
        {
            return new Vector2((point.x + point.y - _hatchOrigin) * _hatchFrequency, 0f);
        }

        private Color32 ApplyRadialFade(Color32 color, Vector2 point)
        {
            float deltaX = point.x - _focus.x;
            float deltaZ = point.y - _focus.y;
            float distanceSquared = (deltaX * deltaX) + (deltaZ * deltaZ);

            if (distanceSquared <= _innerRadiusSquared)
            {
                return color;
            }
            if (distanceSquared >= _radiusSquared)
            {
                color.a = 0;
                return color;
            }

            float distance = Mathf.Sqrt(distanceSquared);
            float linear = (_radius - distance) / (_radius - _innerRadius);
            // Smoothstep of linear. With radius 40 and inner radius 26, distance 33 gives linear
            // 0.5 and factor 0.5. Distance 29.5 gives linear 0.75 and factor 0.84375.
            float factor = linear * linear * (3f - (2f * linear));
            // Scales the stored alpha and truncates it to a byte.
            color.a = (byte)(color.a * factor);
            return color;
        }
    }
}
