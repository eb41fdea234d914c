using Jotunn.Configs;
using Jotunn.Managers;
using PlantBiomeHeeler.Configuration;

namespace PlantBiomeHeeler.Core.Input;

/// <summary>
/// Registers the toggle buttons with Jotunn, each bound to its key setting.
/// </summary>
internal static class ModInputManager
{
    public const string OverlayButtonName = "PlantBiomeHeeler_ToggleOverlay";
    public const string HudButtonName = "PlantBiomeHeeler_ToggleHud";

    public static void Initialize()
    {
        InputManager.Instance.AddButton(Plugin.ModGUID, new ButtonConfig { Name = OverlayButtonName, Config = ModConfig.OverlayToggleKey });
        InputManager.Instance.AddButton(Plugin.ModGUID, new ButtonConfig { Name = HudButtonName, Config = ModConfig.HudToggleKey });
    }
}
