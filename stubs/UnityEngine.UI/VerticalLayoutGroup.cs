// Stand-in for Unity UI's VerticalLayoutGroup: holds its settings, lays nothing out.
namespace UnityEngine.UI;

public sealed class VerticalLayoutGroup : MonoBehaviour
{
    public TextAnchor childAlignment { get; set; }

    public bool childControlWidth { get; set; }

    public bool childControlHeight { get; set; }

    public bool childForceExpandWidth { get; set; }

    public bool childForceExpandHeight { get; set; }

    public RectOffset padding { get; set; }
}
