// Stand-in for the Unity engine's Time, advanced by EngineLoop.
namespace UnityEngine;

public static class Time
{
    public static float time { get; internal set; }
}
