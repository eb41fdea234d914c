// Stand-in for Jotunn's CompatibilityLevel.
namespace Jotunn.Utils;

public enum CompatibilityLevel
{
    NotEnforced = 0
}
