// Stand-in for Jotunn's VersionStrictness.
namespace Jotunn.Utils;

public enum VersionStrictness
{
    None = 0
}
