/*
 * Runs the lobby room a player sits in after joining: the player list and its count, the shared
 * ready toggle, the host's start checks, and lobby chat. Networked PlayerLobbyEntity objects are
 * added through AddPlayer, parented into the list and given the room's ready toggle. The count
 * text is refreshed on add, on remove and by a five-second poll. Chat messages travel as
 * ChatboxEvent. Locally they pass a word filter before being sent, and OnEvent shows every
 * received message for a few seconds.
 */
using UnityEngine;
using UnityEngine.UI;
using Photon.Bolt;
using Photon.Bolt.Matchmaking;
using UdpKit;
using UdpKit.Platform.Photon;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using System.Collections;
using System.IO;
using System.Text.RegularExpressions;
using JustActNatural.UI;

namespace JustActNatural.Networking.Lobby
{
    public class UILobbySessionRoom : GlobalEventListener
    {
        public GameData data;
        /// <summary>
        /// Set in Awake; the most recently awakened room replaces any earlier one.
        /// </summary>
        public static UILobbySessionRoom Instance;
        public RectTransform playerListContentTransform;
        public GameObject lobbyGameController;
        public GameObject clientGameController;
        public XPProgressBarDisplay progressBarDisplay;

        public GameObject messagePrefab;
        public RectTransform messageListTransform;
        public Button chatEventButton;
        public Image chatBoxImage;

        public GameObject _morePlayersInfo;
        public Toggle readyUpToggle;
        [SerializeField] private Color _defaultToggleColor;
        [SerializeField] private Color _activeToggleColor;
        [SerializeField] private TextMeshProUGUI _toggleText;
        [SerializeField] private AudioClip _onToggleSfx;
        public TMP_InputField chatInputField;
        public TextMeshProUGUI playerCountText;
        public GameObject itemSelectDisplay;
        [SerializeField] private GameObject profilePopup;
        [SerializeField] private AudioClip _popupSound;

        public UIProfilePopup GetPropfilePopup;

        [Header("Private Variables")]
        private List<PlayerLobbyEntity> m_players = new List<PlayerLobbyEntity>();
        private List<GameObject> _messages = new List<GameObject>();

        /// <summary>
        /// Terms rejected by ContainsBadWords; matching ignores case, so the capitalisation of
        /// entries does not matter, and repeated entries are simply checked twice.
        /// </summary>
        private string[] censoredWords = {"wildcard", "nigger", "fag", "fagg", "faggot",
            "n1gger","retard" ,"tranny" ,"heshe" ,"shemale" ,"n!gger" ,"niqqa" ,"niqqer" ,"Gook",
            "Gypsy",
            "nigga",
            "retard",
            "gay",
            "attack helicopter",
            "spic",
            "spics",
            "nig",
            "nignog",
            "nig-nog",
            "wigger",
            "zipperhead",
            "f4g",
            "f4ggot",
            "f4gg0t",
            "fagg0t",
            "tard",
            "rape",
            "raped",
            "kys",
            "rapes",
            "Norlavo is a bad game developer",
            "virgin",
            "moron",
            "asshole",
            "coon",
            "dick",
            "cunt",
            "bitch",
            "dick",
            "homo",
            "prick",
            "slut",
            "whore"
        };

        public bool sessionIsFull
        {
            // Counts connections in ConnectionManager, not the entries in m_players.
            get { return Singleton<ConnectionManager>.Instance.players.Count >= Singleton<ConnectionManager>.Instance.maxConnections; }
        }

        private void Start()
        {
            readyUpToggle.onValueChanged.AddListener(value => OnReadyStateChanged(value));
            readyUpToggle.isOn = false;

            // The XP bar is shown only if the last game awarded XP, and it is closed after seven
            // seconds.
            if (NetworkGameManager.Instance.totalXPEarned != 0)
            {
                progressBarDisplay.gameObject.SetActive(true);
                StartCoroutine(ProgressBarForceClose());
            }

            chatEventButton.onClick.AddListener(SendChatMessage);
            itemSelectDisplay.SetActive(false);

            BoltNetwork.AddGlobalEventListener(this);
            UIOptionsMenu.CloseOptionsEvent += CheckOptionsUpdate;

            CheckOptionsUpdate();

            // Polls by method name every five seconds after a one-second delay, so session
            // property changes such as MaxPlayers reach the counter; renaming CheckBoltProperties
            // would silently stop this.
            InvokeRepeating("CheckBoltProperties", 1f, 5f);
            // The host sees the "more players" hint until UpdatePlayerCounter finds three or more
            // players.
            if (BoltNetwork.IsServer)
                _morePlayersInfo.SetActive(true);
        }

