// Stand-in for Unity's Button (UnityEngine.UI): a clickable widget whose onClick event the player invokes.
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Button : Selectable
    {
        [SerializeField] private UnityEvent m_OnClick = new UnityEvent();

        public UnityEvent onClick
        {
            get { return m_OnClick; }
        }
    }
}
