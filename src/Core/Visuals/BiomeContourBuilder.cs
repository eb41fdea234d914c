/*
 * Builds the biome overlay for a circular area in three steps. First it samples biomes on a square
 * lattice of nodes at cell centers. Then it turns each lattice cell inside the radius into fill
 * geometry. Build must run PrepareLattice, ClassifyNodes and EmitCells in that order, because each
 * step reads lattice fields that the one before it set. Cells whose four corners agree become
 * quads that share vertices, while mixed cells are split by a quadtree down to a fixed depth.
 * Cells holding two biomes are cut along edge crossings found by binary search. Fill shapes go to
 * the mesh builder and boundary lines to the border strip builder, and per-cell scratch arrays are
 * reused, so builds on one instance must not overlap.
 */
using System;
using UnityEngine;

namespace PlantBiomeHeeler.Core.Visuals;

internal sealed class BiomeContourBuilder
{
    /// <summary>
    /// Extra nodes beyond ceil(Radius) on each side of the focus cell, so that corner nodes exist
    /// for the outermost cells.
    /// </summary>
    private const int LatticeMargin = 2;
    /// <summary>
    /// ProcessCell subdivides only at depths 0, 1 and 2, so the smallest sub-cell is 128 / 8 = 16
    /// units, one eighth of a lattice cell.
    /// </summary>
    private const int MaximumSubdivisionDepth = 3;
    /// <summary>
    /// Sub-grid positions inside a cell are integers; 128 halves exactly at every level down to 16,
    /// so midpoints never need rounding.
    /// </summary>
    private const int UnitsPerCell = 128;
    private const float UnitSize = 1f / UnitsPerCell;
    /// <summary>
    /// FindCrossing stops once its bracket is at most this wide, which places a crossing within one
    /// unit (1/128 of a cell) of both its last matching and its last non-matching sample.
    /// </summary>
    private const int CrossingResolutionUnits = 2;

    private readonly PlantBiomeSampler _sampler;
    private readonly BiomeOverlayMeshBuilder _meshBuilder;
    private readonly BorderStripBuilder _borderStrips;

    /// <summary>
    /// Ring of the cell being cut: four corners plus at most one crossing per edge, so up to eight
    /// entries, in SW, SE, NE, NW order with crossings between corners; crossings carry None as
    /// their biome.
    /// </summary>
    private readonly Vector2[] _ringPoints = new Vector2[8];
    private readonly Heightmap.Biome[] _ringBiomes = new Heightmap.Biome[8];
    private readonly bool[] _ringIsCrossing = new bool[8];
    /// <summary>
    /// Scratch output for one fill polygon: split pieces use three to five points and the saddle's
    /// primary polygon uses six.
    /// </summary>
    private readonly Vector2[] _polygonPoints = new Vector2[8];
    /// <summary>
    /// Corner biomes handed to FindMostCommonCornerBiome, indexed SW, SE, NE, NW.
    /// </summary>
    private readonly Heightmap.Biome[] _cornerBiomes =
    {
        Heightmap.Biome.None,
        Heightmap.Biome.None,
        Heightmap.Biome.None,
        Heightmap.Biome.None
    };

    private int _ringCount;
    /// <summary>
    /// Node biomes in row-major order with row stride _latticeSize; the array only grows, and only
    /// the first _latticeSize squared entries are cleared and read in a build.
    /// </summary>
    private Heightmap.Biome[] _nodeBiomes = Array.Empty<Heightmap.Biome>();
    private OverlayBuildSpec _spec;
    private int _latticeSize;
    private int _latticeOriginX;
    private int _latticeOriginZ;
    /// <summary>
    /// World position of the SW node of the cell being subdivided; CellPoint measures unit offsets
    /// from here.
    /// </summary>
    private float _cellOriginX;
    private float _cellOriginZ;

    public BiomeContourBuilder(
        PlantBiomeSampler sampler,
        BiomeOverlayMeshBuilder meshBuilder,
        BorderStripBuilder borderStrips)
    {
        _sampler = sampler;
        _meshBuilder = meshBuilder;
        _borderStrips = borderStrips;
    }

    public void Build(in OverlayBuildSpec spec)
    {
        // Stored in a field because every later step reads it rather than taking it as an
        // argument.
        _spec = spec;
        PrepareLattice();
        ClassifyNodes();
        EmitCells();
    }

