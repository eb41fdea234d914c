/*
 * Adds a component to the game's HUD that shows the biome the local player stands in and the biome
 * they are aiming at. Initialize builds the panel under the HUD root, applies config, then starts
 * a coroutine that waits the configured interval and refreshes, forever. Refresh hides the panel
 * when there is no local player or the overlay is hidden. Otherwise it looks up both biomes,
 * taking the aim point from the placement ghost first and then from a terrain raycast. Config
 * changes rebuild the wait object and restyle the panel, and the static instance lets Cleanup
 * destroy the component.
 */
using BepInEx.Configuration;
using Jotunn.Managers;
using PlantBiomeHeeler.Configuration;
using System.Collections;
using PlantBiomeHeeler.Core.State;
using UnityEngine;
using UnityEngine.UI;

namespace PlantBiomeHeeler.Core.UI
{
    public sealed class BiomeHudManager : MonoBehaviour
    {
        /// <summary>
        /// Set in Awake. OnDestroy clears it only while it still points at this component, so an
        /// older instance being destroyed cannot null out a newer one.
        /// </summary>
        private static BiomeHudManager _instance;

        private BiomeHudPanel _panel;
        /// <summary>
        /// PollLoop reads this field on every iteration, so replacing it in ApplySettings changes
        /// the interval from the next wait onward.
        /// </summary>
        private WaitForSeconds _cachedWait;

        private void Awake()
        {
            _instance = this;
            ModConfig.SettingChanged += OnConfigSettingChanged;
        }

        private void OnDestroy()
        {
            ModConfig.SettingChanged -= OnConfigSettingChanged;
            _panel.Destroy();
            if (ReferenceEquals(_instance, this))
            {
                _instance = null;
            }
        }

        public static void AttachToHud(Hud hud)
        {
            // Repeated calls for the same Hud add no second manager.
            if (!hud.TryGetComponent<BiomeHudManager>(out _))
            {
                hud.gameObject.AddComponent<BiomeHudManager>().Initialize(hud);
            }
        }

        public static void Cleanup()
        {
            if (_instance)
            {
                // Destroys the component, not the GameObject. The panel root is then removed by
                // OnDestroy.
                Destroy(_instance);
            }
        }

        private void Initialize(Hud hud)
        {
            _panel = new BiomeHudPanel(hud.m_rootObject.transform);
            // Must run before the coroutine starts, because it creates the _cachedWait that
            // PollLoop yields.
            ApplySettings();
            StartCoroutine(PollLoop());
        }

        private IEnumerator PollLoop()
        {
            while (true)
            {
                // Waits before refreshing, so the first refresh comes one interval after
                // Initialize.
                yield return _cachedWait;
                Refresh();
            }
        }

        private void Refresh()
        {
            Player player = Player.m_localPlayer;
            if (!player || !OverlayVisibility.IsHudVisible)
            {
                _panel.SetActive(false);
                return;
            }

            Heightmap.Biome standingBiome = Heightmap.FindBiome(player.transform.position);
            // None when nothing is targeted. The panel renders this as "-".
            Heightmap.Biome targetBiome = TryGetTargetPoint(player, out Vector3 targetPoint) ? Heightmap.FindBiome(targetPoint) : Heightmap.Biome.None;

            _panel.SetBiomes(targetBiome, standingBiome);
            _panel.SetActive(true);
        }

        private static bool TryGetTargetPoint(Player player, out Vector3 targetPoint)
        {
            // Piece placement mode tracks the cursor directly, independent of the camera aim ray.
            GameObject ghost = player.m_placementGhost;
            if (ghost && ghost.activeSelf)
            {
                targetPoint = ghost.transform.position;
                return true;
            }

            Transform cameraTransform = Utils.GetMainCamera().transform;
            // Only colliders on the terrain ray mask within TargetRayDistance count as a target.
            if (Physics.Raycast(cameraTransform.position, cameraTransform.forward, out RaycastHit hit, ModConfig.TargetRayDistance.Value, ZoneSystem.instance.m_terrainRayMask))
            {
                targetPoint = hit.point;
                return true;
            }

            targetPoint = Vector3.zero;
            return false;
        }

        private void OnConfigSettingChanged(object sender, SettingChangedEventArgs eventArgs)
        {
            ApplySettings();
        }

        private void ApplySettings()
        {
            _cachedWait = new WaitForSeconds(ModConfig.HudUpdateInterval.Value);
            _panel.ApplySettings();
        }
    }
}
