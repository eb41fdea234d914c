// Stand-in for the Unity engine's IndexFormat.
namespace UnityEngine.Rendering;

public enum IndexFormat
{
    UInt16 = 0,
    UInt32 = 1
}
