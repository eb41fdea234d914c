// Stand-in for Jotunn's Main: only its plug-in GUID, which plug-ins name as a dependency.
namespace Jotunn;

public static class Main
{
    public const string ModGuid = "com.jotunn.jotunn";
}
