// Stand-in for the game's ZoneSystem: the water level, the terrain ray mask and the zone grid; it
// generates no zones.
using UnityEngine;

public class ZoneSystem : MonoBehaviour
{
    private const float ZoneSize = 64f;

    public static ZoneSystem instance;

    public float m_waterLevel = 30f;
    public int m_terrainRayMask;

    private void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// Zones are 64 m squares centred on multiples of 64, so every point of a heightmap's square
    /// maps to the zone of its centre.
    /// </summary>
    public static Vector2s GetZone(Vector3 point)
    {
        return new Vector2s(Mathf.FloorToInt((point.x / ZoneSize) + 0.5f), Mathf.FloorToInt((point.z / ZoneSize) + 0.5f));
    }
}
