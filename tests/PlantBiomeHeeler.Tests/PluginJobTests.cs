/*
 * Drives the loaded plug-in through Host, one job per test: loading and the config file it writes,
 * the toggle keys and rebinding, the panel's standing and target rows, the overlay's meshes and
 * when they are rebuilt, terrain edits, live config edits with clamping, logging levels and
 * teardown. Each test acts through host commands and reads the result back from panel labels,
 * drawn meshes and the console. Waits of 0.5 s exceed the 0.25 s default panel refresh, so at
 * least one refresh falls inside each.
 */
using System;
using System.IO;
using System.Linq;
using HarmonyLib;
using PlantBiomeHeeler.Configuration;
using PlantBiomeHeeler.Core.UI;
using PlantBiomeHeeler.Core.Visuals;
using PlantBiomeHeeler.Example;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

namespace PlantBiomeHeeler.Tests;

/// <summary>
/// One test a job, through the plug-in as Plugin.Awake joins it on a client.
/// </summary>
public sealed class PluginJobTests : HostedTest
{
    private const float Frame = GameHost.FrameSeconds;

    [Fact]
    public void LoadAttachesPanelAndRendererAndWritesEverySetting()
    {
        Assert.True(Host.Hud.TryGetComponent<BiomeHudManager>(out _));
        Assert.True(Host.Player.TryGetComponent<BiomeOverlayRenderer>(out _));
        string config = File.ReadAllText(ConfigPath);
        // Loading writes every setting with its default; the DeepNorth line is matched only up to
        // its key, leaving the colour's text form unchecked.
        foreach (string line in new[] { "UpdateInterval = 0.25", "Radius = 20", "EnableHatchLines = True", "DeepNorth = ", "ToggleHud = F8", "Level = Info" })
        {
            Assert.Contains(line, config);
        }
    }

    [Fact]
    public void ToggleKeysShowAndHideOverlayAndPanelEachOnItsOwn()
    {
        Host.Wait(0.5f);
        Assert.False(Panel().activeSelf);

        Host.PressKey(KeyCode.F7);
        Assert.NotNull(Drawn(FillMesh));
        Host.PressKey(KeyCode.F7);
        Assert.Empty(Graphics.Draws);

        Host.PressKey(KeyCode.F8);
        Host.Wait(0.5f);
        Assert.True(Panel().activeSelf);
        Assert.Empty(Graphics.Draws);
        Host.PressKey(KeyCode.F8);
        Host.Wait(0.5f);
        Assert.False(Panel().activeSelf);

        // A key rebound in the file works at once; the old one no longer does.
        Assert.True(Host.SetConfigValue("Keys", "ToggleOverlay", "K"));
        Host.PressKey(KeyCode.F7);
        Assert.Empty(Graphics.Draws);
        Host.PressKey(KeyCode.K);
        Assert.NotNull(Drawn(FillMesh));
    }

    [Fact]
    public void PanelNamesStandingAndTargetBiomesInTheirColours()
    {
        Host.PaintBiome(Heightmap.Biome.BlackForest, 4f, -40f, 40f, 40f);
        // Expected rows wrap the biome's localisation token in a colour tag holding the configured
        // colour as RGB hex.
        string meadows = $"<color=#{ColorUtility.ToHtmlStringRGB(ModConfig.GetBiomeColor(Heightmap.Biome.Meadows))}>$biome_meadows</color>";
        string forest = $"<color=#{ColorUtility.ToHtmlStringRGB(ModConfig.GetBiomeColor(Heightmap.Biome.BlackForest))}>$biome_blackforest</color>";
        Host.PressKey(KeyCode.F8);
        Host.Wait(0.5f);
        // Before any ghost or aim is set the target row shows '-', and the player stands in
        // meadows, short of the forest painted from x = 4.
        Assert.Equal(new[] { "Plant Biome", "Target: -", "Standing: " + meadows }, PanelLabels().Select(label => label.text));

        Host.ShowGhost(10f, 0f);
        Host.Wait(0.5f);
        Assert.Equal("Target: " + forest, PanelLabels()[1].text);

        // The ghost is gone, so the camera's aim at the ground decides.
        Host.HideGhost();
        // From 34 m, falling 1 m per 4 m across, the aim meets the 32 m ground 8 m out, at x = -8
        // in meadows; the mirrored aim lands at x = 8 in forest.
        Host.Look(new Vector3(0f, 34f, 0f), new Vector3(-1f, -0.25f, 0f));
        Host.Wait(0.5f);
        Assert.Equal("Target: " + meadows, PanelLabels()[1].text);
        Host.Look(new Vector3(0f, 34f, 0f), new Vector3(1f, -0.25f, 0f));
        Host.Wait(0.5f);
        Assert.Equal("Target: " + forest, PanelLabels()[1].text);

        Host.Look(new Vector3(0f, 34f, 0f), new Vector3(0f, 1f, 0f));
        Host.Wait(0.5f);
        Assert.Equal("Target: -", PanelLabels()[1].text);
    }

