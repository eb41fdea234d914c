/*
 * Accumulates fill, hatch and border geometry for the biome overlay and writes it into three
 * meshes on each Rebuild. Rebuild first clears every buffer and prepares the shared sampler and
 * the vertex factory. It then lets the contour builder call back into the Add methods, emits the
 * collected border strips, clears the sampler and applies the buffers. When hatch lines are
 * enabled, each fill vertex and triangle is mirrored into the hatch buffers, so both use the same
 * indices.
 */
using System;
using UnityEngine;

namespace PlantBiomeHeeler.Core.Visuals;

internal sealed class BiomeOverlayMeshBuilder
{
    private readonly PlantBiomeSampler _sampler = new();
    private readonly OverlayVertexFactory _vertexFactory;
    private readonly BorderStripBuilder _borderStrips = new();
    private readonly OverlayMeshBuffers _fillBuffers = new(16384);
    private readonly OverlayMeshBuffers _hatchBuffers = new(16384);
    private readonly OverlayMeshBuffers _borderBuffers = new(4096);
    private readonly BiomeContourBuilder _contourBuilder;

    /// <summary>
    /// Per-node vertex cache: an entry counts only when its stamp equals _stamp, which avoids
    /// clearing the cache on every rebuild.
    /// </summary>
    private int[] _nodeVertices = Array.Empty<int>();
    private int[] _nodeVertexStamps = Array.Empty<int>();
    private int _stamp;
    private bool _hasHatchLines;

    public BiomeOverlayMeshBuilder()
    {
        _vertexFactory = new OverlayVertexFactory(new TerrainHeightSampler(_sampler));
        _contourBuilder = new BiomeContourBuilder(_sampler, this, _borderStrips);
    }

    public bool HasFillGeometry => _fillBuffers.HasGeometry;
    public bool HasHatchGeometry => _hatchBuffers.HasGeometry;
    public bool HasBorderGeometry => _borderBuffers.HasGeometry;

    public void Rebuild(
        Mesh fillMesh,
        Mesh hatchMesh,
        Mesh borderMesh,
        in OverlayBuildSpec spec)
    {
        _hasHatchLines = spec.EnableHatchLines;
        _fillBuffers.Clear();
        _hatchBuffers.Clear();
        _borderBuffers.Clear();
        _borderStrips.Clear();
        _sampler.Prepare(spec.FocusCenter, spec.Radius);
        _vertexFactory.Prepare(in spec);
        _contourBuilder.Build(in spec);
        // Emitted after the contour build because segments are collected while cells are cut.
        _borderStrips.Emit(_borderBuffers, _vertexFactory, spec.BorderWidth);
        // Cleared only after the last step that uses the vertex factory, whose height sampler
        // wraps _sampler.
        _sampler.Clear();
        _fillBuffers.ApplyTo(fillMesh);
        _hatchBuffers.ApplyTo(hatchMesh);
        _borderBuffers.ApplyTo(borderMesh);
    }

    public void PrepareNodeVertices(int nodeCount)
    {
        // Growing replaces both arrays with zeroed ones and restarts at stamp 0; the increment
        // below makes the current stamp 1, which no zeroed entry matches.
        if (_nodeVertexStamps.Length < nodeCount)
        {
            _nodeVertices = new int[nodeCount];
            _nodeVertexStamps = new int[nodeCount];
            _stamp = 0;
        }

        // Before the stamp can overflow, all stamps are zeroed so that an old value never equals a
        // reused one.
        if (_stamp == int.MaxValue)
        {
            Array.Clear(_nodeVertexStamps, 0, _nodeVertexStamps.Length);
            _stamp = 0;
        }

        _stamp++;
    }

    public void AddUniformQuad(
        int southWestNode,
        int rowStride,
        Vector2 southWestPoint,
        Heightmap.Biome biome)
    {
        // Any uniform quad touching a node has that node's own biome, so a vertex cached by the
        // first quad has the right biome for later quads that share it.
        int northWestNode = southWestNode + rowStride;
        var southWest = GetNodeVertex(
            southWestNode,
            southWestPoint,
            biome);
        var southEast = GetNodeVertex(
            southWestNode + 1,
            southWestPoint + new Vector2(1f, 0f),
            biome);
        var northEast = GetNodeVertex(
            northWestNode + 1,
            southWestPoint + new Vector2(1f, 1f),
            biome);
        var northWest = GetNodeVertex(
            northWestNode,
            southWestPoint + new Vector2(0f, 1f),
            biome);
        AddFillQuadIndices(southWest, southEast, northEast, northWest);
    }

    public void AddFillPolygon(Vector2[] points, int pointCount, Heightmap.Biome biome)
    {
        // Vertices are appended consecutively and triangles fan out from the first point, giving
        // pointCount - 2 triangles; for example, six points give four.
        int firstVertex = AddFillVertex(points[0], biome);

        for (int index = 1; index < pointCount; index++)
        {
            AddFillVertex(points[index], biome);
        }

        for (int index = 1; index < pointCount - 1; index++)
        {
            AddFillTriangleIndices(
                firstVertex,
                firstVertex + index,
                firstVertex + index + 1);
        }
    }

    public void AddFillTriangle(
        Vector2 firstPoint,
        Vector2 secondPoint,
        Vector2 thirdPoint,
        Heightmap.Biome biome)
    {
        AddFillTriangleIndices(
            AddFillVertex(firstPoint, biome),
            AddFillVertex(secondPoint, biome),
            AddFillVertex(thirdPoint, biome));
    }

    public void AddFillQuad(
        Vector2 southWestPoint,
        Vector2 northEastPoint,
        Heightmap.Biome biome)
    {
        AddFillQuadIndices(
            AddFillVertex(southWestPoint, biome),
            AddFillVertex(
                new Vector2(northEastPoint.x, southWestPoint.y),
                biome),
            AddFillVertex(northEastPoint, biome),
            AddFillVertex(
                new Vector2(southWestPoint.x, northEastPoint.y),
                biome));
    }

    private int GetNodeVertex(int nodeIndex, Vector2 point, Heightmap.Biome biome)
    {
        if (_nodeVertexStamps[nodeIndex] == _stamp)
        {
            return _nodeVertices[nodeIndex];
        }

        int vertex = AddFillVertex(point, biome);
        _nodeVertexStamps[nodeIndex] = _stamp;
        _nodeVertices[nodeIndex] = vertex;
        return vertex;
    }

    private int AddFillVertex(Vector2 point, Heightmap.Biome biome)
    {
        var position = _vertexFactory.GetPosition(point);

        // The hatch vertex is added in the same step as the fill vertex, which keeps both vertex
        // counts equal so that the returned fill index also addresses the hatch vertex.
        if (_hasHatchLines)
        {
            _hatchBuffers.AddVertex(
                position,
                _vertexFactory.GetBorderColor(biome, point),
                _vertexFactory.GetHatchUv(point));
        }

        return _fillBuffers.AddVertex(position, _vertexFactory.GetFillColor(biome, point));
    }

    private void AddFillTriangleIndices(int first, int second, int third)
    {
        _fillBuffers.AddTriangle(first, second, third);

        if (_hasHatchLines)
        {
            _hatchBuffers.AddTriangle(first, second, third);
        }
    }

    private void AddFillQuadIndices(int first, int second, int third, int fourth)
    {
        // The quad is split along its first–third diagonal, SW to NE.
        AddFillTriangleIndices(first, second, third);
        AddFillTriangleIndices(first, third, fourth);
    }
}
