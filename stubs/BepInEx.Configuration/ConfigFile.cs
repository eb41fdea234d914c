// Stand-in for BepInEx's ConfigFile: binds settings to a text file of sections and
// `Key = Value` lines, and reads the file again on Reload.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace BepInEx.Configuration;

public sealed class ConfigFile
{
    private readonly List<ConfigEntryBase> _entries = new();

    public ConfigFile(string configPath)
    {
        ConfigFilePath = configPath;
    }

    /// <summary>
    /// Raised once for each entry whose value changed, by code or by Reload.
    /// </summary>
    public event EventHandler<SettingChangedEventArgs> SettingChanged;

    public string ConfigFilePath { get; }

    /// <summary>
    /// Takes the value stored in the file, else the default, and saves the file.
    /// </summary>
    public ConfigEntry<T> Bind<T>(string section, string key, T defaultValue, ConfigDescription configDescription)
    {
        var entry = new ConfigEntry<T>(this, section, key, defaultValue, configDescription);
        if (ReadFile().TryGetValue((section, key), out string text))
        {
            entry.SetSerializedValue(text);
        }
        _entries.Add(entry);
        Save();
        return entry;
    }

    public void Save()
    {
        var text = new StringBuilder();
        foreach (IGrouping<string, ConfigEntryBase> section in _entries.GroupBy(entry => entry.Section))
        {
            text.Append('[').Append(section.Key).AppendLine("]").AppendLine();
            foreach (ConfigEntryBase entry in section)
            {
                text.Append("## ").AppendLine(entry.Description.Description);
                text.Append("# Default value: ").AppendLine(ConfigEntryBase.ToText(entry.DefaultValue));
                if (entry.Description.AcceptableValues != null)
                {
                    text.Append("# Acceptable value range: ").AppendLine(entry.Description.AcceptableValues.ToDescriptionString());
                }
                text.Append(entry.Key).Append(" = ").AppendLine(entry.GetSerializedValue()).AppendLine();
            }
        }

        Directory.CreateDirectory(Path.GetDirectoryName(ConfigFilePath));
        File.WriteAllText(ConfigFilePath, text.ToString());
    }

    /// <summary>
    /// Reads the file again and sets each bound entry whose stored value differs.
    /// </summary>
    public void Reload()
    {
        Dictionary<(string Section, string Key), string> values = ReadFile();
        foreach (ConfigEntryBase entry in _entries)
        {
            if (values.TryGetValue((entry.Section, entry.Key), out string text))
            {
                entry.SetSerializedValue(text);
            }
        }
    }

    internal void OnSettingChanged(ConfigEntryBase entry)
    {
        SettingChanged?.Invoke(this, new SettingChangedEventArgs(entry));
    }

    private Dictionary<(string Section, string Key), string> ReadFile()
    {
        var values = new Dictionary<(string Section, string Key), string>();
        if (!File.Exists(ConfigFilePath))
        {
            return values;
        }

        string section = string.Empty;
        foreach (string rawLine in File.ReadAllLines(ConfigFilePath))
        {
            string line = rawLine.Trim();
            int equalsIndex = line.IndexOf('=');
            if (line.StartsWith('[') && line.EndsWith(']'))
            {
                section = line[1..^1].Trim();
            }
            else if (!line.StartsWith('#') && equalsIndex > 0)
            {
                values[(section, line[..equalsIndex].Trim())] = line[(equalsIndex + 1)..].Trim();
            }
        }
        return values;
    }
}
