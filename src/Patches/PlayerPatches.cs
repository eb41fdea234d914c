/*
 * Hooks the player lifecycle: setting the local player ensures the overlay renderer exists, each
 * Update of the local player drives overlay visibility, and destroying the local player resets it.
 */
using HarmonyLib;
using PlantBiomeHeeler.Core.State;
using PlantBiomeHeeler.Core.Visuals;

namespace PlantBiomeHeeler.Patches;

[HarmonyPatch(typeof(Player))]
internal static class PlayerPatches
{
    [HarmonyPatch(nameof(Player.SetLocalPlayer))]
    [HarmonyPostfix]
    private static void SetLocalPlayerPostfix(Player __instance)
    {
        BiomeOverlayRenderer.EnsureRenderer(__instance);
    }

    [HarmonyPatch(nameof(Player.Update))]
    [HarmonyPostfix]
    private static void UpdatePostfix(Player __instance)
    {
        // Update runs for every Player, so players other than the local one are ignored here.
        if (__instance == Player.m_localPlayer)
        {
            OverlayVisibility.Update(__instance);
        }
    }

    [HarmonyPatch(nameof(Player.OnDestroy))]
    [HarmonyPrefix]
    private static void OnDestroyPrefix(Player __instance)
    {
        if (__instance == Player.m_localPlayer)
        {
            OverlayVisibility.Reset();
        }
    }
}
