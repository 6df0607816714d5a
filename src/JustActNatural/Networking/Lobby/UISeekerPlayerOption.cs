/*
 * Lobby row whose Toggle, when switched on, passes its choiceindex to the lobby controller as the
 * chosen seeker; switching it off sends nothing.
 */
using TMPro;
using UnityEngine;

namespace JustActNatural.Networking.Lobby
{
    public class UISeekerPlayerOption : MonoBehaviour
    {
        public UnityEngine.UI.Toggle myToggle;
        
        public TextMeshProUGUI myNameDisplay;
        public LobbyGameController serverLobbyController;

        public int choiceindex;

        private void Start()
        {
            // Replaces any inspector-assigned toggle with the Toggle on this same object, so one
            // must be present here.
            myToggle = GetComponent<UnityEngine.UI.Toggle>();
            myToggle.onValueChanged.AddListener((value) =>
            {
                ToggleValueChanged(value);
            });
        }

        public void ToggleValueChanged(bool value)
        {
            if (myToggle.isOn)
            {
                serverLobbyController.SetSelectedSeeker(choiceindex);
            }
        }

    }
}
