/*
 * Checks the radial fade of OverlayVertexFactory fill colours: after Prepare with a spec focused
 * on cell (0, 0), a point's alpha is read at three distances from that cell's centre.
 */
using PlantBiomeHeeler.Core.Visuals;
using UnityEngine;
using Xunit;

namespace PlantBiomeHeeler.Tests;

public sealed class OverlayVertexFactoryTests : HostedTest
{
    [Fact]
    public void RadialFadeKeepsAlphaInsideEasesItInTheBandAndClearsItOutside()
    {
        var factory = new OverlayVertexFactory(new TerrainHeightSampler(new PlantBiomeSampler()));
        // Focus cell (0, 0) has its centre at (0.5, 0.5); the fade band runs from 6.5 to 10.
        factory.Prepare(new OverlayBuildSpec(0, 0, 10f, 0f, 1f, 1f, 0.1f, 30f, false, 2f, 0.15f));

        // Distance 6.4, short of the band's 6.5 start, keeps full alpha.
        Assert.Equal(255, factory.GetFillColor(Heightmap.Biome.Meadows, new Vector2(6.9f, 0.5f)).a);
        // Distance 7.2: linear 0.8, smoothstep 0.896.
        Assert.Equal(228, factory.GetFillColor(Heightmap.Biome.Meadows, new Vector2(7.7f, 0.5f)).a);
        // Distance 10, the band's outer end, leaves no alpha.
        Assert.Equal(0, factory.GetFillColor(Heightmap.Biome.Meadows, new Vector2(0.5f, 10.5f)).a);
    }
}
