using System.IO;
using HarmonyLib;
using PlantBiomeHeeler.Core.UI;
using Xunit;

namespace PlantBiomeHeeler.Tests;

/// <summary>
/// A headless game, such as a dedicated server, gets the config file and nothing else.
/// </summary>
public sealed class HeadlessLoadTests : HostedTest
{
    public HeadlessLoadTests()
        : base(headless: true)
    {
    }

    [Fact]
    public void HeadlessLoadWritesTheConfigAndPatchesNothing()
    {
        Assert.Contains("Radius = 20", File.ReadAllText(ConfigPath));
        Assert.False(Harmony.HasAnyPatches(Plugin.ModGUID));
        Assert.False(Host.Hud.TryGetComponent<BiomeHudManager>(out _));
    }
}
