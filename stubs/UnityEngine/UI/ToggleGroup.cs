// Stand-in for Unity's ToggleGroup (UnityEngine.UI): keeps at most one of its toggles on (the scene wires it).
using System.Collections.Generic;

namespace UnityEngine.UI
{
    public class ToggleGroup : MonoBehaviour
    {
        [SerializeField] private bool m_AllowSwitchOff;

        private readonly List<Toggle> _toggles = new List<Toggle>();

        public bool allowSwitchOff
        {
            get { return m_AllowSwitchOff; }
            set { m_AllowSwitchOff = value; }
        }

        internal void Register(Toggle toggle)
        {
            if (!_toggles.Contains(toggle))
            {
                _toggles.Add(toggle);
            }
        }

        internal void Unregister(Toggle toggle)
        {
            _toggles.Remove(toggle);
        }

        internal bool AnyOtherOn(Toggle toggle)
        {
            foreach (Toggle other in _toggles)
            {
                if (other != null && other != toggle && other.isOn)
                {
                    return true;
                }
            }
            return false;
        }

        internal void TurnOthersOff(Toggle toggle)
        {
            foreach (Toggle other in _toggles.ToArray())
            {
                if (other != null && other != toggle)
                {
                    other.isOn = false;
                }
            }
        }
    }
}
