// Stand-in for the Unity engine's Object: it knows when it is destroyed, and a destroyed object
// compares equal to null, as in Unity.
using System;
using System.Reflection;

namespace UnityEngine;

public class Object
{
    private bool _isDestroyed;

    public string name { get; set; }

    public HideFlags hideFlags { get; set; }

    /// <summary>
    /// Runs OnDestroy at once, then marks the object destroyed. Destroying a destroyed or null
    /// object does nothing.
    /// </summary>
    public static void Destroy(Object obj)
    {
        if (obj)
        {
            obj.DestroyNow();
        }
    }

    internal virtual void DestroyNow()
    {
        _isDestroyed = true;
    }

    /// <summary>
    /// Calls a lifecycle method such as Awake or Update that the object's own type declares, private
    /// or public; the object's own exceptions come through unwrapped.
    /// </summary>
    internal void RunLifecycleMethod(string methodName)
    {
        MethodInfo method = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes);
        method?.Invoke(this, BindingFlags.DoNotWrapExceptions, null, null, null);
    }

    public static implicit operator bool(Object obj)
    {
        return obj is not null && !obj._isDestroyed;
    }

    public static bool operator ==(Object first, Object second)
    {
        return first ? ReferenceEquals(first, second) : !second;
    }

    public static bool operator !=(Object first, Object second)
    {
        return !(first == second);
    }

    public override bool Equals(object other)
    {
        return other is Object otherObject && this == otherObject;
    }

    public override int GetHashCode()
    {
        return base.GetHashCode();
    }
}
