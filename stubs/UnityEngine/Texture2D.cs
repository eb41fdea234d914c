// Stand-in for the Unity engine's Texture2D: keeps its pixels, uploads nothing.
namespace UnityEngine;

public sealed class Texture2D : Texture
{
    private Color32[] _pixels;

    public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
    {
        _pixels = new Color32[width * height];
    }

    public void SetPixels32(Color32[] colors)
    {
        _pixels = (Color32[])colors.Clone();
    }

    public Color32[] GetPixels32()
    {
        return (Color32[])_pixels.Clone();
    }

    public void Apply(bool updateMipmaps)
    {
    }
}
