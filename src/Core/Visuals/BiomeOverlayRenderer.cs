/*
 * Draws a world-space biome overlay around the player as three meshes (fill, hatch and border)
 * that BiomeOverlayMeshBuilder fills in. Each LateUpdate it gathers the player's floored position
 * and the overlay settings into an OverlayBuildSpec. It rebuilds only when that spec differs from
 * the last one built, a setting has changed, or nearby terrain was marked dirty. Static entry
 * points attach the component to a player, destroy it, and report changed heightmaps through the
 * single stored instance.
 */
using System.Diagnostics;
using BepInEx.Configuration;
using PlantBiomeHeeler.Configuration;
using PlantBiomeHeeler.Core.State;
using UnityEngine;

namespace PlantBiomeHeeler.Core.Visuals;

public sealed class BiomeOverlayRenderer : MonoBehaviour
{
    /// <summary>
    /// Consecutive queues in the transparent range make the fill draw first, the hatching over it
    /// and the border on top.
    /// </summary>
    private const int FillRenderQueue = 3100;
    private const int HatchRenderQueue = 3101;
    private const int BorderRenderQueue = 3102;
    private const string OverlayShaderName = "Sprites/Default";
    private readonly BiomeOverlayMeshBuilder _meshBuilder = new();
    /// <summary>
    /// Set by the latest Awake; the static methods act only on this instance.
    /// </summary>
    private static BiomeOverlayRenderer? _instance;
    private Mesh? _fillMesh;
    private Mesh? _hatchMesh;
    private Mesh? _borderMesh;
    private Material? _fillMaterial;
    private Material? _hatchMaterial;
    private Material? _borderMaterial;
    private Texture2D? _hatchTexture;
    private OverlayBuildSpec _builtSpec;
    private bool _hasValidMesh;
    private bool _isTerrainDirty;
    /// <summary>
    /// Starts at -1, outside the clamped 0..1 range, so the first rebuild always fills the hatch
    /// texture.
    /// </summary>
    private float _hatchLineFraction = -1f;

    private void Awake()
    {
        _instance = this;

        var shader = Shader.Find(OverlayShaderName);
        _fillMaterial = CreateMaterial(shader, FillRenderQueue);
        _hatchMaterial = CreateMaterial(shader, HatchRenderQueue);
        _borderMaterial = CreateMaterial(shader, BorderRenderQueue);
        _hatchTexture = OverlayHatchTexture.Create();
        _hatchMaterial.mainTexture = _hatchTexture;
        ModConfig.SettingChanged += OnConfigSettingChanged;
    }

    private void LateUpdate()
    {
        if (!OverlayVisibility.IsOverlayActive)
        {
            // Clearing validity forces a rebuild once the overlay shows again, since terrain or
            // settings may have changed while it was hidden.
            _hasValidMesh = false;
            return;
        }

        var focusCenter = transform.position;
        // Flooring the position means the spec changes only when the player crosses a whole-unit
        // cell, so small movements reuse the existing meshes.
        var buildSpec = new OverlayBuildSpec(
            Mathf.FloorToInt(focusCenter.x),
            Mathf.FloorToInt(focusCenter.z),
            ModConfig.OverlayRadius.Value,
            ModConfig.OverlayHeight.Value,
            ModConfig.InteriorOpacity.Value,
            ModConfig.BorderOpacity.Value,
            ModConfig.BorderWidth.Value,
            ZoneSystem.instance.m_waterLevel,
            ModConfig.EnableHatchLines.Value,
            ModConfig.HatchLineSpacing.Value,
            ModConfig.HatchLineWidth.Value);

        if (!_hasValidMesh || _isTerrainDirty || !buildSpec.Equals(_builtSpec))
            RebuildMeshes(buildSpec);

        // Meshes are drawn with the identity matrix, so their vertices are in world coordinates;
        // each draw is skipped when the builder reports no geometry for it.
        if (_meshBuilder.HasFillGeometry)
            Graphics.DrawMesh(_fillMesh, Matrix4x4.identity, _fillMaterial, 0);

        if (_meshBuilder.HasHatchGeometry)
            Graphics.DrawMesh(_hatchMesh, Matrix4x4.identity, _hatchMaterial, 0);

        if (_meshBuilder.HasBorderGeometry)
            Graphics.DrawMesh(_borderMesh, Matrix4x4.identity, _borderMaterial, 0);
    }

