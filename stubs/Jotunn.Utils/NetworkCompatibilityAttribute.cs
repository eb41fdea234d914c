// Stand-in for Jotunn's NetworkCompatibility attribute; the stand-in has no network.
using System;

namespace Jotunn.Utils;

[AttributeUsage(AttributeTargets.Class)]
public sealed class NetworkCompatibilityAttribute : Attribute
{
    public NetworkCompatibilityAttribute(CompatibilityLevel enforceModOnClients, VersionStrictness enforceSameVersion)
    {
    }
}
