// Stand-in for Unity UI's Graphic: holds its colour, draws nothing.
namespace UnityEngine.UI;

public class Graphic : MonoBehaviour
{
    public Color color { get; set; }

    public bool raycastTarget { get; set; }
}
