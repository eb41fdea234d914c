using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using PlantBiomeHeeler.Example;
using TMPro;
using UnityEngine;

namespace PlantBiomeHeeler.Tests;

/// <summary>
/// Starts the plug-in with the example's host in a config folder of its own, and tears both down
/// after the test.
/// </summary>
public abstract class HostedTest : IDisposable
{
    protected const string FillMesh = "PlantBiomeHeeler_OverlayFill";
    protected const string HatchMesh = "PlantBiomeHeeler_OverlayHatch";
    protected const string BorderMesh = "PlantBiomeHeeler_OverlayBorder";

    private readonly string _configDirectory = Path.Combine(Path.GetTempPath(), "PlantBiomeHeeler.Tests", Guid.NewGuid().ToString("N"));

    protected HostedTest(bool headless = false)
    {
        Host = new GameHost(_configDirectory, headless);
    }

    protected GameHost Host { get; }

    protected string ConfigPath => Host.Plugin.Config.ConfigFilePath;

    public void Dispose()
    {
        Host.Dispose();
        Directory.Delete(_configDirectory, true);
    }

    protected static Mesh Drawn(string meshName)
    {
        return Graphics.Draws.Select(draw => draw.Mesh).FirstOrDefault(mesh => mesh.name == meshName);
    }

    /// <summary>
    /// The panel's GameObject under the Hud's root, or null when there is none.
    /// </summary>
    protected GameObject Panel()
    {
        return Host.FindPanel()?.gameObject;
    }

    protected List<TMP_Text> PanelLabels()
    {
        Transform panel = Panel().transform;
        return Enumerable.Range(0, panel.childCount).Select(index => panel.GetChild(index).gameObject.GetComponent<TMP_Text>()).ToList();
    }

    protected static string Rgb(Color32 color)
    {
        return GameHost.ToHex(color)[..6];
    }
}
