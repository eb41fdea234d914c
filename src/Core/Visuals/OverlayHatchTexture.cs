using UnityEngine;

namespace PlantBiomeHeeler.Core.Visuals
{
    /// <summary>
    /// Builds a one-row texture holding one stripe period. U repeats it across the overlay.
    /// </summary>
    internal static class OverlayHatchTexture
    {
        // Horizontal resolution of one stripe period.
        private const int TextureWidth = 256;

        // One full period, white, with alpha giving the stripe coverage of each texel.
        private static readonly Color32[] Pixels = new Color32[TextureWidth];

        public static Texture2D Create()
        {
            // Mipmaps are enabled because trilinear filtering needs them.
            return new Texture2D(TextureWidth, 1, TextureFormat.RGBA32, true)
            {
                name = "PlantBiomeHeeler_HatchLines",
                wrapMode = TextureWrapMode.Repeat,
                filterMode = FilterMode.Trilinear,
                anisoLevel = 8,
                hideFlags = HideFlags.HideAndDontSave,
            };
        }

        // lineFraction is the width of one stripe as a fraction of the tile period.
        public static void Fill(Texture2D texture, float lineFraction)
        {
            float width = lineFraction * TextureWidth;
            for (int x = 0; x < TextureWidth; x++)
            {
                // Texels wholly below the edge are opaque, the texel holding the edge is partial,
                // and the rest are clear. Example: lineFraction 0.1 gives width 25.6, so texels
                // 0–24 get alpha 255, texel 25 gets 153, and the rest get 0.
                float coverage = Mathf.Clamp01(width - x);
                Pixels[x] = new Color32(byte.MaxValue, byte.MaxValue, byte.MaxValue, (byte)Mathf.RoundToInt(coverage * byte.MaxValue));
            }

            texture.SetPixels32(Pixels);
            // Rebuilding mipmaps lets distant stripes average out instead of shimmering.
            texture.Apply(true);
        }
    }
}
