using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using BepInEx;
using BepInEx.Configuration;
using Jotunn.Managers;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace PlantBiomeHeeler.Example;

/// <summary>
/// Does the host's part around the plug-in: loads it as BepInEx does, then sets up the game's world
/// (5 × 5 flat Meadows heightmaps of 64 m at 32 m height, water at 30 m, a camera, the Hud and the
/// local player) and drives its frames. The example and the tests both start the plug-in here.
/// </summary>
public sealed class GameHost : IDisposable
{
    public const float FrameSeconds = 1f / 30f;
    public const float GroundHeight = 32f;
    private const int HeightmapsPerSide = 5;
    private const float HeightmapSize = 64f;

    private readonly List<GameObject> _worldObjects = new();
    private readonly List<Heightmap> _heightmaps = new();

    public GameHost(string configDirectory, bool headless)
    {
        // BepInEx's part: config files go to the given folder, then the plug-in loads before the
        // game's scene exists.
        Paths.ConfigPath = configDirectory;
        GUIManager.Headless = headless;
        PluginObject = new GameObject("BepInEx_Manager");
        Plugin = PluginObject.AddComponent<Plugin>();

        // The game's part.
        NewObject("ZoneSystem").AddComponent<ZoneSystem>().m_waterLevel = 30f;
        int half = HeightmapsPerSide / 2;
        for (int zoneX = -half; zoneX <= half; zoneX++)
        {
            for (int zoneZ = -half; zoneZ <= half; zoneZ++)
            {
                GameObject terrain = NewObject($"Heightmap {zoneX},{zoneZ}");
                terrain.transform.position = new Vector3(zoneX * HeightmapSize, 0f, zoneZ * HeightmapSize);
                _heightmaps.Add(terrain.AddComponent<Heightmap>());
            }
        }
        PaintBiome(Heightmap.Biome.Meadows, -1000f, -1000f, 1000f, 1000f);
        SetGroundHeight(GroundHeight, -1000f, -1000f, 1000f, 1000f);

        Camera = NewObject("Main Camera").AddComponent<Camera>();
        Camera.transform.position = new Vector3(0f, GroundHeight + 2f, 0f);
        Hud = NewObject("Hud").AddComponent<Hud>();
        Player = NewObject("Player").AddComponent<Player>();
        Player.m_placementGhost = NewObject("PlacementGhost");
        Player.m_placementGhost.SetActive(false);
        MovePlayer(0f, 0f);
        Player.SetLocalPlayer();
    }

    public GameObject PluginObject { get; }

    public Plugin Plugin { get; }

    public Camera Camera { get; }

    public Hud Hud { get; }

    public Player Player { get; }

    public void PaintBiome(Heightmap.Biome biome, float x1, float z1, float x2, float z2)
    {
        ForEachSample(x1, z1, x2, z2, (heightmap, sample) => heightmap.m_biomes[sample] = biome);
    }

    /// <summary>
    /// Sets the ground in the rectangle, then, as the game does after a terrain edit, rebuilds the
    /// collision mesh of each heightmap it touched.
    /// </summary>
    public void SetGroundHeight(float height, float x1, float z1, float x2, float z2)
    {
        HashSet<Heightmap> touched = ForEachSample(x1, z1, x2, z2, (heightmap, sample) => heightmap.m_heights[sample] = height - heightmap.transform.position.y);
        foreach (Heightmap heightmap in touched)
        {
            heightmap.RebuildCollisionMesh();
        }
    }

    public void MovePlayer(float x, float z)
    {
        Player.transform.position = OnGround(x, z);
    }

    public void ShowGhost(float x, float z)
    {
        Player.m_placementGhost.transform.position = OnGround(x, z);
        Player.m_placementGhost.SetActive(true);
    }

    public void HideGhost()
    {
        Player.m_placementGhost.SetActive(false);
    }

    public void Look(Vector3 position, Vector3 direction)
    {
        Camera.transform.position = position;
        Camera.transform.forward = direction.normalized;
    }

    public void PressKey(KeyCode key)
    {
        UnityEngine.Input.Press(key);
        EngineLoop.RunFrame(FrameSeconds);
    }

    public void Wait(float seconds)
    {
        for (int frame = 0; frame < Mathf.RoundToInt(seconds / FrameSeconds); frame++)
        {
            EngineLoop.RunFrame(FrameSeconds);
        }
    }