    private float NodeX(int column)
    {
        // Nodes sit at half-integer world coordinates, so column 0 is at _latticeOriginX + 0.5.
        return _latticeOriginX + column + 0.5f;
    }

    private float NodeZ(int row)
    {
        return _latticeOriginZ + row + 0.5f;
    }

    private void PrepareLattice()
    {
        // Example with Radius 10: halfExtent is 12, the origin is focus - 12 and the size is 25,
        // which puts the focus cell at column 12 in the middle with 625 nodes in all.
        int halfExtent =
            Mathf.CeilToInt(_spec.Radius) + LatticeMargin;
        _latticeOriginX = _spec.FocusCellX - halfExtent;
        _latticeOriginZ = _spec.FocusCellZ - halfExtent;
        _latticeSize = (halfExtent * 2) + 1;

        int nodeCount = _latticeSize * _latticeSize;

        if (_nodeBiomes.Length < nodeCount)
        {
            _nodeBiomes = new Heightmap.Biome[nodeCount];
        }
        // Nodes that ClassifyNodes does not reach keep this cleared value.
        Array.Clear(_nodeBiomes, 0, nodeCount);

        // Starts a new vertex-sharing generation in the mesh builder, so node indices cached in an
        // earlier build are not reused.
        _meshBuilder.PrepareNodeVertices(nodeCount);
    }

    private void ClassifyNodes()
    {
        Vector2 center = _spec.FocusCenter;
        // A cell whose center is within Radius has corners at most sqrt(0.5) ≈ 0.71 further out,
        // so Radius + 1.5 covers every node EmitCells reads while skipping the far corners of the
        // square.
        float maxDistance = _spec.Radius + 1.5f;
        float maxDistanceSquared = maxDistance * maxDistance;
        int lastLatticeIndex = _latticeSize - 1;

        // Heightmaps can overlap; a node covered by several takes the biome from the last one
        // enumerated.
        foreach (Heightmap heightmap in _sampler.Heightmaps)
        {
            var terrainPosition = heightmap.transform.position;
            float terrainHalfSize = heightmap.m_width * heightmap.m_scale * 0.5f;

            // A node's column is worldX - _latticeOriginX - 0.5, so taking the ceiling at the
            // terrain's west edge and the floor at its east edge keeps only nodes inside the
            // terrain square. Example: with origin 100 and a terrain spanning x 96..160, first =
            // ceil(-4.5) = -4, clamped to 0, and last = floor(59.5) = 59, clamped to 24.
            int firstColumn = Mathf.Max(
                0,
                Mathf.CeilToInt(
                    terrainPosition.x - terrainHalfSize - _latticeOriginX - 0.5f));
            int lastColumn = Mathf.Min(
                lastLatticeIndex,
                Mathf.FloorToInt(
                    terrainPosition.x + terrainHalfSize - _latticeOriginX - 0.5f));
            int firstRow = Mathf.Max(
                0,
                Mathf.CeilToInt(
                    terrainPosition.z - terrainHalfSize - _latticeOriginZ - 0.5f));
            int lastRow = Mathf.Min(
                lastLatticeIndex,
                Mathf.FloorToInt(
                    terrainPosition.z + terrainHalfSize - _latticeOriginZ - 0.5f));

            for (int row = firstRow; row <= lastRow; row++)
            {
                float worldZ = NodeZ(row);
                float deltaZ = worldZ - center.y;

                for (int column = firstColumn; column <= lastColumn; column++)
                {
                    float worldX = NodeX(column);
                    float deltaX = worldX - center.x;

                    if ((deltaX * deltaX) + (deltaZ * deltaZ) > maxDistanceSquared)
                    {
                        continue;
                    }

                    _nodeBiomes[(row * _latticeSize) + column] =
                        heightmap.GetBiome(
                            new Vector3(worldX, 0f, worldZ),
                            0.02f,
                            false);
                }
            }
        }
    }

