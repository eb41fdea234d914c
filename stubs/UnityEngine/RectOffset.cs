// Stand-in for the Unity engine's RectOffset: there is no layout, so the padding is not kept.
namespace UnityEngine;

public sealed class RectOffset
{
    public RectOffset(int left, int right, int top, int bottom)
    {
    }
}
