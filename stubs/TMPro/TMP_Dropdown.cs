// Stand-in for TextMesh Pro's TMP_Dropdown (TMPro): a list of options with the chosen index and its event.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_Dropdown : Selectable
    {
        [System.Serializable]
        public class OptionData
        {
            [SerializeField] private string m_Text;

            public OptionData(string text)
            {
                m_Text = text;
            }

            /// <summary>
            /// The text is read-only in this stub, unlike TextMesh Pro, whose OptionData text can
            /// also be set and which also carries an image.
            /// </summary>
            public string text
            {
                get { return m_Text; }
            }
        }

        [SerializeField] private List<OptionData> m_Options = new List<OptionData>();
        [SerializeField] private int m_Value;
        [SerializeField] private UnityEvent<int> m_OnValueChanged = new UnityEvent<int>();

        public List<OptionData> options
        {
            get { return m_Options; }
        }

        public UnityEvent<int> onValueChanged
        {
            get { return m_OnValueChanged; }
        }

        public int value
        {
            get { return m_Value; }
            set
            {
                if (value == m_Value || m_Options.Count == 0)
                {
                    return;
                }
                m_Value = Mathf.Clamp(value, 0, m_Options.Count - 1);
                RefreshShownValue();
                m_OnValueChanged.Invoke(m_Value);
            }
        }

        public void AddOptions(List<string> options)
        {
            foreach (string option in options)
            {
                m_Options.Add(new OptionData(option));
            }
            RefreshShownValue();
        }

        public void ClearOptions()
        {
            m_Options.Clear();
            m_Value = 0;
            RefreshShownValue();
        }

        // Nothing is drawn, so there is no caption to bring up to date; the screen dump reads the value.
        public void RefreshShownValue()
        {
        }
    }
}
