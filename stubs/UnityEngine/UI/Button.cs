// Stand-in for Unity's Button (UnityEngine.UI): a clickable widget raising onClick when clicked while usable.
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Button : Selectable, IPointerClickHandler
    {
        [SerializeField] private UnityEvent m_OnClick = new UnityEvent();

        public UnityEvent onClick
        {
            get { return m_OnClick; }
            set { m_OnClick = value; }
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (!isActiveAndEnabled || !interactable)
            {
                return;
            }
            Select();
            m_OnClick.Invoke();
        }
    }
}
