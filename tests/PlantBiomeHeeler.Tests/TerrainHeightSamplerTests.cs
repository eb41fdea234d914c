/*
 * Checks TerrainHeightSampler against ground shaped by the host: heights come from zones the biome
 * sampler has prepared, are blended linearly between one-metre samples and never fall below the
 * water level passed in.
 */
using PlantBiomeHeeler.Core.Visuals;
using UnityEngine;
using Xunit;

namespace PlantBiomeHeeler.Tests;

public sealed class TerrainHeightSamplerTests : HostedTest
{
    private const float WaterLevel = 30f;

    private readonly PlantBiomeSampler _biomeSampler = new();
    private readonly TerrainHeightSampler _heightSampler;

    public TerrainHeightSamplerTests()
    {
        _heightSampler = new TerrainHeightSampler(_biomeSampler);
    }

    [Fact]
    public void HeightBlendsBetweenSamplesAndReachesTheLastSampleAtTheEdge()
    {
        Host.SetGroundHeight(34f, 1f, -40f, 1f, 40f);
        Host.SetGroundHeight(40f, 32f, -40f, 32f, 40f);
        _biomeSampler.Prepare(new Vector2(0f, 0f), 10f);

        // At x = 0.25 the height is a quarter of the way from the 32 m sample at 0 to the 34 m one
        // at 1, giving 32.5; at 31.75 it is three quarters from 32 m at 31 to 40 m at 32, giving
        // 38.
        Assert.Equal(32.5f, _heightSampler.SampleSurfaceHeight(new Vector2(0.25f, 0f), WaterLevel), 3);
        // The heightmap centred on 0 ends at x = 32, its 65th sample.
        Assert.Equal(38f, _heightSampler.SampleSurfaceHeight(new Vector2(31.75f, 0f), WaterLevel), 3);
    }

    [Fact]
    public void HeightIsNeverUnderWater()
    {
        // Ground sunk to 20 m lies below the 30 m water level, so the surface reads 30.
        Host.SetGroundHeight(20f, -4f, -4f, 4f, 4f);
        _biomeSampler.Prepare(new Vector2(0f, 0f), 10f);

        Assert.Equal(WaterLevel, _heightSampler.SampleSurfaceHeight(new Vector2(0f, 0f), WaterLevel));
        // Zones the sampler has not cached also sit at water level.
        Assert.Equal(WaterLevel, _heightSampler.SampleSurfaceHeight(new Vector2(500f, 0f), WaterLevel));
    }
}