    private void EmitCells()
    {
        Vector2 center = _spec.FocusCenter;
        float radiusSquared = _spec.Radius * _spec.Radius;

        // N nodes per side give N - 1 cells per side, and cell (row, column) has node (row,
        // column) as its SW corner.
        int cellCount = _latticeSize - 1;

        for (int row = 0; row < cellCount; row++)
        {
            // A cell's center is half a unit past its SW node; only cells whose center is within
            // Radius are emitted, which gives the overlay its circular edge.
            float deltaZ = NodeZ(row) + 0.5f - center.y;

            for (int column = 0; column < cellCount; column++)
            {
                float deltaX = NodeX(column) + 0.5f - center.x;

                if ((deltaX * deltaX) + (deltaZ * deltaZ) > radiusSquared)
                {
                    continue;
                }

                int southWestIndex = (row * _latticeSize) + column;
                int southEastIndex = southWestIndex + 1;
                int northWestIndex = southWestIndex + _latticeSize;
                int northEastIndex = northWestIndex + 1;

                var southWest = _nodeBiomes[southWestIndex];
                var southEast = _nodeBiomes[southEastIndex];
                var northEast = _nodeBiomes[northEastIndex];
                var northWest = _nodeBiomes[northWestIndex];

                // A cell with any None corner produces no geometry.
                if (southWest == Heightmap.Biome.None
                    || southEast == Heightmap.Biome.None
                    || northEast == Heightmap.Biome.None
                    || northWest == Heightmap.Biome.None)
                {
                    continue;
                }

                // Uniform cells share node vertices with neighbouring uniform cells through the
                // node index, whereas mixed cells get their own vertices through ProcessCell.
                if (southWest == southEast
                    && southWest == northEast
                    && southWest == northWest)
                {
                    _meshBuilder.AddUniformQuad(
                        southWestIndex,
                        _latticeSize,
                        new Vector2(NodeX(column), NodeZ(row)),
                        southWest);
                    continue;
                }

                // Set before the recursion because CellPoint and every classification inside it
                // read these fields.
                _cellOriginX = NodeX(column);
                _cellOriginZ = NodeZ(row);
                // Depth 0 covers the whole cell, units 0..128 on both axes.
                ProcessCell(
                    0,
                    0,
                    UnitsPerCell,
                    southWest,
                    southEast,
                    northEast,
                    northWest,
                    0);
            }
        }
    }

    private Vector2 CellPoint(int unitX, int unitZ)
    {
        return new Vector2(
            _cellOriginX + (unitX * UnitSize),
            _cellOriginZ + (unitZ * UnitSize));
    }

    private Heightmap.Biome ClassifyCellPoint(int unitX, int unitZ)
    {
        return _sampler.Classify(CellPoint(unitX, unitZ));
    }

    private void ProcessCell(
        int westUnit,
        int southUnit,
        int sizeUnits,
        Heightmap.Biome southWest,
        Heightmap.Biome southEast,
        Heightmap.Biome northEast,
        Heightmap.Biome northWest,
        int depth)
    {
        if (southWest == southEast
            && southWest == northEast
            && southWest == northWest)
        {
            _meshBuilder.AddFillQuad(
                CellPoint(westUnit, southUnit),
                CellPoint(westUnit + sizeUnits, southUnit + sizeUnits),
                southWest);
            return;
        }

        // Exactly two biomes can be cut directly along crossings without sampling further.
        if (CountDistinct(
                southWest,
                southEast,
                northEast,
                northWest) == 2)
        {
            EmitTwoBiomeCell(
                westUnit,
                southUnit,
                sizeUnits,
                southWest,
                southEast,
                northEast,
                northWest);
            return;
        }

        // At the depth limit, with three or four biomes, the minority corners are folded into the
        // two most common biomes so that the cell still renders as a two-biome cut.
        if (depth >= MaximumSubdivisionDepth)
        {
            var (primaryBiome, secondaryBiome) =
                GetTwoMostCommonBiomes(
                    southWest,
                    southEast,
                    northEast,
                    northWest);

            EmitTwoBiomeCell(
                westUnit,
                southUnit,
                sizeUnits,
                FoldIntoPair(southWest, primaryBiome, secondaryBiome),
                FoldIntoPair(southEast, primaryBiome, secondaryBiome),
                FoldIntoPair(northEast, primaryBiome, secondaryBiome),
                FoldIntoPair(northWest, primaryBiome, secondaryBiome));
            return;
        }

        // Example: at depth 0, size 128 gives midpoints at unit 64. The five new samples (edge
        // midpoints and center) are shared by the four children, which are listed SW, SE, NE, NW
        // with their corners in the parent's corner order.
        int halfUnits = sizeUnits / 2;
        int middleUnitX = westUnit + halfUnits;
        int middleUnitZ = southUnit + halfUnits;
        int eastUnit = westUnit + sizeUnits;
        int northUnit = southUnit + sizeUnits;

        var southMiddle = ClassifyCellPoint(middleUnitX, southUnit);
        var eastMiddle = ClassifyCellPoint(eastUnit, middleUnitZ);
        var northMiddle = ClassifyCellPoint(middleUnitX, northUnit);
        var westMiddle = ClassifyCellPoint(westUnit, middleUnitZ);
        var center = ClassifyCellPoint(middleUnitX, middleUnitZ);

        ProcessCell(
            westUnit,
            southUnit,
            halfUnits,
            southWest,
            southMiddle,
            center,
            westMiddle,
            depth + 1);
        ProcessCell(
            middleUnitX,
            southUnit,
            halfUnits,
            southMiddle,
            southEast,
            eastMiddle,
            center,
            depth + 1);
        ProcessCell(
            middleUnitX,
            middleUnitZ,
            halfUnits,
            center,
            eastMiddle,
            northEast,
            northMiddle,
            depth + 1);
        ProcessCell(
            westUnit,
            middleUnitZ,
            halfUnits,
            westMiddle,
            center,
            northMiddle,
            northWest,
            depth + 1);
    }

