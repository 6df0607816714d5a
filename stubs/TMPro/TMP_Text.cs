// Stand-in for TextMesh Pro's TMP_Text (TMPro): the base of the TMP texts, holding the text and its gradient.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public abstract class TMP_Text : Graphic
    {
        [SerializeField] protected string m_text = "";
        [SerializeField] private VertexGradient m_fontColorGradient;

        public virtual string text
        {
            get { return m_text; }
            set { m_text = value; }
        }

        public VertexGradient colorGradient
        {
            get { return m_fontColorGradient; }
            set { m_fontColorGradient = value; }
        }
    }
}