    [Fact]
    public void OverlayFillsBothBiomesWithBordersAlongTheBoundaryAndRebuildsOnlyOnANewCell()
    {
        // Samples from x = 4 on are forest, so the boundary runs along x = 3.5.
        Host.PaintBiome(Heightmap.Biome.BlackForest, 4f, -40f, 40f, 40f);
        Host.PressKey(KeyCode.F7);

        string[] fillColours = Drawn(FillMesh).colors32.Select(Rgb).Distinct().ToArray();
        // Expected fill colours are the two biome colours converted to linear space, compared in
        // any order.
        Assert.Equal(new[] { Heightmap.Biome.Meadows, Heightmap.Biome.BlackForest }.Select(biome => Rgb(ModConfig.GetBiomeColor(biome).linear)).OrderBy(hex => hex), fillColours.OrderBy(hex => hex));
        Vector3[] border = Drawn(BorderMesh).vertices;
        Assert.NotEmpty(border);
        // Every even-indexed border vertex must lie on the meadows side, within 1/64 m of the x =
        // 3.5 boundary.
        Assert.All(border.Where((_, index) => index % 2 == 0), inner => Assert.InRange(inner.x, 3.5f - (1f / 64f), 3.5f));
        Assert.NotNull(Drawn(HatchMesh));

        // Setting Value in code raises SettingChanged like a file edit, and one frame later the
        // overlay is drawn without its hatch mesh.
        ModConfig.EnableHatchLines.Value = false;
        Host.Wait(Frame);
        Assert.Null(Drawn(HatchMesh));
        Assert.NotNull(Drawn(FillMesh));

        Vector3[] built = Drawn(FillMesh).vertices;
        // (0.9, 0.6) floors to cell (0, 0) and keeps the very same vertex array; (1.1, 0.6) floors
        // to cell (1, 0) and brings a new one.
        Host.MovePlayer(0.9f, 0.6f);
        Host.Wait(Frame);
        Assert.Same(built, Drawn(FillMesh).vertices);
        Host.MovePlayer(1.1f, 0.6f);
        Host.Wait(Frame);
        Assert.NotSame(built, Drawn(FillMesh).vertices);
    }

    [Fact]
    public void TerrainEditWithinReachLiftsTheOverlayAndOneBeyondItIsIgnored()
    {
        Host.PressKey(KeyCode.F7);
        // Flat 32 m ground plus the 0.15 m default overlay height puts the highest fill vertex at
        // 32.15, compared to three decimals.
        Assert.Equal(32.15f, Drawn(FillMesh).vertices.Max(vertex => vertex.y), 3);

        // The raised square lies within the 20 m default radius, so the overlay is rebuilt with
        // its top at 40 + 0.15.
        Host.SetGroundHeight(40f, -8f, -8f, 8f, 8f);
        Host.Wait(Frame);
        Assert.Equal(40.15f, Drawn(FillMesh).vertices.Max(vertex => vertex.y), 3);

        Vector3[] built = Drawn(FillMesh).vertices;
        // An edit 100 to 150 m out lies beyond the radius, so the fill keeps its arrays unrebuilt.
        Host.SetGroundHeight(50f, 100f, 100f, 150f, 150f);
        Host.Wait(Frame);
        Assert.Same(built, Drawn(FillMesh).vertices);
    }

    [Fact]
    public void EditingTheConfigFileChangesPanelAndOverlayAndClampsOutOfRangeValues()
    {
        Host.PressKey(KeyCode.F7);
        Host.PressKey(KeyCode.F8);
        Host.Wait(0.5f);
        int fullSize = Drawn(FillMesh).vertexCount;

        Assert.True(Host.SetConfigValue("Overlay", "Radius", "10"));
        // Halving the radius quarters the covered area, so the fill must fall below half its
        // vertex count at 20 m.
        Assert.InRange(Drawn(FillMesh).vertexCount, 1, (fullSize / 2) - 1);
        Assert.True(Host.SetConfigValue("HUD", "FontSize", "30"));
        Assert.Equal(30f, PanelLabels()[1].fontSize);
        Assert.True(Host.SetConfigValue("HUD", "FontSize", "100"));
        Assert.Equal(48f, PanelLabels()[1].fontSize);
    }

    [Fact]
    public void DebugLoggingPrintsTheRebuildTimingAndInfoLoggingDoesNot()
    {
        TextWriter console = Console.Out;
        var infoOutput = new StringWriter();
        var debugOutput = new StringWriter();
        // Output goes to one writer while the overlay is shown at Info and to another for the
        // frame after switching to Debug; finally restores the real console even if a step throws.
        try
        {
            Console.SetOut(infoOutput);
            Host.PressKey(KeyCode.F7);
            Console.SetOut(debugOutput);
            ModConfig.Logging.Value = LoggingLevel.Debug;
            Host.Wait(Frame);
        }
        finally
        {
            Console.SetOut(console);
        }

        Assert.Contains("Biome overlay shown.", infoOutput.ToString());
        Assert.DoesNotContain("Overlay rebuilt in", infoOutput.ToString());
        Assert.Contains("[DEBUG] Overlay rebuilt in", debugOutput.ToString());
    }

    [Fact]
    public void DestroyingThePlayerHidesBothAndDestroyingThePluginRemovesItsParts()
    {
        Host.PressKey(KeyCode.F7);
        Host.PressKey(KeyCode.F8);
        Object.Destroy(Host.Player.gameObject);

        // A player who comes back starts with both hidden.
        var returning = new GameObject("Returning player");
        try
        {
            Player player = returning.AddComponent<Player>();
            player.SetLocalPlayer();
            Host.Wait(0.5f);
            Assert.False(Panel().activeSelf);
            Assert.Empty(Graphics.Draws);

            // Unloading must remove the Harmony patches, the panel and the renderer on the live
            // player, not only on the destroyed one.
            Host.UnloadPlugin();
            Assert.False(Harmony.HasAnyPatches(Plugin.ModGUID));
            Assert.Null(Panel());
            Assert.False(player.TryGetComponent<BiomeOverlayRenderer>(out _));
        }
        finally
        {
            Object.Destroy(returning);
        }
    }
}
