/*
 * Plugin entry point. Awake loads the configuration and starts a config file watcher, then returns
 * on a headless instance before input setup and Harmony patching, so a headless instance gets no
 * patches. OnDestroy removes the patches and cleans up the renderer and the HUD.
 */
using System.Reflection;
using BepInEx;
using BepInEx.Configuration;
using BepInEx.Logging;
using HarmonyLib;
using Jotunn.Managers;
using Jotunn.Utils;
using PlantBiomeHeeler.Configuration;
using PlantBiomeHeeler.Core.Input;
using PlantBiomeHeeler.Core.UI;
using PlantBiomeHeeler.Core.Visuals;

namespace PlantBiomeHeeler;

[BepInPlugin(ModGUID, ModName, ModVersion)]
[BepInDependency(Jotunn.Main.ModGuid)]
[NetworkCompatibility(CompatibilityLevel.NotEnforced, VersionStrictness.None)]
public class Plugin : BaseUnityPlugin
{
    public const string ModGUID = "brimetix.PlantBiomeHeeler";
    public const string ModName = "PlantBiomeHeeler";
    public const string ModVersion = "1.0.0";

    private Harmony _harmony;

    internal static ManualLogSource Log { get; private set; }

    private void Awake()
    {
        Log = Logger;

        ModConfig.Initialize(Config);
        _ = new ConfigFileWatcher(Config);

        if (GUIManager.IsHeadless())
        {
            return;
        }

        ModInputManager.Initialize();
        _harmony = Harmony.CreateAndPatchAll(Assembly.GetExecutingAssembly(), ModGUID);

        LogInfo($"{ModName} v{ModVersion} initialized.");
    }

    private void OnDestroy()
    {
        // The null check covers the headless path, where Awake returns before _harmony is set.
        _harmony?.UnpatchSelf();
        BiomeOverlayRenderer.Cleanup();
        BiomeHudManager.Cleanup();
    }

    internal static void LogInfo(string message)
    {
        if (ModConfig.IsInfoLogging)
        {
            Log.LogInfo(message);
        }
    }

    internal static void LogDebug(string message)
    {
        if (ModConfig.IsDebugLogging)
        {
            // Debug messages go out at info level with a prefix and are gated by their own
            // setting.
            Log.LogInfo($"[DEBUG] {message}");
        }
    }
}
