using System;
using PlantBiomeHeeler.Core.Visuals;
using UnityEngine;
using Xunit;

namespace PlantBiomeHeeler.Tests;

/// <summary>
/// How border segments join into chains. A chain of n points gives 4n vertices and 4(n - 1)
/// triangles, so the number of chains is vertices / 4 - triangles / 4.
/// </summary>
public sealed class BorderStripBuilderTests : HostedTest
{
    private const Heightmap.Biome Meadows = Heightmap.Biome.Meadows;
    private const Heightmap.Biome Forest = Heightmap.Biome.BlackForest;

    private readonly BorderStripBuilder _strips = new();

    [Fact]
    public void SegmentsOfOneBiomePairJoinIntoOneChainWhateverTheirOrderAndDirection()
    {
        // Meadows lies north of the line in every segment, whichever way each one runs.
        _strips.AddSegment(new Vector2(2f, 0f), new Vector2(1f, 0f), Meadows, new Vector2(1.5f, 1f), Forest);
        _strips.AddSegment(new Vector2(0f, 0f), new Vector2(1f, 0f), Forest, new Vector2(0.5f, -1f), Meadows);
        _strips.AddSegment(new Vector2(2f, 0f), new Vector2(3f, 0f), Meadows, new Vector2(2.5f, 1f), Forest);

        Mesh mesh = Emit(out int chains);
        Assert.Equal(1, chains);
        Assert.Equal(16, mesh.vertexCount);

        // A different pair at a shared end starts a chain of its own.
        _strips.Clear();
        _strips.AddSegment(new Vector2(0f, 0f), new Vector2(1f, 0f), Meadows, new Vector2(0.5f, 1f), Forest);
        _strips.AddSegment(new Vector2(1f, 0f), new Vector2(2f, 0f), Heightmap.Biome.Swamp, new Vector2(1.5f, 1f), Forest);
        Emit(out chains);
        Assert.Equal(2, chains);
    }

    [Fact]
    public void ClosedLoopCarriesMiterCornersAcrossItsStart()
    {
        Vector2[] corners = { new(0f, 0f), new(1f, 0f), new(1f, 1f), new(0f, 1f) };
        for (int index = 0; index < corners.Length; index++)
        {
            _strips.AddSegment(corners[index], corners[(index + 1) % 4], Forest, new Vector2(0.5f, 0.5f), Meadows);
        }

        Mesh mesh = Emit(out int chains);
        Assert.Equal(1, chains);
        Assert.Equal(20, mesh.vertexCount);
        // The loop's first point, a corner, gets a mitred offset on both axes, not a square end.
        Vector3 start = mesh.vertices[0];
        Vector3 outer = mesh.vertices[1];
        Assert.Equal(0.1f, Math.Abs(outer.x - start.x), 3);
        Assert.Equal(0.1f, Math.Abs(outer.z - start.z), 3);
    }

    [Fact]
    public void JunctionOfThreeBreaksTheChain()
    {
        _strips.AddSegment(new Vector2(0f, 0f), new Vector2(1f, 0f), Meadows, new Vector2(0.5f, 1f), Forest);
        _strips.AddSegment(new Vector2(1f, 0f), new Vector2(2f, 0f), Meadows, new Vector2(1.5f, 1f), Forest);
        _strips.AddSegment(new Vector2(1f, 0f), new Vector2(1f, 1f), Meadows, new Vector2(0.5f, 0.5f), Forest);

        Emit(out int chains);
        Assert.Equal(3, chains);
    }

    private Mesh Emit(out int chains)
    {
        var factory = new OverlayVertexFactory(new TerrainHeightSampler(new PlantBiomeSampler()));
        factory.Prepare(new OverlayBuildSpec(0, 0, 50f, 0f, 1f, 1f, 0.1f, 30f, false, 2f, 0.15f));
        var buffers = new OverlayMeshBuffers(64);
        _strips.Emit(buffers, factory, 0.1f);
        var mesh = new Mesh();
        buffers.ApplyTo(mesh);
        chains = (mesh.vertexCount / 4) - (mesh.GetIndices(0).Length / 12);
        return mesh;
    }
}
