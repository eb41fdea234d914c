namespace PlantBiomeHeeler.Core;

/// <summary>
/// Maps biomes to dense array indices and back. The mapping is spelled out, so it holds whatever
/// numbers the game gives its biome enum.
/// </summary>
internal static class BiomeHelpers
{
    public const int Count = (int)Heightmap.BiomeIndex.Count;

    /// <summary>
    /// A switch compiles to a jump table, cheap enough for every overlay vertex.
    /// </summary>
    public static int ToIndex(this Heightmap.Biome biome)
    {
        return (int)(biome switch
        {
            Heightmap.Biome.Meadows => Heightmap.BiomeIndex.Meadows,
            Heightmap.Biome.BlackForest => Heightmap.BiomeIndex.BlackForest,
            Heightmap.Biome.Swamp => Heightmap.BiomeIndex.Swamp,
            Heightmap.Biome.Mountain => Heightmap.BiomeIndex.Mountain,
            Heightmap.Biome.Plains => Heightmap.BiomeIndex.Plains,
            Heightmap.Biome.Ocean => Heightmap.BiomeIndex.Ocean,
            Heightmap.Biome.Mistlands => Heightmap.BiomeIndex.Mistlands,
            Heightmap.Biome.AshLands => Heightmap.BiomeIndex.AshLands,
            Heightmap.Biome.DeepNorth => Heightmap.BiomeIndex.DeepNorth,
            _ => throw new System.ArgumentOutOfRangeException(nameof(biome), biome, "Not a single biome.")
        });
    }

    public static Heightmap.Biome ToBiome(this Heightmap.BiomeIndex index)
    {
        return index switch
        {
            Heightmap.BiomeIndex.Meadows => Heightmap.Biome.Meadows,
            Heightmap.BiomeIndex.BlackForest => Heightmap.Biome.BlackForest,
            Heightmap.BiomeIndex.Swamp => Heightmap.Biome.Swamp,
            Heightmap.BiomeIndex.Mountain => Heightmap.Biome.Mountain,
            Heightmap.BiomeIndex.Plains => Heightmap.Biome.Plains,
            Heightmap.BiomeIndex.Ocean => Heightmap.Biome.Ocean,
            Heightmap.BiomeIndex.Mistlands => Heightmap.Biome.Mistlands,
            Heightmap.BiomeIndex.AshLands => Heightmap.Biome.AshLands,
            Heightmap.BiomeIndex.DeepNorth => Heightmap.Biome.DeepNorth,
            _ => throw new System.ArgumentOutOfRangeException(nameof(index), index, "Not a biome index.")
        };
    }
}
