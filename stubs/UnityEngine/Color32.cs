// Stand-in for the Unity engine's Color32.
namespace UnityEngine;

public record struct Color32(byte r, byte g, byte b, byte a);