    private void EmitTwoBiomeCell(
        int westUnit,
        int southUnit,
        int sizeUnits,
        Heightmap.Biome southWest,
        Heightmap.Biome southEast,
        Heightmap.Biome northEast,
        Heightmap.Biome northWest)
    {
        int eastUnit = westUnit + sizeUnits;
        int northUnit = southUnit + sizeUnits;

        var southWestCorner = new CellCorner(westUnit, southUnit, southWest);
        var southEastCorner = new CellCorner(eastUnit, southUnit, southEast);
        var northEastCorner = new CellCorner(eastUnit, northUnit, northEast);
        var northWestCorner = new CellCorner(westUnit, northUnit, northWest);

        // The ring starts at SW and runs SW, SE, NE, NW, and each crossing sits on the edge
        // between the corners on either side of it.
        _ringCount = 0;
        AddRingCorner(southWestCorner);
        AddRingCrossing(southWestCorner, southEastCorner);
        AddRingCorner(southEastCorner);
        AddRingCrossing(southEastCorner, northEastCorner);
        AddRingCorner(northEastCorner);
        AddRingCrossing(northEastCorner, northWestCorner);
        AddRingCorner(northWestCorner);
        AddRingCrossing(northWestCorner, southWestCorner);

        int firstCrossing = -1;
        int secondCrossing = -1;
        int crossingCount = 0;

        for (int index = 0; index < _ringCount; index++)
        {
            if (_ringIsCrossing[index])
            {
                crossingCount++;
                if (firstCrossing < 0)
                {
                    firstCrossing = index;
                }
                else if (secondCrossing < 0)
                {
                    secondCrossing = index;
                }
            }
        }

        // With only two biomes around a closed ring, changes come in pairs, so there are either
        // two crossings (one boundary line) or four (diagonal corners agree, a saddle).
        if (crossingCount == 2)
        {
            EmitSplitCell(firstCrossing, secondCrossing);
            return;
        }

        // With four crossings every adjacent pair differs, so southEast differs from southWest and
        // becomes the second biome.
        var alternateBiome =
            southEast != southWest ? southEast : northEast;
        EmitSaddleCell(
            westUnit + (sizeUnits / 2),
            southUnit + (sizeUnits / 2),
            southWest,
            alternateBiome);
    }

    private void AddRingCorner(CellCorner corner)
    {
        _ringPoints[_ringCount] =
            CellPoint(corner.UnitX, corner.UnitZ);
        _ringBiomes[_ringCount] = corner.Biome;
        _ringIsCrossing[_ringCount] = false;
        _ringCount++;
    }

    private void AddRingCrossing(CellCorner firstCorner, CellCorner secondCorner)
    {
        // Edges whose corners agree get no crossing, so the ring holds between four and eight
        // entries.
        if (firstCorner.Biome == secondCorner.Biome)
        {
            return;
        }

        _ringPoints[_ringCount] = FindCrossing(firstCorner, secondCorner);
        _ringBiomes[_ringCount] = Heightmap.Biome.None;
        _ringIsCrossing[_ringCount] = true;
        _ringCount++;
    }

