namespace PlantBiomeHeeler.Configuration;

/// <summary>
/// How much the plug-in logs; each level includes the ones before it.
/// </summary>
public enum LoggingLevel
{
    Off,
    Info,
    Debug
}
