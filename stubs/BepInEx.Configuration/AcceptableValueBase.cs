// Stand-in for BepInEx's AcceptableValueBase.
namespace BepInEx.Configuration;

/// <summary>
/// Unlike BepInEx's class, this stub has no IsValid method and no ValueType.
/// </summary>
public abstract class AcceptableValueBase
{
    public abstract object Clamp(object value);

    public abstract string ToDescriptionString();
}
