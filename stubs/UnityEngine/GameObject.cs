// Stand-in for the Unity engine's GameObject: a named holder of components with a transform, kept
// in a list of live objects that EngineLoop updates.
using System;
using System.Collections.Generic;

namespace UnityEngine;

public sealed class GameObject : Object
{
    internal static readonly List<GameObject> Live = new();

    internal readonly List<Component> Components = new();

    /// <summary>
    /// A RectTransform in the list becomes the transform; every other type is added as a component.
    /// </summary>
    public GameObject(string name, params Type[] components)
    {
        this.name = name;
        Type transformType = Array.IndexOf(components, typeof(RectTransform)) >= 0 ? typeof(RectTransform) : typeof(Transform);
        transform = (Transform)Activator.CreateInstance(transformType);
        transform.gameObject = this;
        Live.Add(this);
        foreach (Type type in components)
        {
            if (type != typeof(RectTransform))
            {
                AddComponent(type);
            }
        }
    }

    public Transform transform { get; }

    public bool activeSelf { get; private set; } = true;

    public void SetActive(bool value)
    {
        activeSelf = value;
    }

    public T AddComponent<T>() where T : Component
    {
        return (T)AddComponent(typeof(T));
    }

    /// <summary>
    /// Constructs the component, attaches it and runs its Awake, as Unity does.
    /// </summary>
    public Component AddComponent(Type type)
    {
        var component = (Component)Activator.CreateInstance(type, true);
        component.gameObject = this;
        Components.Add(component);
        component.RunLifecycleMethod("Awake");
        return component;
    }

    public T GetComponent<T>()
    {
        TryGetComponent(out T component);
        return component;
    }

    public bool TryGetComponent<T>(out T component)
    {
        foreach (Component candidate in Components)
        {
            if (candidate is T match)
            {
                component = match;
                return true;
            }
        }

        component = default;
        return false;
    }

    internal override void DestroyNow()
    {
        // Components first, then children, before this object counts as destroyed.
        foreach (Component component in Components.ToArray())
        {
            Destroy(component);
        }
        foreach (Transform child in transform.Children.ToArray())
        {
            Destroy(child.gameObject);
        }
        transform.SetParent(null, false);
        Live.Remove(this);
        base.DestroyNow();
    }
}
