/*
 * Declares every plug-in setting as a static ConfigEntry and binds them all in Initialize, which
 * must run once before any property, GetBiomeColor or the logging checks are read, since until
 * then they are null. Ranged settings carry an AcceptableValueRange, so out-of-range values are
 * clamped to the nearer bound. Biome colours live in an array indexed by each biome's ToIndex and
 * keyed in the file by the biome's name. After binding, Initialize forwards every change on the
 * ConfigFile to the static SettingChanged event, the one place listeners subscribe.
 */
using System;
using BepInEx.Configuration;
using PlantBiomeHeeler.Core;
using UnityEngine;

namespace PlantBiomeHeeler.Configuration;

/// <summary>
/// All settings of the plug-in, bound once to its config file. Readers take .Value each time, so a
/// reloaded file applies without a restart.
/// </summary>
public static class ModConfig
{
    private const string HudSection = "HUD";
    private const string OverlaySection = "Overlay";
    private const string ColorSection = "BiomeColors";
    private const string KeySection = "Keys";
    private const string LoggingSection = "Logging";

    /// <summary>
    /// Slots are indexed by ToIndex and filled by BindBiomeColor; a slot for a biome that
    /// Initialize never binds stays null.
    /// </summary>
    private static readonly ConfigEntry<Color>[] BiomeColors = new ConfigEntry<Color>[BiomeHelpers.Count];

    /// <summary>
    /// Raised for each setting that changes, whether by code or by a reload of the file.
    /// </summary>
    public static event EventHandler<SettingChangedEventArgs> SettingChanged;

    public static ConfigEntry<float> HudUpdateInterval { get; private set; }
    public static ConfigEntry<float> TargetRayDistance { get; private set; }
    public static ConfigEntry<float> HudOffsetX { get; private set; }
    public static ConfigEntry<float> HudOffsetY { get; private set; }
    public static ConfigEntry<Color> HudBackgroundColor { get; private set; }
    public static ConfigEntry<float> HudFontSize { get; private set; }

    public static ConfigEntry<float> OverlayRadius { get; private set; }
    public static ConfigEntry<float> OverlayHeight { get; private set; }
    public static ConfigEntry<float> InteriorOpacity { get; private set; }
    public static ConfigEntry<float> BorderOpacity { get; private set; }
    public static ConfigEntry<float> BorderWidth { get; private set; }
    public static ConfigEntry<bool> EnableHatchLines { get; private set; }
    public static ConfigEntry<float> HatchLineSpacing { get; private set; }
    public static ConfigEntry<float> HatchLineWidth { get; private set; }

    public static ConfigEntry<KeyCode> OverlayToggleKey { get; private set; }
    public static ConfigEntry<KeyCode> HudToggleKey { get; private set; }

    public static ConfigEntry<LoggingLevel> Logging { get; private set; }

    /// <summary>
    /// Both checks compare by enum value, so each passes for its own level and for any level whose
    /// value is higher.
    /// </summary>
    public static bool IsInfoLogging => Logging.Value >= LoggingLevel.Info;
    public static bool IsDebugLogging => Logging.Value >= LoggingLevel.Debug;

