// Stand-in for the Unity engine's WaitForSeconds.
namespace UnityEngine;

public sealed class WaitForSeconds
{
    public WaitForSeconds(float seconds)
    {
        Seconds = seconds;
    }

    internal float Seconds { get; }
}
