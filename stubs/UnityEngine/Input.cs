// Stand-in for the Unity engine's Input: the host presses keys, there is no keyboard.
using System.Collections.Generic;

namespace UnityEngine;

public static class Input
{
    private static HashSet<KeyCode> _pressed = new();
    private static HashSet<KeyCode> _down = new();

    /// <summary>
    /// True during the frame after the host pressed the key.
    /// </summary>
    public static bool GetKeyDown(KeyCode key)
    {
        return _down.Contains(key);
    }

    /// <summary>
    /// Stand-in only: presses the key for the next frame.
    /// </summary>
    public static void Press(KeyCode key)
    {
        _pressed.Add(key);
    }

    internal static void BeginFrame()
    {
        _down = _pressed;
        _pressed = new();
    }
}
