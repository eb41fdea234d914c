// Stand-in for the Unity engine's Transform: a world position, a facing and a parent, with no
// hierarchy arithmetic.
using System.Collections.Generic;

namespace UnityEngine;

public class Transform : Component
{
    internal readonly List<Transform> Children = new();

    public Vector3 position { get; set; }

    public Vector3 forward { get; set; } = new(0f, 0f, 1f);

    public Transform parent { get; private set; }

    public int childCount => Children.Count;

    public Transform GetChild(int index)
    {
        return Children[index];
    }

    public void SetParent(Transform newParent, bool worldPositionStays)
    {
        parent?.Children.Remove(this);
        parent = newParent;
        newParent?.Children.Add(this);
    }
}
