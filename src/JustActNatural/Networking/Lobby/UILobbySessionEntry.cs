/*
 * Fills one row of the session browser from a Photon session. It reads the session's custom
 * properties as strings and sets the name, player count, rounds, status text, lock colour and
 * game-mode icon, then hooks up the join button. A coroutine pings the host's IPAddress property
 * and shows the round-trip time and a signal sprite once the ping completes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;

using UdpKit;
using UdpKit.Platform.Photon;

namespace JustActNatural.Networking.Lobby
{
    public class UILobbySessionEntry : MonoBehaviour
    {
        [SerializeField]
        TextMeshProUGUI _sessionName;
        [SerializeField]
        TextMeshProUGUI _sessionSlots;
        [SerializeField]
        TextMeshProUGUI _sessionRounds;
        [SerializeField]
        TextMeshProUGUI _sessionType;
        [SerializeField]
        TextMeshProUGUI _pingValue;
        [SerializeField]
        Button _joinButton;
        [SerializeField]
        Image _pingType;
        [SerializeField]
        Image _gameType;

        public Sprite dgIcon;
        public Sprite asIcon;
        public Sprite drIcon;
        public Sprite kkIcon;
        public Sprite ccIcon;
        public Sprite scIcon;
        public Sprite hhIcon;
        public Sprite bvgIcon;
        public Sprite partyIcon;

        [SerializeField]
        private Sprite _ping1;
        [SerializeField]
        private Sprite _ping2;
        [SerializeField]
        private Sprite _ping3;
        [SerializeField]
        private Sprite _ping4;

        [SerializeField]
        private Image _lockIcon;
        [SerializeField]
        private Color _unlockColor;
        [SerializeField]
        private Color _lockColor;

        public string GetSessionName { get { return _sessionName.text; } }

        /// <summary>
        /// The server must be a PhotonSession, and every key read below must be present in its
        /// Properties, because each value is converted with ToString.
        /// </summary>
        public void Populate(UdpSession server, System.Action clickAction)
        {
            var photonSession = server as PhotonSession;
            string sessionName = server.HostName;
            string maxPlayers = (photonSession.Properties["MaxPlayers"]).ToString();
            string gameStarted = (photonSession.Properties["Started"]).ToString();
            string isPrivate = (photonSession.Properties["Private"]).ToString();

            string roundCompleted = (photonSession.Properties["RoundOf"]).ToString();
            string roundTotal = (photonSession.Properties["RoundTo"]).ToString();
            string gameMode = (photonSession.Properties["GameMode"]).ToString();
            string ipAddress = (photonSession.Properties["IPAddress"]).ToString();

            // The ping runs on its own, so the ping text and sprite update after the rest of the
            // row has been filled.
            StartCoroutine(PingDelay(ipAddress));

            _sessionName.text = sessionName;
            // For example, 3 current connections with MaxPlayers 8 shows "3/8".
            _sessionSlots.text = string.Format(server.ConnectionsCurrent.ToString() + "/" + maxPlayers);
            // For example, RoundOf 2 and RoundTo 5 shows "2/5".
            _sessionRounds.text = roundCompleted + "/" + roundTotal;
            

            // Flags are compared as strings; a Private value of "1" shows PRIVATE with the lock
            // colour, and any other value uses the unlock colour and shows STARTED or LOBBY
            // depending on the Started flag.
            if (isPrivate == "1")
            {
                _sessionType.text = "PRIVATE";
                _lockIcon.color = _lockColor;
            }
            else
            {
                _lockIcon.color = _unlockColor;
                if (gameStarted == "1")
                {
                    _sessionType.text = "STARTED";
                }
                else
                {
                    _sessionType.text = "LOBBY";
                }

            }

            // Mode names must match exactly; a name not listed here leaves whatever sprite the
            // image already had.
            switch (gameMode)
            {
                case "Death Race":
               
                    _gameType.sprite = drIcon;

                    break;
                case "Diamond Grab":
                  
                    _gameType.sprite = dgIcon;

                    break;
                case "Assassins":
                 
                    _gameType.sprite = asIcon;

                    break;
                case "Party Mode":
                  
                    _gameType.sprite = partyIcon;
                    break;

                case "Kill The King":
                   
                    _gameType.sprite = kkIcon;
                    break;

                case "Clout Chasers":
                    _gameType.sprite = ccIcon;
                    break;
                case "Scavengers":
                    _gameType.sprite = scIcon;
                    break;
                case "Head Hunters":
                    _gameType.sprite = hhIcon;
                    break;
                case "Goose on the Loose":
                    _gameType.sprite = bvgIcon;
                    break;
            }

            // Only rows whose Private value is exactly "0" get a join action; old listeners are
            // removed first so a repopulated row does not run an earlier session's action.
            if (isPrivate == "0")
            {
                _joinButton.onClick.RemoveAllListeners();
                _joinButton.onClick.AddListener(() => clickAction());
            }
        }

        IEnumerator PingDelay(string ip)
        {
            Ping ping = new Ping(ip);

            // Wait until the ping packet returns or fails
            yield return new WaitUntil(() => ping.isDone);
            // ping.time is read only after isDone, and it is in milliseconds, so the label shows
            // values such as "42ms".
            string pingTime = ping.time.ToString();
            _pingValue.text = pingTime + "ms";

            // Example: 120 ms shows _ping1, 80 shows _ping2, 60 shows _ping3 and 30 shows _ping4.
            if(ping.time > 100)
            {
                _pingType.sprite = _ping1;
            }
            else if(ping.time > 70)
            {
                _pingType.sprite = _ping2;
            }
            else if(ping.time > 50)
            {
                _pingType.sprite = _ping3;
            }
            else
            {
                _pingType.sprite = _ping4;
            }
        }
    }
}
