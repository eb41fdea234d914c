// Stand-in for the Unity engine's Shader: a name, with no program behind it.
namespace UnityEngine;

public sealed class Shader : Object
{
    public static Shader Find(string name)
    {
        return new Shader { name = name };
    }
}
