/*
 * Collects the short segments that separate two biomes and orients each one so that its left and
 * right biome are known. It then turns them into thick coloured strips in the overlay mesh
 * buffers. Segments are indexed by their exact endpoint coordinates, and Emit follows endpoints
 * shared by exactly two segments to join runs with the same biome pair into polylines. Each
 * polyline becomes two bands of quads, one on each side of the border line, coloured for the biome
 * on that side, with mitered joins. Clear must run between builds, because segments and links
 * otherwise accumulate.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace PlantBiomeHeeler.Core.Visuals;

internal sealed class BorderStripBuilder
{
    /// <summary>
    /// Lower bound on the cosine used to stretch miters, which limits a sharp corner's offset to
    /// about 2.86 times the border width.
    /// </summary>
    private const float MinimumMiterDot = 0.35f;
    /// <summary>
    /// Segments shorter than 1e-4 are dropped because they give no usable direction for a normal.
    /// </summary>
    private const float MinimumSegmentLengthSquared = 1e-8f;
    private readonly List<BorderSegment> _segments = new(1024);
    /// <summary>
    /// Dictionary lookup uses exact Vector2 equality, so segments link only when their endpoint
    /// coordinates match exactly.
    /// </summary>
    private readonly Dictionary<Vector2, EndpointLinks> _links = new(2048);
    private readonly List<Vector2> _chainPoints = new(256);
    /// <summary>
    /// Reused across emits and grown to a power of two, so only the first segment-count entries are
    /// meaningful.
    /// </summary>
    private bool[] _isSegmentUsed = Array.Empty<bool>();

    public void Clear()
    {
        _segments.Clear();
        _links.Clear();
    }

    public void AddSegment(
        Vector2 start,
        Vector2 end,
        Heightmap.Biome firstBiome,
        Vector2 pointOnFirstSide,
        Heightmap.Biome secondBiome)
    {
        var direction = end - start;
        if (direction.sqrMagnitude < MinimumSegmentLengthSquared)
            return;

        // Example: start (0,0) and end (1,0) give left normal (0,1); a first-side point at
        // (0.5,0.5) has dot 0.5, so the first biome is stored as LeftBiome.
        var firstLeftNormal = new Vector2(-direction.y, direction.x);
        var isFirstBiomeOnLeft = Vector2.Dot(firstLeftNormal, pointOnFirstSide - start) > 0f;

        BorderSegment segment = isFirstBiomeOnLeft
            ? new BorderSegment(start, end, firstBiome, secondBiome)
            : new BorderSegment(start, end, secondBiome, firstBiome);

        var segmentIndex = _segments.Count;
        _segments.Add(segment);
        AddLink(start, segmentIndex);
        AddLink(end, segmentIndex);
    }

    public void Emit(
        OverlayMeshBuffers buffers,
        OverlayVertexFactory vertexFactory,
        float borderWidth)
    {
        var segmentCount = _segments.Count;
        if (_isSegmentUsed.Length < segmentCount)
            _isSegmentUsed = new bool[Mathf.NextPowerOfTwo(segmentCount)];

        Array.Clear(_isSegmentUsed, 0, segmentCount);

        // Each still-unused segment seeds a chain; walking back to the head first keeps a chain
        // from being split when the seed lies in its middle.
        for (var segmentIndex = 0; segmentIndex < segmentCount; segmentIndex++)
        {
            if (_isSegmentUsed[segmentIndex])
                continue;

            var (headIndex, head) = FindChainHead(segmentIndex);
            CollectChain(headIndex, head);
            EmitChain(buffers, vertexFactory, borderWidth, head.LeftBiome, head.RightBiome);
        }
    }

    private void AddLink(Vector2 point, int segmentIndex)
    {
        if (!_links.TryGetValue(point, out EndpointLinks links))
        {
            // Only the first two segments at a point are kept, but Count keeps rising so that
            // junctions of three or more can be recognised.
            _links[point] = new EndpointLinks(segmentIndex, -1, 1);
            return;
        }

        _links[point] = links.Count == 1
            ? links with { SecondSegment = segmentIndex, Count = 2 }
            : links with { Count = links.Count + 1 };
    }

    private bool TryGetOtherSegment(Vector2 point, int fromSegment, out int otherSegment)
    {
        // A point with one segment is a loose end and one with three or more is a junction; both
        // stop a chain.
        if (_links.TryGetValue(point, out EndpointLinks link) && link.Count == 2)
        {
            otherSegment = link.FirstSegment == fromSegment ? link.SecondSegment : link.FirstSegment;
            return true;
        }

        otherSegment = -1;
        return false;
    }

    private (int Index, BorderSegment Segment) FindChainHead(int seedIndex)
    {
        var headIndex = seedIndex;
        var head = _segments[seedIndex];

        for (var visitedSegments = 0; visitedSegments < _segments.Count; visitedSegments++)
        {
            // Reaching the seed again means the chain is a closed loop; the loop counter also caps
            // the walk at the number of segments.
            if (!TryGetOtherSegment(head.Start, headIndex, out var previousSegment) ||
                previousSegment == seedIndex ||
                _isSegmentUsed[previousSegment])
                break;

            // Reorienting may reverse the neighbour, which swaps its biomes too, so both sides are
            // compared as seen along the chain direction.
            var orientedPrevious = OrientToEndAt(_segments[previousSegment], head.Start);
            if (orientedPrevious.LeftBiome != head.LeftBiome ||
                orientedPrevious.RightBiome != head.RightBiome)
                break;

            headIndex = previousSegment;
            head = orientedPrevious;
        }

        return (headIndex, head);
    }

    private void CollectChain(int headIndex, BorderSegment head)
    {
        _chainPoints.Clear();
        _chainPoints.Add(head.Start);
        _chainPoints.Add(head.End);
        _isSegmentUsed[headIndex] = true;

        var lastIndex = headIndex;
        var last = head;

        // In a closed loop the walk stops on returning to the already-used head, so the head's
        // start point ends up repeated as the last point.
        while (TryGetOtherSegment(last.End, lastIndex, out var nextSegment) && !_isSegmentUsed[nextSegment])
        {
            var oriented = OrientToStartAt(_segments[nextSegment], last.End);
            if (oriented.LeftBiome != last.LeftBiome || oriented.RightBiome != last.RightBiome)
                break;

            _chainPoints.Add(oriented.End);
            _isSegmentUsed[nextSegment] = true;
            lastIndex = nextSegment;
            last = oriented;
        }
    }

    private void EmitChain(
        OverlayMeshBuffers buffers,
        OverlayVertexFactory vertexFactory,
        float borderWidth,
        Heightmap.Biome leftBiome,
        Heightmap.Biome rightBiome)
    {
        // A closed chain carries miter normals across the wrap point as well,
        // so the strip has no rectangular join there.
        var pointCount = _chainPoints.Count;
        // Needs at least four points, i.e. three segments, whose first and last points coincide.
        var isClosed =
            pointCount > 3 &&
            _chainPoints[0].Equals(_chainPoints[pointCount - 1]);

        var previousLeftInner = -1;
        var previousLeftOuter = -1;
        var previousRightInner = -1;
        var previousRightOuter = -1;

        for (var pointIndex = 0; pointIndex < pointCount; pointIndex++)
        {
            var point = _chainPoints[pointIndex];
            var offset = GetMiterNormal(pointIndex, isClosed) * borderWidth;
            var leftOuter = point + offset;
            var rightOuter = point - offset;
            var position = vertexFactory.GetPosition(point);

            // The inner vertices of both sides share the line position but carry separate colours,
            // so the two bands shade independently.
            var currentLeftInner = buffers.AddVertex(
                position,
                vertexFactory.GetBorderColor(leftBiome, point));
            var currentLeftOuter = buffers.AddVertex(
                vertexFactory.GetPosition(leftOuter),
                vertexFactory.GetBorderColor(leftBiome, leftOuter));
            var currentRightInner = buffers.AddVertex(
                position,
                vertexFactory.GetBorderColor(rightBiome, point));
            var currentRightOuter = buffers.AddVertex(
                vertexFactory.GetPosition(rightOuter),
                vertexFactory.GetBorderColor(rightBiome, rightOuter));

            // Each side gets one quad per segment, joining this point's inner and outer vertices
            // to those of the previous point.
            if (pointIndex > 0)
            {
                buffers.AddQuad(
                    previousLeftInner,
                    previousLeftOuter,
                    currentLeftOuter,
                    currentLeftInner);
                buffers.AddQuad(
                    previousRightInner,
                    previousRightOuter,
                    currentRightOuter,
                    currentRightInner);
            }

            previousLeftInner = currentLeftInner;
            previousLeftOuter = currentLeftOuter;
            previousRightInner = currentRightInner;
            previousRightOuter = currentRightOuter;
        }
    }

    private Vector2 GetMiterNormal(int pointIndex, bool isClosed)
    {
        var lastIndex = _chainPoints.Count - 1;
        // Open ends use their single segment's normal, so the strip ends square.
        if (!isClosed && pointIndex == 0)
            return GetLeftNormal(_chainPoints[1] - _chainPoints[0]);

        if (!isClosed && pointIndex == lastIndex)
            return GetLeftNormal(_chainPoints[lastIndex] - _chainPoints[lastIndex - 1]);

        var point = _chainPoints[pointIndex];
        // For a closed chain, index 0 and the last index both take the second-to-last point as
        // previous and the second point as next.
        var previous = pointIndex == 0 ? _chainPoints[lastIndex - 1] : _chainPoints[pointIndex - 1];
        var next = pointIndex == lastIndex ? _chainPoints[1] : _chainPoints[pointIndex + 1];
        var outgoingNormal = GetLeftNormal(next - point);
        var incomingNormal = GetLeftNormal(point - previous);

        var miter = incomingNormal + outgoingNormal;
        // Normals that nearly cancel mean the line doubles back; the outgoing normal then stands
        // in for the undefined bisector.
        if (miter.sqrMagnitude < 1e-6f)
            return outgoingNormal;

        var normalizedMiter = miter.normalized;
        // Dividing by the cosine between bisector and outgoing normal keeps each band borderWidth
        // wide at right angles to the segments: a 90° turn gives dot 0.707 and a miter length of
        // 1.414.
        var continuationDot = Mathf.Max(Vector2.Dot(normalizedMiter, outgoingNormal), MinimumMiterDot);

        return normalizedMiter / continuationDot;
    }

    private static Vector2 GetLeftNormal(Vector2 direction)
    {
        return new Vector2(-direction.y, direction.x).normalized;
    }

    private static BorderSegment OrientToStartAt(BorderSegment segment, Vector2 point)
    {
        return segment.Start.Equals(point) ? segment : Reverse(segment);
    }

    private static BorderSegment OrientToEndAt(BorderSegment segment, Vector2 point)
    {
        return segment.End.Equals(point) ? segment : Reverse(segment);
    }

    /// <summary>
    /// Running the segment the other way swaps which side is left, so the biomes swap along with
    /// the endpoints.
    /// </summary>
    private static BorderSegment Reverse(BorderSegment segment)
    {
        return new BorderSegment(
            segment.End,
            segment.Start,
            segment.RightBiome,
            segment.LeftBiome);
    }

    /// <summary>
    /// LeftBiome lies on the side of the left normal (-y, x) of End minus Start.
    /// </summary>
    private record struct BorderSegment(
        Vector2 Start,
        Vector2 End,
        Heightmap.Biome LeftBiome,
        Heightmap.Biome RightBiome);

    /// <summary>
    /// SecondSegment stays -1 until a second segment reaches the point.
    /// </summary>
    private record struct EndpointLinks(
        int FirstSegment,
        int SecondSegment,
        int Count);
}
