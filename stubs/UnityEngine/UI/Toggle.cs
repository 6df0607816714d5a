// Stand-in for Unity's Toggle (UnityEngine.UI): an on/off widget that raises onValueChanged when isOn changes.
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Toggle : Selectable, IPointerClickHandler
    {
        [SerializeField] private bool m_IsOn;
        [SerializeField] private ToggleGroup m_Group;

        public UnityEvent<bool> onValueChanged = new UnityEvent<bool>();

        public ToggleGroup group
        {
            get { return m_Group; }
            set
            {
                if (m_Group != null)
                {
                    m_Group.Unregister(this);
                }
                m_Group = value;
                if (m_Group != null)
                {
                    m_Group.Register(this);
                    if (m_IsOn)
                    {
                        m_Group.TurnOthersOff(this);
                    }
                }
            }
        }

        public bool isOn
        {
            get { return m_IsOn; }
            set
            {
                if (m_IsOn == value)
                {
                    return;
                }
                bool grouped = m_Group != null && m_Group.isActiveAndEnabled;
                if (!value && grouped && !m_Group.allowSwitchOff && !m_Group.AnyOtherOn(this))
                {
                    return;
                }
                m_IsOn = value;
                if (value && grouped)
                {
                    m_Group.TurnOthersOff(this);
                }
                onValueChanged.Invoke(m_IsOn);
            }
        }

        private void OnEnable()
        {
            if (m_Group != null)
            {
                m_Group.Register(this);
            }
        }

        private void OnDisable()
        {
            if (m_Group != null)
            {
                m_Group.Unregister(this);
            }
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (!isActiveAndEnabled || !interactable)
            {
                return;
            }
            Select();
            isOn = !isOn;
        }
    }
}