    /// <summary>
    /// Rewrites the setting's line in the config file, as a player editing it would, then runs
    /// frames at their real pace until the reload has come through (one second at most) and one
    /// more, so that the change shows. False when the file has no such setting.
    /// </summary>
    public bool SetConfigValue(string section, string key, string value)
    {
        string path = Plugin.Config.ConfigFilePath;
        string[] lines = File.ReadAllLines(path);
        string currentSection = null;
        int lineIndex = -1;
        for (int index = 0; index < lines.Length && lineIndex < 0; index++)
        {
            string line = lines[index].Trim();
            if (line.StartsWith('['))
            {
                currentSection = line.Trim('[', ']');
            }
            else if (currentSection == section && line.Contains('=') && line.Split('=')[0].Trim() == key)
            {
                lineIndex = index;
            }
        }
        if (lineIndex < 0)
        {
            return false;
        }

        lines[lineIndex] = $"{key} = {value}";
        bool changed = false;
        EventHandler<SettingChangedEventArgs> onChanged = (_, _) => changed = true;
        Plugin.Config.SettingChanged += onChanged;
        File.WriteAllLines(path, lines);
        for (int frame = 0; frame < 1f / FrameSeconds && !changed; frame++)
        {
            Thread.Sleep(TimeSpan.FromSeconds(FrameSeconds));
            EngineLoop.RunFrame(FrameSeconds);
        }
        Plugin.Config.SettingChanged -= onChanged;
        EngineLoop.RunFrame(FrameSeconds);
        return true;
    }

    /// <summary>
    /// Destroys the plug-in, as when the game closes.
    /// </summary>
    public void UnloadPlugin()
    {
        Object.Destroy(PluginObject);
    }

    /// <summary>
    /// What the player would see: the HUD panel, then each mesh drawn in the last frame.
    /// </summary>
    public string Show()
    {
        var text = new StringBuilder();
        Transform panel = FindPanel();
        if (!panel)
        {
            text.AppendLine("HUD panel: none");
        }
        else
        {
            var labels = new List<TMP_Text>();
            for (int index = 0; index < panel.childCount; index++)
            {
                labels.Add(panel.GetChild(index).gameObject.GetComponent<TMP_Text>());
            }
            Image background = panel.gameObject.GetComponent<Image>();
            Vector2 position = ((RectTransform)panel).anchoredPosition;
            text.AppendLine($"HUD panel: {(panel.gameObject.activeSelf ? "shown" : "hidden")}");
            labels.ForEach(label => text.AppendLine($"  {label.text}"));
            text.AppendLine(string.Create(CultureInfo.InvariantCulture,
                $"  font size {labels[^1].fontSize}, position ({position.x}, {position.y}), background {ToHex(background.color)}{(background.enabled ? string.Empty : " (off)")}"));
        }

        foreach ((Mesh mesh, Material _) in Graphics.Draws)
        {
            float[] heights = mesh.vertices.Select(vertex => vertex.y).DefaultIfEmpty().ToArray();
            IEnumerable<string> colors = mesh.colors32.Distinct().Select(ToHex);
            text.AppendLine(string.Create(CultureInfo.InvariantCulture,
                $"Mesh {mesh.name}: {mesh.vertexCount} vertices, {mesh.GetIndices(0).Length / 3} triangles, height {heights.Min():F2} to {heights.Max():F2}, colours {string.Join(' ', colors)}"));
        }
        return text.ToString();
    }

    /// <summary>
    /// Destroys the world in reverse order of creation, so the local player and its placement ghost
    /// go first, and then the plug-in if it is still loaded.
    /// </summary>
    public void Dispose()
    {
        for (int index = _worldObjects.Count - 1; index >= 0; index--)
        {
            Object.Destroy(_worldObjects[index]);
        }
        UnloadPlugin();
    }

    public static string ToHex(Color32 color)
    {
        return $"{color.r:X2}{color.g:X2}{color.b:X2}{color.a:X2}";
    }

    /// <summary>
    /// The plug-in's panel under the Hud's root, or null when there is none.
    /// </summary>
    public Transform FindPanel()
    {
        Transform root = Hud.m_rootObject.transform;
        for (int index = 0; index < root.childCount; index++)
        {
            if (root.GetChild(index).gameObject.name == "PlantBiomeHeeler_BiomeHud")
            {
                return root.GetChild(index);
            }
        }
        return null;
    }

    private GameObject NewObject(string name)
    {
        var gameObject = new GameObject(name);
        _worldObjects.Add(gameObject);
        return gameObject;
    }

    private static Vector3 OnGround(float x, float z)
    {
        var point = new Vector3(x, 0f, z);
        Heightmap.TryGetGroundHeight(point, out float height);
        return point with { y = height };
    }

    private HashSet<Heightmap> ForEachSample(float x1, float z1, float x2, float z2, Action<Heightmap, int> action)
    {
        var touched = new HashSet<Heightmap>();
        foreach (Heightmap heightmap in _heightmaps)
        {
            float half = heightmap.m_width * heightmap.m_scale * 0.5f;
            Vector3 center = heightmap.transform.position;
            for (int row = 0; row <= heightmap.m_width; row++)
            {
                for (int column = 0; column <= heightmap.m_width; column++)
                {
                    float x = center.x - half + (column * heightmap.m_scale);
                    float z = center.z - half + (row * heightmap.m_scale);
                    if (x >= Math.Min(x1, x2) && x <= Math.Max(x1, x2) && z >= Math.Min(z1, z2) && z <= Math.Max(z1, z2))
                    {
                        action(heightmap, (row * (heightmap.m_width + 1)) + column);
                        touched.Add(heightmap);
                    }
                }
            }
        }
        return touched;
    }
}
