// Stand-in for BepInEx's BepInPlugin attribute.
using System;

namespace BepInEx;

[AttributeUsage(AttributeTargets.Class)]
public sealed class BepInPlugin : Attribute
{
    /// <summary>
    /// Version is dropped here; BepInEx keeps it as a parsed Version property.
    /// </summary>
    public BepInPlugin(string GUID, string Name, string Version)
    {
        this.GUID = GUID;
        this.Name = Name;
    }

    public string GUID { get; }

    public string Name { get; }
}
