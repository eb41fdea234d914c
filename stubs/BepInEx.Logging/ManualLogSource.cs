// Stand-in for BepInEx's ManualLogSource: writes to the console.
using System;

namespace BepInEx.Logging;

public sealed class ManualLogSource
{
    public ManualLogSource(string sourceName)
    {
        SourceName = sourceName;
    }

    public string SourceName { get; }

    public void LogInfo(object data)
    {
        Console.WriteLine($"[Info   :{SourceName}] {data}");
    }
}
