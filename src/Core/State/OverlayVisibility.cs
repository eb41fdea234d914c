using PlantBiomeHeeler.Core.Input;

namespace PlantBiomeHeeler.Core.State;

/// <summary>
/// Whether the overlay and the HUD panel are shown. Both start hidden, and each toggle key flips
/// its own.
/// </summary>
internal static class OverlayVisibility
{
    public static bool IsOverlayActive { get; private set; }

    public static bool IsHudVisible { get; private set; }

    public static void Update(Player player)
    {
        if (ZInput.GetButtonDown(ModInputManager.OverlayButtonName))
        {
            IsOverlayActive = !IsOverlayActive;
            Plugin.LogInfo($"Biome overlay {(IsOverlayActive ? "shown" : "hidden")}.");
        }

        if (ZInput.GetButtonDown(ModInputManager.HudButtonName))
        {
            IsHudVisible = !IsHudVisible;
            Plugin.LogInfo($"Biome panel {(IsHudVisible ? "shown" : "hidden")}.");
        }
    }

    /// <summary>
    /// Hides both, so a player who leaves the world and comes back starts with both hidden.
    /// </summary>
    public static void Reset()
    {
        IsOverlayActive = false;
        IsHudVisible = false;
    }
}
