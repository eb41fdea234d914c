// Stand-in for TextMeshPro's TextMeshProUGUI.
namespace TMPro;

public sealed class TextMeshProUGUI : TMP_Text
{
}
