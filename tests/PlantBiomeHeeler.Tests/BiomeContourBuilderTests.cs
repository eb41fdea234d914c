using System;
using System.Linq;
using PlantBiomeHeeler.Configuration;
using PlantBiomeHeeler.Core.Visuals;
using UnityEngine;
using Xunit;

namespace PlantBiomeHeeler.Tests;

/// <summary>
/// The contour rules, through the mesh builder that drives them. A sample's biome covers the square
/// of half a metre around it, so lattice nodes (at whole metres plus a half) take the sample north
/// and east of them.
/// </summary>
public sealed class BiomeContourBuilderTests : HostedTest
{
    private const float CrossingTolerance = 1f / 64f;

    private readonly Mesh _fill = new();
    private readonly Mesh _border = new();

    [Fact]
    public void StraightSplitFillsEachSideWithItsBiomeAndJoinsTheBoundaryIntoOneStrip()
    {
        Host.PaintBiome(Heightmap.Biome.BlackForest, 3f, -40f, 40f, 40f);
        Build(0, 0, 6f);

        Vector3[] border = _border.vertices;
        Assert.All(border.Where((_, index) => index % 2 == 0), inner => Assert.InRange(inner.x, 2.5f - CrossingTolerance, 2.5f));
        Assert.Equal(1, (border.Length / 4) - (_border.GetIndices(0).Length / 12));

        string meadows = Rgb(ModConfig.GetBiomeColor(Heightmap.Biome.Meadows).linear);
        string forest = Rgb(ModConfig.GetBiomeColor(Heightmap.Biome.BlackForest).linear);
        var fill = _fill.vertices.Zip(_fill.colors32, (vertex, colour) => (vertex.x, Colour: Rgb(colour))).ToArray();
        Assert.All(fill.Where(vertex => vertex.x < 2.4f), vertex => Assert.Equal(meadows, vertex.Colour));
        Assert.All(fill.Where(vertex => vertex.x > 2.5f), vertex => Assert.Equal(forest, vertex.Colour));
    }

    [Fact]
    public void DiagonalSaddleJoinsTheCentresBiomeAndCutsOffTheOtherCorners()
    {
        // Cell [0.5, 1.5]²: forest at its south-west and north-east corners and its centre.
        Host.PaintBiome(Heightmap.Biome.BlackForest, 1f, 1f, 1f, 1f);
        Host.PaintBiome(Heightmap.Biome.BlackForest, 2f, 2f, 2f, 2f);
        Build(0, 0, 4f);

        Assert.True(HasSegment(new Vector2(1.4922f, 0.5f), new Vector2(1.5f, 1.4922f)));
        Assert.True(HasSegment(new Vector2(0.5f, 1.4922f), new Vector2(1.4922f, 1.5f)));
        Assert.False(HasSegment(new Vector2(0.5f, 1.4922f), new Vector2(1.4922f, 0.5f)));
    }

    [Fact]
    public void ThreeBiomesAtTheDepthCapFoldIntoTheTwoMostCommon()
    {
        // Cell [0.5, 1.5]²: forest, swamp, meadows, meadows. Its north-east eighth still holds all
        // three at the cap; the swamp corner folds into meadows, leaving a forest/meadows diagonal.
        Host.PaintBiome(Heightmap.Biome.BlackForest, 1f, 1f, 1f, 1f);
        Host.PaintBiome(Heightmap.Biome.Swamp, 2f, 1f, 2f, 1f);
        Build(0, 0, 4f);

        Assert.True(HasSegment(new Vector2(1.375f, 1.4922f), new Vector2(1.4922f, 1.375f)));
    }

    [Fact]
    public void CellsTouchingAnUnsampledNodeStayEmpty()
    {
        // The world ends at x = 160, so nodes from x = 160.5 on have no heightmap.
        Build(157, 0, 5f);

        Assert.NotEmpty(_fill.vertices);
        Assert.InRange(_fill.vertices.Max(vertex => vertex.x), 155f, 159.5f);
    }

    private void Build(int focusCellX, int focusCellZ, float radius)
    {
        new BiomeOverlayMeshBuilder().Rebuild(_fill, new Mesh(), _border, new OverlayBuildSpec(focusCellX, focusCellZ, radius, 0f, 1f, 1f, 0.1f, 30f, false, 2f, 0.15f));
    }

    /// <summary>
    /// Each strip quad's triangles run (a, b, c), (a, c, d), with a and d the inner points of one
    /// border segment.
    /// </summary>
    private bool HasSegment(Vector2 first, Vector2 second)
    {
        int[] indices = _border.GetIndices(0);
        Vector3[] vertices = _border.vertices;
        bool Near(Vector3 vertex, Vector2 point) => Math.Abs(vertex.x - point.x) < 1e-3f && Math.Abs(vertex.z - point.y) < 1e-3f;
        return Enumerable.Range(0, indices.Length / 6).Any(quad =>
        {
            Vector3 start = vertices[indices[6 * quad]];
            Vector3 end = vertices[indices[(6 * quad) + 5]];
            return (Near(start, first) && Near(end, second)) || (Near(start, second) && Near(end, first));
        });
    }
}
