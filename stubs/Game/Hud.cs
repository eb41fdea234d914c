// Stand-in for the game's Hud: only the root object that HUD elements hang under.
using System.Runtime.CompilerServices;
using UnityEngine;

public class Hud : MonoBehaviour
{
    public GameObject m_rootObject;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Awake()
    {
        m_rootObject = new GameObject("hudroot", typeof(RectTransform));
        m_rootObject.transform.SetParent(transform, false);
    }
}
