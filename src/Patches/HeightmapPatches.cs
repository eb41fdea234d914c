/*
 * After a terrain heightmap rebuilds its collision mesh, the overlay renderer is told that this
 * terrain changed.
 */
using HarmonyLib;
using PlantBiomeHeeler.Core.Visuals;

namespace PlantBiomeHeeler.Patches;

[HarmonyPatch(typeof(Heightmap))]
internal static class HeightmapPatches
{
    [HarmonyPatch(nameof(Heightmap.RebuildCollisionMesh))]
    [HarmonyPostfix]
    private static void RebuildCollisionMeshPostfix(Heightmap __instance)
    {
        BiomeOverlayRenderer.MarkTerrainDirty(__instance);
    }
}
