/*
 * Builds one chat line as "sender: message" and writes it into the entry's text label.
 */
using TMPro;
using UnityEngine;

namespace JustActNatural.Networking.Lobby
{
    public class UILobbyChatEntry : MonoBehaviour
    {
        public TextMeshProUGUI messageText;

        public void PopulateMessage(string sender, string message)
        {
            string chatMessage = string.Format("{0}: {1}", sender, message);
            messageText.text = chatMessage;
        }
    }
}
