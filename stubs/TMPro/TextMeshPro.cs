// Stand-in for TextMesh Pro's TextMeshPro (TMPro): a text placed in the 3D world.
namespace TMPro
{
    public class TextMeshPro : TMP_Text
    {
    }
}
