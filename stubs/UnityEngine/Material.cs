// Stand-in for the Unity engine's Material: holds what is set on it, draws nothing.
namespace UnityEngine;

public sealed class Material : Object
{
    public Material(Shader shader)
    {
    }

    public Color color { get; set; }

    public int renderQueue { get; set; }

    public Texture mainTexture { get; set; }
}
