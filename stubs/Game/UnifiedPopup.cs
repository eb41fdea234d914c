// Stand-in for the game's UnifiedPopup: the host makes none, so the plug-in falls back to its own
// font.
using TMPro;
using UnityEngine;

public class UnifiedPopup : MonoBehaviour
{
    public static UnifiedPopup instance;

    public TMP_Text bodyText;
}
