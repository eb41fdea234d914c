// Stand-in for Jotunn's InputManager: keeps the registered buttons, whose keys ZInput reads.
using System.Collections.Generic;
using Jotunn.Configs;
using UnityEngine;

namespace Jotunn.Managers;

public sealed class InputManager
{
    private readonly Dictionary<string, ButtonConfig> _buttons = new();

    public static InputManager Instance { get; } = new();

    public void AddButton(string modGuid, ButtonConfig button)
    {
        _buttons[button.Name] = button;
    }

    /// <summary>
    /// The key is read from the button's setting each time, so a rebound key works at once.
    /// </summary>
    internal bool TryGetKey(string buttonName, out KeyCode key)
    {
        bool found = _buttons.TryGetValue(buttonName, out ButtonConfig button);
        key = found ? button.Config.Value : default;
        return found;
    }
}
