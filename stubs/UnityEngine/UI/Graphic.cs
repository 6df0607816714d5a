// Stand-in for Unity's Graphic (UnityEngine.UI): the base of every drawn UI element, holding its colour.
namespace UnityEngine.UI
{
    public abstract class Graphic : MonoBehaviour
    {
        [SerializeField] private Color m_Color = Color.white;

        public virtual Color color
        {
            get { return m_Color; }
            set { m_Color = value; }
        }
    }
}