    private Vector2 FindCrossing(CellCorner firstCorner, CellCorner secondCorner)
    {
        // Orienting from the end with the smaller unitX + unitZ makes the walk always go in +x or
        // +z. It also means that an edge shared by two same-sized neighbours, which their rings
        // pass in opposite directions, is searched the same way from both sides.
        bool startsAtFirst =
            (firstCorner.UnitX + firstCorner.UnitZ)
            < (secondCorner.UnitX + secondCorner.UnitZ);
        var start = startsAtFirst ? firstCorner : secondCorner;
        var end = startsAtFirst ? secondCorner : firstCorner;

        // Cell edges are axis-aligned, so exactly one of X or Z changes.
        int stepX = end.UnitX > start.UnitX ? 1 : 0;
        int stepZ = 1 - stepX;
        int lowStep = 0;
        // The edge length in units, for example 128 for the edge of a full cell.
        int highStep = (end.UnitX - start.UnitX)
            + (end.UnitZ - start.UnitZ);

        // Example on a 128-unit edge: the bracket shrinks 128, 64, 32, 16, 8, 4, 2, taking six
        // classifications. Any biome other than the start's counts as past the crossing.
        while (highStep - lowStep > CrossingResolutionUnits)
        {
            int candidateStep = (lowStep + highStep) / 2;

            var candidateBiome = ClassifyCellPoint(
                start.UnitX + (stepX * candidateStep),
                start.UnitZ + (stepZ * candidateStep));

            if (candidateBiome == start.Biome)
            {
                lowStep = candidateStep;
            }
            else
            {
                highStep = candidateStep;
            }
        }

        // Integer midpoint of the final bracket, at most one unit from either end.
        int crossingStep = (lowStep + highStep) / 2;
        return CellPoint(start.UnitX + (stepX * crossingStep),
                         start.UnitZ + (stepZ * crossingStep));
    }

    private void EmitSplitCell(int firstCrossing, int secondCrossing)
    {
        // A corner follows every crossing, so the entry after a crossing names the biome of the
        // arc it opens. firstCrossing precedes secondCrossing, so only the second lookup can wrap.
        var firstBiome = _ringBiomes[firstCrossing + 1];
        var secondBiome = _ringBiomes[(secondCrossing + 1) % _ringCount];

        // Each arc runs from crossing to crossing inclusive. A straight cut through a square
        // leaves two convex pieces, which the fan triangulation in AddFillPolygon covers.
        EmitRingPolygon(firstCrossing, secondCrossing, firstBiome);
        EmitRingPolygon(secondCrossing, firstCrossing, secondBiome);
        // The segment joins the two crossings and is passed the first corner of the first biome's
        // arc along with both biomes.
        _borderStrips.AddSegment(
            _ringPoints[firstCrossing],
            _ringPoints[secondCrossing],
            firstBiome,
            _ringPoints[firstCrossing + 1],
            secondBiome);
    }

    private void EmitSaddleCell(
        int centerUnitX,
        int centerUnitZ,
        Heightmap.Biome firstBiome,
        Heightmap.Biome secondBiome)
    {
        // The center sample decides which biome connects across the cell; a center that is in
        // neither biome falls back to firstBiome, which is the SW corner's biome as called from
        // EmitTwoBiomeCell.
        var primaryBiome = ClassifyCellPoint(centerUnitX, centerUnitZ);

        if (primaryBiome != firstBiome && primaryBiome != secondBiome)
        {
            primaryBiome = firstBiome;
        }

        int primaryCount = 0;

        // In a saddle every edge holds a crossing, so each secondary corner lies between two
        // crossings. That corner is cut off as a triangle with a border segment joining its
        // neighbours, while the crossings and primary corners, kept in ring order, form one
        // six-point polygon.
        for (int vertexIndex = 0; vertexIndex < _ringCount; vertexIndex++)
        {
            if (_ringIsCrossing[vertexIndex]
                || _ringBiomes[vertexIndex] == primaryBiome)
            {
                _polygonPoints[primaryCount] =
                    _ringPoints[vertexIndex];
                primaryCount++;
                continue;
            }

            // The modulo wraps for SW at index 0, whose previous entry is the last crossing.
            var previousPoint =
                _ringPoints[
                    (vertexIndex + _ringCount - 1) % _ringCount];
            var nextPoint =
                _ringPoints[(vertexIndex + 1) % _ringCount];
            var secondaryPoint = _ringPoints[vertexIndex];
            var secondaryCornerBiome = _ringBiomes[vertexIndex];

            _meshBuilder.AddFillTriangle(
                previousPoint,
                secondaryPoint,
                nextPoint,
                secondaryCornerBiome);
            _borderStrips.AddSegment(
                previousPoint,
                nextPoint,
                secondaryCornerBiome,
                secondaryPoint,
                primaryBiome);
        }

        _meshBuilder.AddFillPolygon(
            _polygonPoints,
            primaryCount,
            primaryBiome);
    }

