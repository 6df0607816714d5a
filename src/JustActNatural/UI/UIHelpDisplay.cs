/*
 * A help panel with a main menu and three topic panels. Start wires each button to swap the main
 * menu for its panel and set a fixed title, and each re-enable resets to the main menu with all
 * topic panels hidden.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace JustActNatural.UI
{
    public class UIHelpDisplay : MonoBehaviour
    {
        public TextMeshProUGUI titleText;
        public GameObject localHelpDisplay;
        public GameObject remoteHelpDisplay;
        public GameObject marriageHelpDisplay;
        public GameObject mainMenu;
        public Button localHelpButton;
        public Button remoteHelpButton;
        public Button marriageHelpButton;

        void Start()
        {
            // Listeners are added once in Start and never removed.
            localHelpButton.onClick.AddListener(() => { SetDisplay(localHelpDisplay, "I am having difficulty connecting to my friend's lobby in my local region."); });
            remoteHelpButton.onClick.AddListener(() => { SetDisplay(remoteHelpDisplay, "I am having difficulty connecting to a lobby in a remote region."); });
            marriageHelpButton.onClick.AddListener(() => { SetDisplay(marriageHelpDisplay, "I am having difficulty keeping the romance alive in my marriage."); });
        }

        void OnEnable()
        {
            mainMenu.SetActive(true);
            titleText.text = "It's okay. We're here.";
            marriageHelpDisplay.SetActive(false);
            remoteHelpDisplay.SetActive(false);
            localHelpDisplay.SetActive(false);
        }

        public void SetDisplay(GameObject _selectedDisplay, string _title)
        {
            mainMenu.SetActive(false);
            titleText.text = _title;
            // Other topic panels are not hidden here; only OnEnable resets them.
            _selectedDisplay.SetActive(true);

        }
    }
}
