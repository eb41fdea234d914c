// Stand-in for BepInEx's ConfigEntry: a typed value, kept in its acceptable range, that tells its
// ConfigFile when it changes.
namespace BepInEx.Configuration;

public sealed class ConfigEntry<T> : ConfigEntryBase
{
    private T _value;

    internal ConfigEntry(ConfigFile configFile, string section, string key, T defaultValue, ConfigDescription description)
        : base(configFile, section, key, typeof(T), defaultValue, description)
    {
        _value = (T)ClampValue(defaultValue);
    }

    public T Value
    {
        get => _value;
        set
        {
            T clamped = (T)ClampValue(value);
            if (Equals(clamped, _value))
            {
                return;
            }
            _value = clamped;
            ConfigFile.OnSettingChanged(this);
        }
    }

    public override object BoxedValue
    {
        get => Value;
        set => Value = (T)value;
    }
}
