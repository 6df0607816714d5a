// Stand-in for TextMesh Pro's TextMeshProUGUI (TMPro): a text on a UI canvas.
namespace TMPro
{
    public class TextMeshProUGUI : TMP_Text
    {
    }
}
