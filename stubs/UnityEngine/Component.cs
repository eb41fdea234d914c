// Stand-in for the Unity engine's Component.
namespace UnityEngine;

public class Component : Object
{
    public GameObject gameObject { get; internal set; }

    public Transform transform => gameObject.transform;

    public bool TryGetComponent<T>(out T component)
    {
        return gameObject.TryGetComponent(out component);
    }

    /// <summary>
    /// Runs OnDestroy, then detaches the component from its GameObject.
    /// </summary>
    internal override void DestroyNow()
    {
        RunLifecycleMethod("OnDestroy");
        gameObject.Components.Remove(this);
        base.DestroyNow();
    }
}
