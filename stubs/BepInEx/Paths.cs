// Stand-in for BepInEx's Paths: the host sets where config files go.
namespace BepInEx;

public static class Paths
{
    public static string ConfigPath { get; set; }
}
