// Stand-in for the Unity engine's Texture.
namespace UnityEngine;

public class Texture : Object
{
    public TextureWrapMode wrapMode { get; set; }

    public FilterMode filterMode { get; set; }

    public int anisoLevel { get; set; }
}