    private void EmitRingPolygon(
        int startIndex,
        int endIndex,
        Heightmap.Biome biome)
    {
        // Walks forward with wrap-around and includes both ends; for example, in a ring of six,
        // start 5 and end 2 gives 5, 0, 1, 2.
        int polygonCount = 0;
        int ringIndex = startIndex;

        while (true)
        {
            _polygonPoints[polygonCount] = _ringPoints[ringIndex];
            polygonCount++;

            if (ringIndex == endIndex)
            {
                break;
            }

            ringIndex = (ringIndex + 1) % _ringCount;
        }

        _meshBuilder.AddFillPolygon(_polygonPoints, polygonCount, biome);
    }

    private (Heightmap.Biome Primary, Heightmap.Biome Secondary) GetTwoMostCommonBiomes(
        Heightmap.Biome southWest,
        Heightmap.Biome southEast,
        Heightmap.Biome northEast,
        Heightmap.Biome northWest)
    {
        _cornerBiomes[0] = southWest;
        _cornerBiomes[1] = southEast;
        _cornerBiomes[2] = northEast;
        _cornerBiomes[3] = northWest;

        // The first pass excludes None, so a None corner cannot be primary. Ties go to the earlier
        // corner because only a strictly higher count replaces the selection. Example: SW=A, SE=B,
        // NE=C, NW=A gives primary A and secondary B, and FoldIntoPair then turns NE into A.
        var primary = FindMostCommonCornerBiome(Heightmap.Biome.None);
        var secondary = FindMostCommonCornerBiome(primary);
        return (primary, secondary);
    }

    private Heightmap.Biome FindMostCommonCornerBiome(
        Heightmap.Biome excludedBiome)
    {
        // Stays None when every corner equals excludedBiome.
        var selectedBiome = Heightmap.Biome.None;
        int highestCount = 0;

        for (int candidateIndex = 0;
             candidateIndex < _cornerBiomes.Length;
             candidateIndex++)
        {
            var candidateBiome = _cornerBiomes[candidateIndex];

            if (candidateBiome == excludedBiome)
            {
                continue;
            }

            int candidateCount = 0;

            for (int index = 0;
                 index < _cornerBiomes.Length;
                 index++)
            {
                if (_cornerBiomes[index] == candidateBiome)
                {
                    candidateCount++;
                }
            }

            if (candidateCount > highestCount)
            {
                selectedBiome = candidateBiome;
                highestCount = candidateCount;
            }
        }

        return selectedBiome;
    }

    private static Heightmap.Biome FoldIntoPair(
        Heightmap.Biome biome,
        Heightmap.Biome primary,
        Heightmap.Biome secondary)
    {
        // Any biome other than secondary, including a third or fourth one, becomes primary.
        return biome == secondary ? secondary : primary;
    }

    private static int CountDistinct(
        Heightmap.Biome first,
        Heightmap.Biome second,
        Heightmap.Biome third,
        Heightmap.Biome fourth)
    {
        // Each later value adds one only if it differs from every earlier one, so the result
        // ranges from 1 to 4.
        int distinctCount = 1;

        if (second != first)
        {
            distinctCount++;
        }

        if (third != first && third != second)
        {
            distinctCount++;
        }

        if (fourth != first && fourth != second && fourth != third)
        {
            distinctCount++;
        }

        return distinctCount;
    }

    /// <summary>
    /// A corner in the current cell's unit sub-grid, with its biome.
    /// </summary>
    private record struct CellCorner(int UnitX, int UnitZ, Heightmap.Biome Biome);
}
