// Stand-in for BepInEx's ConfigEntryBase: a setting's place, description and value as text.
using System;
using System.Globalization;
using UnityEngine;

namespace BepInEx.Configuration;

public abstract class ConfigEntryBase
{
    protected ConfigEntryBase(ConfigFile configFile, string section, string key, Type settingType, object defaultValue, ConfigDescription description)
    {
        ConfigFile = configFile;
        Section = section;
        Key = key;
        SettingType = settingType;
        DefaultValue = defaultValue;
        Description = description;
    }

    public ConfigFile ConfigFile { get; }

    public string Section { get; }

    public string Key { get; }

    public Type SettingType { get; }

    public object DefaultValue { get; }

    public ConfigDescription Description { get; }

    public abstract object BoxedValue { get; set; }

    public string GetSerializedValue()
    {
        return ToText(BoxedValue);
    }

    /// <summary>
    /// Sets the value from its text; text that doesn't parse leaves the value as it is.
    /// </summary>
    public void SetSerializedValue(string value)
    {
        try
        {
            BoxedValue = FromText(value, SettingType);
        }
        catch (Exception exception) when (exception is FormatException or ArgumentException or OverflowException)
        {
        }
    }

    protected object ClampValue(object value)
    {
        return Description.AcceptableValues?.Clamp(value) ?? value;
    }

    /// <summary>
    /// Numbers in the invariant culture, enums by name, colours as RRGGBBAA hex.
    /// </summary>
    internal static string ToText(object value)
    {
        if (value is Color color)
        {
            Color32 bytes = color;
            return $"{bytes.r:X2}{bytes.g:X2}{bytes.b:X2}{bytes.a:X2}";
        }
        return Convert.ToString(value, CultureInfo.InvariantCulture);
    }

    private static object FromText(string text, Type type)
    {
        if (type == typeof(Color))
        {
            uint rgba = uint.Parse(text.TrimStart('#'), NumberStyles.HexNumber, CultureInfo.InvariantCulture);
            return new Color((rgba >> 24) / 255f, ((rgba >> 16) & 0xFF) / 255f, ((rgba >> 8) & 0xFF) / 255f, (rgba & 0xFF) / 255f);
        }
        return type.IsEnum ? Enum.Parse(type, text, true) : Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
    }
}
