// Stand-in for TextMesh Pro's TMP_InputField (TMPro): a one-line text field with its edit and submit events.
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_InputField : Selectable
    {
        [SerializeField] private string m_Text = "";
        [SerializeField] private UnityEvent<string> m_OnValueChanged = new UnityEvent<string>();
        [SerializeField] private UnityEvent<string> m_OnEndEdit = new UnityEvent<string>();
        [SerializeField] private UnityEvent<string> m_OnSubmit = new UnityEvent<string>();

        private bool _focused;
        private bool _activateNextUpdate;

        public UnityEvent<string> onValueChanged
        {
            get { return m_OnValueChanged; }
        }

        public UnityEvent<string> onEndEdit
        {
            get { return m_OnEndEdit; }
        }

        public UnityEvent<string> onSubmit
        {
            get { return m_OnSubmit; }
        }

        public string text
        {
            get { return m_Text; }
            set
            {
                string newText = value ?? "";
                if (m_Text == newText)
                {
                    return;
                }
                m_Text = newText;
                m_OnValueChanged.Invoke(m_Text);
            }
        }

        public bool isFocused
        {
            get { return _focused; }
        }

        // Like the real field, it takes the keyboard at the end of the frame, so the key press that
        // opened it is not also read as typing.
        public void ActivateInputField()
        {
            if (isActiveAndEnabled)
            {
                _activateNextUpdate = true;
            }
        }

        public void DeactivateInputField()
        {
            _activateNextUpdate = false;
            if (!_focused)
            {
                return;
            }
            _focused = false;
            m_OnEndEdit.Invoke(m_Text);
        }

        internal override void OnSelected()
        {
            ActivateInputField();
        }

        internal override void OnDeselected()
        {
            DeactivateInputField();
        }

        // A focused field takes Enter as "submit" and lets go of the keyboard, as on a real screen.
        private void LateUpdate()
        {
            if (_activateNextUpdate)
            {
                _activateNextUpdate = false;
                _focused = true;
                return;
            }
            if (_focused && (Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.KeypadEnter)))
            {
                m_OnSubmit.Invoke(m_Text);
                DeactivateInputField();
                ReleaseSelection();
            }
        }

        private void OnDisable()
        {
            DeactivateInputField();
            ReleaseSelection();
        }
    }
}
