/*
 * Builds a uGUI panel anchored to the parent's top-left corner, holding a bold title and two
 * rich-text rows, "Target:" and "Standing:". Each row shows a localized biome name tinted with its
 * configured color. A vertical layout group and a content size fitter size the panel to its text.
 * ApplySettings pushes position, background and font sizes from config. It also empties the
 * per-biome text cache and resets _hasText, so the next SetBiomes rewrites both rows with the new
 * colors. After that, SetBiomes touches a label only when that row's biome has changed.
 */
using Jotunn.Managers;
using PlantBiomeHeeler.Configuration;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace PlantBiomeHeeler.Core.UI
{
    internal sealed class BiomeHudPanel
    {
        /// <summary>
        /// Shown for Biome.None, which the manager passes when no target point was found.
        /// </summary>
        private const string NoBiomeText = "-";
        private const string TitleText = "Plant Biome";

        // Title stays smaller than the biome rows; panel width adapts with ContentSizeFitter.
        private const float TitleFontScale = 0.75f;
        private const string TargetPrefix = "Target: ";
        private const string StandingPrefix = "Standing: ";

        private readonly GameObject _root;
        private readonly RectTransform _rootRect;
        private readonly Image _background;
        private readonly TextMeshProUGUI _titleLabel;
        private readonly TextMeshProUGUI _targetLabel;
        private readonly TextMeshProUGUI _standingLabel;

        // Last biome shown in each row, so unchanged rows skip the text update.
        private Heightmap.Biome _shownTargetBiome;
        private Heightmap.Biome _shownStandingBiome;
        /// <summary>
        /// False before the first SetBiomes and after every ApplySettings. While it is false,
        /// SetRow writes the text even if the biome matches the remembered one, so a color change
        /// shows at once.
        /// </summary>
        private bool _hasText;

        /// <summary>
        /// Indexed by biome.ToIndex(). Null slots are rebuilt lazily by GetBiomeText.
        /// </summary>
        private readonly string[] _biomeTextCache = new string[BiomeHelpers.Count];

        public BiomeHudPanel(Transform parentTransform)
        {
            _root = new GameObject("PlantBiomeHeeler_BiomeHud", typeof(RectTransform));
            _root.transform.SetParent(parentTransform, false);

            _rootRect = (RectTransform)_root.transform;
            // With anchors and pivot all at (0,1), anchoredPosition becomes the offset from the
            // parent's top-left corner to the panel's top-left corner.
            _rootRect.anchorMin = new Vector2(0f, 1f);
            _rootRect.anchorMax = new Vector2(0f, 1f);
            _rootRect.pivot = new Vector2(0f, 1f);

            _background = _root.AddComponent<Image>();
            // Keeps the panel from catching UI raycasts meant for elements beneath it.
            _background.raycastTarget = false;

            VerticalLayoutGroup layout = _root.AddComponent<VerticalLayoutGroup>();
            layout.childAlignment = TextAnchor.UpperLeft;
            // Children get their preferred sizes without being stretched, and the fitter below
            // then shrinks or grows the panel to match.
            layout.childControlWidth = true;
            layout.childControlHeight = true;
            layout.childForceExpandWidth = false;
            layout.childForceExpandHeight = false;
            // Padding runs left, right, top, bottom, in pixels.
            layout.padding = new RectOffset(10, 10, 6, 6);

            ContentSizeFitter fitter = _root.AddComponent<ContentSizeFitter>();
            fitter.horizontalFit = ContentSizeFitter.FitMode.PreferredSize;
            fitter.verticalFit = ContentSizeFitter.FitMode.PreferredSize;

            _titleLabel = CreateLabel(_rootRect, "TitleLabel");
            _titleLabel.fontStyle = FontStyles.Bold;
            _titleLabel.text = TitleText;

            _targetLabel = CreateLabel(_rootRect, "TargetLabel");
            _standingLabel = CreateLabel(_rootRect, "StandingLabel");
        }

        public void ApplySettings()
        {
            _rootRect.anchoredPosition = new Vector2(ModConfig.HudOffsetX.Value, ModConfig.HudOffsetY.Value);

            Color background = ModConfig.HudBackgroundColor.Value;
            _background.color = background;
            // A nearly transparent background disables the Image entirely rather than drawing an
            // invisible rectangle.
            _background.enabled = background.a > 0.001f;

            float fontSize = ModConfig.HudFontSize.Value;
            // For example, font size 20 gives a 15-point title.
            _titleLabel.fontSize = fontSize * TitleFontScale;
            _targetLabel.fontSize = fontSize;
            _standingLabel.fontSize = fontSize;

            // Cached strings embed the biome color as hex, so they go stale whenever settings
            // change.
            for (int idx = 0; idx < _biomeTextCache.Length; idx++)
            {
                _biomeTextCache[idx] = null;
            }
            // Forces both rows to be rewritten on the next SetBiomes.
            _hasText = false;
        }

        public void SetBiomes(Heightmap.Biome targetBiome, Heightmap.Biome standingBiome)
        {
            SetRow(_targetLabel, TargetPrefix, targetBiome, ref _shownTargetBiome);
            SetRow(_standingLabel, StandingPrefix, standingBiome, ref _shownStandingBiome);
            // Set after both rows, so on the first call each row is written whatever its
            // remembered biome.
            _hasText = true;
        }

        public void SetActive(bool active)
        {
            // Skips SetActive when the state is unchanged, because Refresh calls this on every
            // poll.
            if (_root.activeSelf != active)
            {
                _root.SetActive(active);
            }
        }

        public void Destroy()
        {
            if (_root)
            {
                UnityEngine.Object.Destroy(_root);
            }
        }

        private void SetRow(TextMeshProUGUI label, string prefix, Heightmap.Biome biome, ref Heightmap.Biome shownBiome)
        {
            // The row text depends only on the biome and the cache, so an unchanged biome needs no
            // new string.
            if (_hasText && biome == shownBiome)
            {
                return;
            }

            shownBiome = biome;
            label.text = prefix + GetBiomeText(biome);
        }

        private string GetBiomeText(Heightmap.Biome biome)
        {
            if (biome == Heightmap.Biome.None)
            {
                return NoBiomeText;
            }
            // The index selects this biome's slot in _biomeTextCache.
            int idx = biome.ToIndex();
            string cached = _biomeTextCache[idx];
            if (cached != null)
            {
                return cached;
            }

            string name = Localization.instance.Localize(BiomeSector.GetBiomeName(biome));
            string hex = ColorUtility.ToHtmlStringRGB(ModConfig.GetBiomeColor(biome));
            // Produces for example <color=#RRGGBB>Name</color>, which renders because the labels
            // have richText enabled.
            string text = $"<color=#{hex}>{name}</color>";
            _biomeTextCache[idx] = text;
            return text;
        }

        private static TextMeshProUGUI CreateLabel(Transform parentTransform, string objectName)
        {
            GameObject labelObject = new(objectName, typeof(RectTransform));
            labelObject.SetActive(false); // Set up first, otherwise OnEnable runs twice.
            labelObject.transform.SetParent(parentTransform, false);

            TextMeshProUGUI label = labelObject.AddComponent<TextMeshProUGUI>();
            // Borrows the font and material of the game's popup body text when that exists.
            // Otherwise it falls back to Jotunn's Averia Sans Libre font.
            if (UnifiedPopup.instance && UnifiedPopup.instance.bodyText)
            {
                label.font = UnifiedPopup.instance.bodyText.font;
                label.fontSharedMaterial = UnifiedPopup.instance.bodyText.fontSharedMaterial;
            }
            else
            {
                label.font = GUIManager.Instance.TMP_AveriaSansLibre;
            }
            label.color = Color.white;
            label.richText = true;
            label.raycastTarget = false;
            label.enableAutoSizing = false;
            // With no wrapping and overflow allowed, a long row widens the panel through the size
            // fitter instead of breaking onto two lines.
            label.textWrappingMode = TextWrappingModes.NoWrap;
            label.overflowMode = TextOverflowModes.Overflow;
            label.alignment = TextAlignmentOptions.TopLeft;

            labelObject.SetActive(true);
            return label;
        }
    }
}
