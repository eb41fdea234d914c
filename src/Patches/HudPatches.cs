/*
 * Attaches the biome HUD once the game HUD has run its Awake method.
 */
using HarmonyLib;
using PlantBiomeHeeler.Core.UI;

namespace PlantBiomeHeeler.Patches;

[HarmonyPatch(typeof(Hud))]
internal static class HudPatches
{
    [HarmonyPatch(nameof(Hud.Awake))]
    [HarmonyPostfix]
    private static void AwakePostfix(Hud __instance)
    {
        BiomeHudManager.AttachToHud(__instance);
    }
}
