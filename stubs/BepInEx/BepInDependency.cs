// Stand-in for BepInEx's BepInDependency attribute; the stand-in loads no other plug-ins.
using System;

namespace BepInEx;

[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
public sealed class BepInDependency : Attribute
{
    public BepInDependency(string DependencyGUID)
    {
    }
}