    private void OnDestroy()
    {
        ModConfig.SettingChanged -= OnConfigSettingChanged;
        DestroyResource(ref _fillMesh);
        DestroyResource(ref _hatchMesh);
        DestroyResource(ref _borderMesh);

        // Materials and the texture use HideAndDontSave, so they must be destroyed explicitly
        // here.
        Destroy(_fillMaterial);
        Destroy(_hatchMaterial);
        Destroy(_borderMaterial);
        Destroy(_hatchTexture);

        if (_instance == this)
            _instance = null;
    }

    public static void EnsureRenderer(Player player)
    {
        if (!player.TryGetComponent<BiomeOverlayRenderer>(out _))
            player.gameObject.AddComponent<BiomeOverlayRenderer>();
    }

    public static void Cleanup()
    {
        if (_instance)
            Destroy(_instance);
    }

    /// <summary>
    /// Heightmaps at distant LOD, and any that PlantBiomeSampler.IsWithinReach rejects for the
    /// built centre and radius, are ignored; a hit only sets a flag, so several changes cause one
    /// rebuild in the next LateUpdate.
    /// </summary>
    public static void MarkTerrainDirty(Heightmap heightmap)
    {
        if (!_instance || !_instance._hasValidMesh || heightmap.IsDistantLod)
            return;

        var builtSpec = _instance._builtSpec;
        if (PlantBiomeSampler.IsWithinReach(
            heightmap.transform.position,
            builtSpec.FocusCenter,
            builtSpec.Radius))
        {
            _instance._isTerrainDirty = true;
        }
    }

    private void OnConfigSettingChanged(object sender, SettingChangedEventArgs eventArgs)
    {
        _hasValidMesh = false;
    }

    private void RebuildMeshes(in OverlayBuildSpec buildSpec)
    {
        if (!_fillMesh)
            _fillMesh = CreateMesh("PlantBiomeHeeler_OverlayFill");
        if (!_hatchMesh)
            _hatchMesh = CreateMesh("PlantBiomeHeeler_OverlayHatch");
        if (!_borderMesh)
            _borderMesh = CreateMesh("PlantBiomeHeeler_OverlayBorder");

        // Line width as a fraction of spacing: width 0.5 and spacing 2 give 0.25; the texture is
        // refilled only when this fraction changes.
        var hatchLineFraction = Mathf.Clamp01(buildSpec.HatchLineWidth / buildSpec.HatchLineSpacing);
        if (hatchLineFraction != _hatchLineFraction)
        {
            OverlayHatchTexture.Fill(_hatchTexture!, hatchLineFraction);
            _hatchLineFraction = hatchLineFraction;
        }

        var startedAt = Stopwatch.GetTimestamp();
        _meshBuilder.Rebuild(_fillMesh, _hatchMesh, _borderMesh, buildSpec);

        if (ModConfig.IsDebugLogging)
        {
            // Elapsed ticks times 1000 divided by ticks per second gives milliseconds.
            var elapsedMs = (Stopwatch.GetTimestamp() - startedAt) * 1000d / Stopwatch.Frequency;
            Plugin.LogDebug($"Overlay rebuilt in {elapsedMs:F2} ms at radius {buildSpec.Radius:F0} m.");
        }

        // Recorded after the rebuild so the next frame compares against the spec the meshes
        // actually show.
        _builtSpec = buildSpec;
        _hasValidMesh = true;
        _isTerrainDirty = false;
    }

    private static Mesh CreateMesh(string meshName)
    {
        // UInt32 indices let a mesh exceed 65,535 vertices; MarkDynamic hints that its buffers are
        // rewritten often.
        Mesh mesh = new()
        {
            name = meshName,
            indexFormat = UnityEngine.Rendering.IndexFormat.UInt32,
            hideFlags = HideFlags.HideAndDontSave
        };
        mesh.MarkDynamic();
        return mesh;
    }

    private static Material CreateMaterial(Shader shader, int renderQueue)
    {
        return new Material(shader)
        {
            color = Color.white,
            renderQueue = renderQueue,
            hideFlags = HideFlags.HideAndDontSave
        };
    }

    private static void DestroyResource<T>(ref T? resource) where T : Object
    {
        if (resource)
            Destroy(resource);

        // Nulling the field makes the lazy creation checks in RebuildMeshes treat the resource as
        // absent.
        resource = null;
    }
}
