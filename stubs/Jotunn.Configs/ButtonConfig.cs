// Stand-in for Jotunn's ButtonConfig: a button's name and the setting that holds its key.
using BepInEx.Configuration;
using UnityEngine;

namespace Jotunn.Configs;

public sealed class ButtonConfig
{
    public string Name { get; set; }

    public ConfigEntry<KeyCode> Config { get; set; }
}
