// Stand-in for the game's Heightmap: a square of terrain with a height and a biome per sample,
// which the host paints; it generates no world.
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

public class Heightmap : MonoBehaviour
{
    public enum Biome
    {
        None = 0,
        Meadows = 1,
        BlackForest = 2,
        Swamp = 4,
        Mountain = 8,
        Plains = 16,
        Ocean = 32,
        Mistlands = 64,
        AshLands = 128,
        DeepNorth = 256
    }

    public enum BiomeIndex
    {
        Meadows,
        BlackForest,
        Swamp,
        Mountain,
        Plains,
        Ocean,
        Mistlands,
        AshLands,
        DeepNorth,
        Count
    }

    private static readonly List<Heightmap> LiveHeightmaps = new();

    public int m_width = 64;
    public float m_scale = 1f;

    /// <summary>
    /// (m_width + 1)² samples, row-major by z, relative to transform.position.y.
    /// </summary>
    public List<float> m_heights;

    /// <summary>
    /// Stand-in only: the biome of each height sample, in the same order.
    /// </summary>
    public Biome[] m_biomes;

    public bool IsDistantLod { get; set; }

    private void Awake()
    {
        int sampleCount = (m_width + 1) * (m_width + 1);
        m_heights = new List<float>(new float[sampleCount]);
        m_biomes = new Biome[sampleCount];
        LiveHeightmaps.Add(this);
    }

    private void OnDestroy()
    {
        LiveHeightmaps.Remove(this);
    }

    public static List<Heightmap> GetAllHeightmaps()
    {
        return LiveHeightmaps;
    }

    public static Biome FindBiome(Vector3 point)
    {
        return TryFindSample(point, out Heightmap heightmap, out int sample) ? heightmap.m_biomes[sample] : Biome.None;
    }

    /// <summary>
    /// The biome of the nearest sample; None off this heightmap's square.
    /// </summary>
    public Biome GetBiome(Vector3 point, float oceanLevel, bool waterAlwaysOcean)
    {
        return TryGetSample(point, out int sample) ? m_biomes[sample] : Biome.None;
    }

    /// <summary>
    /// Stand-in only: the world height of the nearest sample of the heightmap under the point.
    /// </summary>
    public static bool TryGetGroundHeight(Vector3 point, out float height)
    {
        bool found = TryFindSample(point, out Heightmap heightmap, out int sample);
        height = found ? heightmap.transform.position.y + heightmap.m_heights[sample] : 0f;
        return found;
    }

    /// <summary>
    /// The game rebuilds its collision mesh here after a terrain edit; the stand-in's rays read the
    /// heights directly, so there is nothing to rebuild.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void RebuildCollisionMesh()
    {
    }

    /// <summary>
    /// The index of the sample nearest the point, when the point lies on this heightmap's square.
    /// </summary>
    private bool TryGetSample(Vector3 point, out int sample)
    {
        float half = m_width * 0.5f;
        // Halves round up, so a point midway between two samples takes the one east or north of it.
        int column = Mathf.FloorToInt(((point.x - transform.position.x) / m_scale) + half + 0.5f);
        int row = Mathf.FloorToInt(((point.z - transform.position.z) / m_scale) + half + 0.5f);
        bool inside = column >= 0 && column <= m_width && row >= 0 && row <= m_width;
        sample = inside ? (row * (m_width + 1)) + column : -1;
        return inside;
    }

    private static bool TryFindSample(Vector3 point, out Heightmap heightmap, out int sample)
    {
        foreach (Heightmap candidate in LiveHeightmaps)
        {
            if (candidate.TryGetSample(point, out sample))
            {
                heightmap = candidate;
                return true;
            }
        }

        heightmap = null;
        sample = -1;
        return false;
    }
}
