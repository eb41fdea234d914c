// Stand-in for the Unity engine's RectTransform: holds its anchors, pivot and position.
namespace UnityEngine;

public sealed class RectTransform : Transform
{
    public Vector2 anchorMin { get; set; }

    public Vector2 anchorMax { get; set; }

    public Vector2 pivot { get; set; }

    public Vector2 anchoredPosition { get; set; }
}
