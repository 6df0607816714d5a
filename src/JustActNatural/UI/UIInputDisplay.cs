/*
 * Shows the key bound to one named input action as a TextMeshPro sprite tag. Awake builds a table
 * from lowercase key names to sprite indices and makes a click on this element's Button report
 * this display to the settings menu. On every enable, and whenever UpdateKeyValueText is called,
 * the display reads the current binding from InputKeyManager again.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using Rewired;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace JustActNatural.UI
{
    public class UIInputDisplay : MonoBehaviour
    {
        [SerializeField] private TextMeshProUGUI _currentKey;
        [SerializeField] private string _keyName;
        [SerializeField] private UISettingsMenu _settingsMenu;

        private Button _inputButton;
        /// <summary>
        /// Dictionary.Add throws on a duplicate key, so each key name may appear only once in
        /// Awake.
        /// </summary>
        private Dictionary<string, string> _keyDataList = new Dictionary<string, string>();

        public string GetKeyName => _keyName;

        private void Awake()
        {
            _keyDataList.Add("alpha0", "0");
            _keyDataList.Add("alpha1", "1");
            _keyDataList.Add("alpha2", "2");
            _keyDataList.Add("alpha3", "3");
            _keyDataList.Add("alpha4", "4");
            _keyDataList.Add("alpha5", "5");
            _keyDataList.Add("alpha6", "6");
            _keyDataList.Add("alpha7", "7");
            _keyDataList.Add("alpha8", "8");
            _keyDataList.Add("alpha9", "9");
            _keyDataList.Add("a", "10");
            _keyDataList.Add("b", "11");
            _keyDataList.Add("c", "12");
            _keyDataList.Add("d", "13");
            _keyDataList.Add("e", "14");
            _keyDataList.Add("f", "15");
            _keyDataList.Add("g", "16");
            _keyDataList.Add("h", "17");
            _keyDataList.Add("i", "18");
            _keyDataList.Add("j", "19");
            _keyDataList.Add("k", "20");
            _keyDataList.Add("l", "21");
            _keyDataList.Add("m", "22");
            _keyDataList.Add("n", "23");
            _keyDataList.Add("o", "24");
            _keyDataList.Add("p", "25");
            _keyDataList.Add("q", "26");
            _keyDataList.Add("r", "27");
            _keyDataList.Add("s", "28");
            _keyDataList.Add("t", "29");
            _keyDataList.Add("u", "30");
            _keyDataList.Add("v", "31");
            _keyDataList.Add("w", "32");
            _keyDataList.Add("x", "33");
            _keyDataList.Add("y", "34");
            _keyDataList.Add("z", "35");

            _keyDataList.Add("space", "69");
            _keyDataList.Add("uparrow", "56");
            _keyDataList.Add("rightarrow", "57");
            _keyDataList.Add("downarrow", "58");
            _keyDataList.Add("leftarrow", "59");
            _keyDataList.Add("return", "68");

            // Requires a Button on this GameObject. Awake runs before OnEnable, so the table is
            // filled before the first lookup.
            _inputButton = GetComponent<Button>();
            _inputButton.onClick.AddListener(() => { _settingsMenu.OnSelectedOptionButton(this); });
        }

        private void OnEnable()
        {
            GetKey();
        }

        private void GetKey()
        {
            // Lowercasing the binding's text lets it match the table keys. For example, "UpArrow"
            // becomes "uparrow", which gives the tag <sprite="KeyBoard-Filled" index=56>.
            string key = InputKeyManager.IKM.GetKey(_keyName).ToString().ToLower();

            string keyValue = "";

            if (_keyDataList.TryGetValue(key, out keyValue))
            {
                // Sets the gathered keyvalue from the dictionary into the placeholder string below.
                _currentKey.text = $"<sprite=\"KeyBoard-Filled\" index={keyValue}>";
            }
            else
            {
                // Any binding whose name is not in the table shows this literal text in place of a
                // sprite.
                _currentKey.text = $"BUG";
            }
        }

        /// <summary>
        /// The argument is ignored; the text is always rebuilt from this display's own action name.
        /// </summary>
        public void UpdateKeyValueText(string button)
        {
            GetKey();
        }
    }
}
