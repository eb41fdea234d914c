// Stand-in for BepInEx's ConfigDescription.
namespace BepInEx.Configuration;

/// <summary>
/// Keeps a null description as given, unlike BepInEx, whose ConfigDescription throws
/// ArgumentNullException for one.
/// </summary>
public sealed class ConfigDescription
{
    public ConfigDescription(string description, AcceptableValueBase acceptableValues = null)
    {
        Description = description;
        AcceptableValues = acceptableValues;
    }

    public string Description { get; }

    public AcceptableValueBase AcceptableValues { get; }
}
