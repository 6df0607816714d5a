// Stand-in for Unity's Selectable (UnityEngine.UI): the base of the UI widgets a player can use and select.
namespace UnityEngine.UI
{
    public class Selectable : MonoBehaviour
    {
        private static Selectable s_Selected;

        [SerializeField] private bool m_Interactable = true;
        [SerializeField] private Graphic m_TargetGraphic;

        /// <summary>
        /// Setting this here only stores the flag, whereas Unity also updates the visual state and
        /// drops the selection when the widget becomes non-interactable.
        /// </summary>
        public bool interactable
        {
            get { return m_Interactable; }
            set { m_Interactable = value; }
        }

        public Graphic targetGraphic
        {
            get { return m_TargetGraphic; }
            set { m_TargetGraphic = value; }
        }

        public virtual void Select()
        {
            Selectable previous = s_Selected;
            s_Selected = this;
            if (previous != null && previous != this)
            {
                previous.OnDeselected();
            }
            OnSelected();
        }

        internal virtual void OnSelected()
        {
        }

        internal virtual void OnDeselected()
        {
        }

        internal void ReleaseSelection()
        {
            if (s_Selected == this)
            {
                s_Selected = null;
            }
        }
    }
}
