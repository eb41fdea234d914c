// Stand-in for Jotunn's GUIManager: the host declares whether the game runs without graphics, and
// the font is a placeholder with no glyphs.
using TMPro;

namespace Jotunn.Managers;

public sealed class GUIManager
{
    public static GUIManager Instance { get; } = new();

    /// <summary>
    /// Stand-in only: set by the host when it runs without graphics, as a dedicated server does.
    /// </summary>
    public static bool Headless { get; set; }

    public TMP_FontAsset TMP_AveriaSansLibre { get; } = new() { name = "AveriaSansLibre" };

    public static bool IsHeadless()
    {
        return Headless;
    }
}