    public static void Initialize(ConfigFile config)
    {
        // Bind keeps a value already in the file or writes the default; the range clamps values
        // outside 0.05 to 5 seconds to the nearer bound, so 10 becomes 5.
        HudUpdateInterval = config.Bind(HudSection, "UpdateInterval", 0.25f,
            new ConfigDescription("Seconds between refreshes of the biome panel.", new AcceptableValueRange<float>(0.05f, 5f)));
        TargetRayDistance = config.Bind(HudSection, "TargetRayDistance", 50f,
            new ConfigDescription("How far the camera's aim reaches for the target biome, in metres.", new AcceptableValueRange<float>(1f, 200f)));
        // OffsetX and OffsetY have no range, so any float is kept as given.
        HudOffsetX = config.Bind(HudSection, "OffsetX", 20f,
            new ConfigDescription("Panel distance from the screen's left edge, in pixels."));
        HudOffsetY = config.Bind(HudSection, "OffsetY", -200f,
            new ConfigDescription("Panel offset from the screen's top edge, in pixels; negative moves it down."));
        HudBackgroundColor = config.Bind(HudSection, "BackgroundColor", new Color(0f, 0f, 0f, 0.5f),
            new ConfigDescription("Panel background colour; a transparent one hides the background."));
        // The 8 to 48 range is why a FontSize of 100 reads back as 48.
        HudFontSize = config.Bind(HudSection, "FontSize", 18f,
            new ConfigDescription("Font size of the biome rows; the title is three quarters of it.", new AcceptableValueRange<float>(8f, 48f)));

        OverlayRadius = config.Bind(OverlaySection, "Radius", 20f,
            new ConfigDescription("Radius of the biome overlay around the player, in metres.", new AcceptableValueRange<float>(2f, 64f)));
        OverlayHeight = config.Bind(OverlaySection, "Height", 0.15f,
            new ConfigDescription("Height of the overlay above the terrain, in metres."));
        InteriorOpacity = config.Bind(OverlaySection, "InteriorOpacity", 0.35f,
            new ConfigDescription("Opacity of the biome fill.", new AcceptableValueRange<float>(0f, 1f)));
        BorderOpacity = config.Bind(OverlaySection, "BorderOpacity", 0.9f,
            new ConfigDescription("Opacity of the border strips and hatch lines.", new AcceptableValueRange<float>(0f, 1f)));
        BorderWidth = config.Bind(OverlaySection, "BorderWidth", 0.15f,
            new ConfigDescription("Width of each side's border strip, in metres.", new AcceptableValueRange<float>(0.01f, 2f)));
        EnableHatchLines = config.Bind(OverlaySection, "EnableHatchLines", true,
            new ConfigDescription("Draws diagonal lines over the fill in each biome's colour."));
        HatchLineSpacing = config.Bind(OverlaySection, "HatchLineSpacing", 2f,
            new ConfigDescription("Distance between hatch lines, in metres.", new AcceptableValueRange<float>(0.1f, 20f)));
        HatchLineWidth = config.Bind(OverlaySection, "HatchLineWidth", 0.15f,
            new ConfigDescription("Width of the hatch lines, in metres.", new AcceptableValueRange<float>(0.01f, 5f)));

        // The biome's enum name becomes the key, such as DeepNorth under BiomeColors, so renaming
        // an enum member moves its colour to a new key.
        BindBiomeColor(config, Heightmap.Biome.Meadows, new Color(0.45f, 0.85f, 0.3f, 1f));
        BindBiomeColor(config, Heightmap.Biome.BlackForest, new Color(0.1f, 0.4f, 0.2f, 1f));
        BindBiomeColor(config, Heightmap.Biome.Swamp, new Color(0.5f, 0.35f, 0.2f, 1f));
        BindBiomeColor(config, Heightmap.Biome.Mountain, new Color(0.9f, 0.95f, 1f, 1f));
        BindBiomeColor(config, Heightmap.Biome.Plains, new Color(0.95f, 0.8f, 0.3f, 1f));
        BindBiomeColor(config, Heightmap.Biome.Ocean, new Color(0.15f, 0.4f, 0.9f, 1f));
        BindBiomeColor(config, Heightmap.Biome.Mistlands, new Color(0.6f, 0.45f, 0.8f, 1f));
        BindBiomeColor(config, Heightmap.Biome.AshLands, new Color(0.85f, 0.2f, 0.1f, 1f));
        BindBiomeColor(config, Heightmap.Biome.DeepNorth, new Color(0.5f, 0.9f, 0.95f, 1f));

        // F7 and F8 are left free by the game.
        OverlayToggleKey = config.Bind(KeySection, "ToggleOverlay", KeyCode.F7,
            new ConfigDescription("Key that shows and hides the biome overlay."));
        HudToggleKey = config.Bind(KeySection, "ToggleHud", KeyCode.F8,
            new ConfigDescription("Key that shows and hides the biome panel."));

        Logging = config.Bind(LoggingSection, "Level", LoggingLevel.Info,
            new ConfigDescription("Off, Info, or Debug (which adds overlay rebuild timings)."));

        // Listeners subscribe here rather than to a ConfigFile, and only once every entry exists.
        config.SettingChanged += (sender, eventArgs) => SettingChanged?.Invoke(sender, eventArgs);
    }

    /// <summary>
    /// Reads .Value on every call, so a colour edited in the file applies on the next call;
    /// Initialize must have run, or the slot is null.
    /// </summary>
    public static Color GetBiomeColor(Heightmap.Biome biome)
    {
        return BiomeColors[biome.ToIndex()].Value;
    }

    private static void BindBiomeColor(ConfigFile config, Heightmap.Biome biome, Color defaultColor)
    {
        BiomeColors[biome.ToIndex()] = config.Bind(ColorSection, biome.ToString(), defaultColor,
            new ConfigDescription($"Colour of {biome}; alpha scales the fill's opacity."));
    }
}
