/*
 * Parameters for one overlay build. FocusCenter is the middle of the focus cell, so cell (3, -2)
 * gives (3.5, -1.5).
 */
using UnityEngine;

namespace PlantBiomeHeeler.Core.Visuals
{
    internal record struct OverlayBuildSpec(int FocusCellX, int FocusCellZ, float Radius,
        float HeightOffset, float InteriorOpacity, float BorderOpacity, float BorderWidth,
        float WaterLevel, bool EnableHatchLines, float HatchLineSpacing, float HatchLineWidth
    )
    {
        public Vector2 FocusCenter => new(FocusCellX + 0.5f, FocusCellZ + 0.5f);
    }
}