        private void OnReadyStateChanged(bool value)
        {
            // Styles and labels the toggle and plays a sound on every change, including changes
            // made from code such as in ResetUI.
            Color color = (value) ? _activeToggleColor : _defaultToggleColor;
            string text = (value) ? "READY" : "READY UP";

            readyUpToggle.GetComponent<Image>().color = color;
            _toggleText.text = text;
            Singleton<SoundManager>.Instance.Play(_onToggleSfx);
        }

        private void Awake()
        {
            Instance = this;

            // Runs before Start, when m_players is still empty, so the counter shows "0 / max" if
            // a session already exists.
            UpdatePlayerCounter();
        }
        /// <summary>
        /// Spawns this player's networked lobby entity and lists it, then shows the host controller
        /// on the server and the client controller elsewhere.
        /// </summary>
        public void CreatePlayer()
        {
            NetworkGameManager.Instance.SetGloablListener();
            BoltEntity playerObj = BoltNetwork.Instantiate(BoltPrefabs.UI_LobbyEntity);
            AddPlayer(playerObj.GetComponent<PlayerLobbyEntity>());


            if (BoltNetwork.IsServer)
            {
                clientGameController.SetActive(false);
                lobbyGameController.SetActive(true);
            }       
            else
            {
                lobbyGameController.SetActive(false);
                clientGameController.SetActive(true);
            }
                
        }
        /// <summary>
        /// Null and already-listed players are ignored. Every entry gets the same big ready toggle
        /// and a link back to this room. SetParent with false keeps the entry's local layout
        /// values.
        /// </summary>
        public void AddPlayer(PlayerLobbyEntity player)
        {
            if (player == null)
            {
                return;
            }
            if (m_players.Contains(player))
            {
                return;
            }

            m_players.Add(player);

            player.bigReadyToggle = readyUpToggle;
            player.SetupBigReadyButton();
            player.sessionRoom = this;

            player.transform.SetParent(playerListContentTransform, false);

            UpdatePlayerCounter();
        }

        /// <summary>
        /// Only unlists the player and refreshes the count; the entry object is not destroyed here.
        /// </summary>
        public void RemovePlayer(PlayerLobbyEntity player)
        {
            if (player == null)
            {
                return;
            }
            if (m_players.Contains(player))
            {
                m_players.Remove(player);
            }
            UpdatePlayerCounter();
        }
        private void UpdatePlayerCounter()
        {
            // Without a current Photon session the count text is left as it was.
            PhotonSession photonSession = BoltMatchmaking.CurrentSession as PhotonSession;

            if(photonSession != null)
            {
                // Shows listed players against the session's "MaxPlayers" property, for example "3
                // / 8".
                playerCountText.text = m_players.Count.ToString() + " / " + photonSession.Properties["MaxPlayers"]?.ToString();
            }         
            if (BoltNetwork.IsServer && m_players.Count >= 3)
            {
                _morePlayersInfo.SetActive(false);
            }
        }

        public void ResetUI()
        {
            m_players.Clear();

            foreach (Transform child in playerListContentTransform)
            {
                // Only player entries are destroyed; other children of the list keep their place.
                if (child.GetComponent<PlayerLobbyEntity>() != null)
                    Destroy(child.gameObject);
            }

            foreach (GameObject message in _messages)
            {
                Destroy(message);
            }

            _messages.Clear();
            // Turning the toggle off fires its listener if it was on, so the sound plays.
            readyUpToggle.isOn = false;
         }

        /// <summary>
        /// Host check before starting. With exactly two lobby entities outside test networking it
        /// sends an error chat event and stops. Otherwise it compares ready lobby entities with
        /// m_players: 4 listed and 3 ready shows the "Not all players are Ready." popup for 2.5
        /// seconds, while 4 ready builds the round data.
        /// </summary>
        public void VerifyPlayersReady()
        {
            var lobby = BoltNetwork.Entities.Where(x => x.StateIs<IPlayerLobbyState>());

            int readyCount = 0;

            int playerAmount = m_players.Count;
            bool allReady = false;

            if (lobby.Count() == 2 && !data.testNet)
            {
                var evnt = ChatboxEvent.Create();
                evnt.ChatSender = "[ERROR]";
                evnt.ChatMessage = "Two players required to start the game!";
                evnt.Send();
                return;
            }

            foreach (var player in lobby)
            {
                if (player.GetState<IPlayerLobbyState>().IsReady == true)
                {
                    readyCount++;
                }
            }

            if (readyCount >= playerAmount)
            {
                allReady = true;
            }

            if(allReady == true)
            {
                lobbyGameController.GetComponent<LobbyGameController>().BuildRoundData();
            }
            else
            {
                lobbyGameController.GetComponent<LobbyGameController>().popupUI.ShowPopup("Not all players are Ready.", true, 2.5f);
            }
        }

