namespace PlantBiomeHeeler.Core;

/// <summary>
/// Names biomes the way the game's localization expects.
/// </summary>
internal static class BiomeSector
{
    /// <summary>
    /// The localization token of the biome's name, e.g. "$biome_blackforest".
    /// </summary>
    public static string GetBiomeName(Heightmap.Biome biome)
    {
        return "$biome_" + biome.ToString().ToLowerInvariant();
    }
}
