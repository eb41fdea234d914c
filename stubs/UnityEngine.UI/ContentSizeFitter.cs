// Stand-in for Unity UI's ContentSizeFitter: holds its settings, sizes nothing.
namespace UnityEngine.UI;

public sealed class ContentSizeFitter : MonoBehaviour
{
    public enum FitMode
    {
        Unconstrained = 0,
        PreferredSize = 2
    }

    public FitMode horizontalFit { get; set; }

    public FitMode verticalFit { get; set; }
}