        /// <summary>
        /// Returns false only for Diamond Grab with no premium stage selected; every other mode, or
        /// Diamond Grab with a premium stage, returns true.
        /// </summary>
        public bool CheckPremiumContent()
        {
            bool premiumChosen = lobbyGameController.GetComponent<LobbyGameController>().PremiumStageSelected();

            if (NetworkGameManager.Instance.currentGameMode.gameMode == GameModeData.GameModeType.DIAMONDGRAB && !premiumChosen)
                return false;
            else
                return true;
        }

        #region Chat Logic
        /// <summary>
        /// Shared by the send button and the Return key. Blank text does nothing, and filtered text
        /// is cleared without being sent. The input is refocused so the player can keep typing.
        /// </summary>
        private void SendChatMessage()
        {
            var message = chatInputField.text;

            if (string.IsNullOrWhiteSpace(message))
                return;

            if(ContainsBadWords(message))
            {
                chatInputField.text = "";
                return;
            }

            var evnt = ChatboxEvent.Create();
            evnt.ChatSender = Singleton<DataManager>.Instance.steamName;
            evnt.ChatMessage = chatInputField.text;
            evnt.Send();

            chatInputField.text = "";
            chatInputField.ActivateInputField();
            chatInputField.Select();
        }

        /// <summary>
        /// Each received message becomes an entry that destroys itself after eight seconds.
        /// Stopping HideChatbox by name ends every running copy, including the one started at the
        /// top, so the background hides five seconds after the latest message.
        /// </summary>
        public override void OnEvent(ChatboxEvent evnt)
        {
            StartCoroutine("HideChatbox");

            messageListTransform.gameObject.SetActive(true);

            GameObject go = Instantiate(messagePrefab);
            go.GetComponent<UILobbyChatEntry>().PopulateMessage(evnt.ChatSender, evnt.ChatMessage);

            go.transform.SetParent(messageListTransform, false);

            Destroy(go, 8);

            _messages.Add(go);

            StopCoroutine("HideChatbox");
            StartCoroutine("HideChatbox");
        }

        /// <summary>
        /// Turns the chat background on, then off after five seconds unless OnEvent restarts it.
        /// </summary>
        private IEnumerator HideChatbox()
        {
            chatBoxImage.enabled = true;
            yield return new WaitForSeconds(5);
            chatBoxImage.enabled = false;
        }
        #endregion

        IEnumerator ProgressBarForceClose()
        {
            yield return new WaitForSeconds(7);
            progressBarDisplay.gameObject.SetActive(false);
        }

        /// <summary>
        /// Shows or hides the chat box to match the in-game chat option; it runs at Start and
        /// whenever the options menu closes.
        /// </summary>
        private void CheckOptionsUpdate()
        {
            if (!NetworkOptionsManager.Instance.inGameChat)
            {
                chatBoxImage.gameObject.SetActive(false);
                return;
            }

            chatBoxImage.gameObject.SetActive(true);
        }

        private void Update()
        {
            #region Keypad Events Chat

            if (Input.GetKeyUp(KeyCode.Return))
            {
                SendChatMessage();
            }

            #endregion
        }

        public void DisplayProfilePopup()
        {
            profilePopup.SetActive(true);

            Singleton<SoundManager>.Instance.Play(_popupSound);
        }

        /// <summary>
        /// A case-insensitive check for each listed term as a whole word (or phrase), so innocent
        /// words that merely contain a listed term pass.
        /// </summary>
        bool ContainsBadWords(string message)
        {
          
            foreach (string wordToFilter in censoredWords)
            {
                // Lookarounds are used instead of \b, so terms that start or end with a non-word
                // character still match as whole words. Regex.Escape makes each term literal. For
                // example, "tard" does not match "standard", because a word character comes before
                // it.
                if (Regex.IsMatch(message, @"(?<!\w)" + Regex.Escape(wordToFilter) + @"(?!\w)", RegexOptions.IgnoreCase))
                {
                    return true;
                }
                   
            }
   
            return false;
        }

        /// <summary>
        /// Unsubscribes from the static options event so it cannot call a destroyed room.
        /// </summary>
        private void OnDestroy()
        {
            UIOptionsMenu.CloseOptionsEvent -= CheckOptionsUpdate;
        }

        /// <summary>
        /// Target of the InvokeRepeating poll in Start.
        /// </summary>
        private void CheckBoltProperties()
        {
            UpdatePlayerCounter();
        }
    }
}
