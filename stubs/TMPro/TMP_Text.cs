// Stand-in for TextMeshPro's TMP_Text: holds its text and settings, draws nothing.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro;

/// <summary>
/// Setting a property here only stores it, whereas TextMeshPro also marks the text for a new layout
/// and mesh.
/// </summary>
public class TMP_Text : Graphic
{
    public string text { get; set; }

    public TMP_FontAsset font { get; set; }

    public Material fontSharedMaterial { get; set; }

    public float fontSize { get; set; }

    public FontStyles fontStyle { get; set; }

    public bool richText { get; set; }

    public bool enableAutoSizing { get; set; }

    public TextWrappingModes textWrappingMode { get; set; }

    public TextOverflowModes overflowMode { get; set; }

    public TextAlignmentOptions alignment { get; set; }
}
