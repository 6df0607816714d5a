/*
 * Shows the lobby's browsable session list and the controls around it: region and filter menus,
 * name search, random join and join by room code. Photon Bolt calls SessionListUpdated, which
 * clears the list through RebuildUI, then builds one entry per session that passes the build,
 * privacy and game-mode checks, and applies the search text. Clicking a session that has not
 * started raises OnClickJoinSession. Clicking one that has started stores it in _selectedSession
 * and opens a prompt; ConfirmJoinGame then retries through TryJoinAgainDelay while the session
 * reports it is not a good time to join.
 */
using UnityEngine;
using UnityEngine.UI;
using Photon.Bolt;
using UdpKit;
using TMPro;
using System;
using System.Collections.Generic;
using System.Linq;
using Photon.Bolt.Matchmaking;
using System.Collections;
using UdpKit.Platform.Photon;
using JustActNatural.UI;

namespace JustActNatural.Networking.Lobby
{
    public class UILobbySessionList : GlobalEventListener
    {
        public RectTransform serverListRect;
        public GameObject noServersFound;
        public GameObject joinGameBeta;
        public GameObject pleaseWaitToJoinDisplay;
        public GameObject serverEntryPrefab;
        public NetworkLobbyManager networkLobbyManager;
        public UILobbyManager uiLobbyManager;

        [SerializeField] private GameObject _headerReturn;
        [SerializeField] private TextMeshProUGUI _gameVersionText;
        [SerializeField] private TextMeshProUGUI _totalSessionsText;
        [SerializeField] private TMP_InputField _searchSession;
        [SerializeField] private Color _defaultColor;
        [SerializeField] private Color _activeColor;
        [SerializeField] private TextMeshProUGUI _regionText;
        [SerializeField] private TextMeshProUGUI _pingText;
        [SerializeField] private Button _regionButton;
        [SerializeField] private Button _filterButton;
        [SerializeField] private Button _randomButton;
        [SerializeField] private Button _randomSessionConfirm;

        [SerializeField] private TMP_InputField _roomCode;
        [SerializeField] private Button _roomJoinButtonn;

        [SerializeField] private GameObject _regionMenu;
        [SerializeField] private Button _regionSaveButton;
        [SerializeField] private GameObject _filterMenu;
        [SerializeField] private Button _filterSaveButton;

        [SerializeField] private GameObject _raycastBlock;
        [SerializeField] private GameObject _joiningRandomSession;
        [SerializeField] private GameObject _joinRandomSessionConfirm;

        /// <summary>
        /// Raised with the session to join, either straight from an entry click or from
        /// ConfirmJoinGame once waiting is over.
        /// </summary>
        public event Action<UdpSession> OnClickJoinSession;
        /// <summary>
        /// Set only when a started session's entry is clicked; ConfirmJoinGame reads its
        /// properties, so it must be set before that method runs.
        /// </summary>
        private UdpSession _selectedSession;

        /// <summary>
        /// Game modes a session may have and still be listed; Start fills it with every mode, so by
        /// default no session is dropped for its mode.
        /// </summary>
        public List<string> FilterList = new List<string>();
        /// <summary>
        /// Session types to list; a private session is shown only while "Private" is present, and
        /// Start adds both types.
        /// </summary>
        public List<string> TypeList = new List<string>();

        // Lobby Logic:
        private string goodTimeToJoin;

        private void Start()
        {
            // Runs first so the region label is set and any leftover entries are cleared before
            // listeners are wired.
            RebuildUI();

            _regionButton.onClick.AddListener(() => OnToggleRegionMenu());
            _filterButton.onClick.AddListener(() => OnToggleFilterMenu());
            _regionSaveButton.onClick.AddListener(() => OnToggleRegionMenu());
            _filterSaveButton.onClick.AddListener(() => OnToggleFilterMenu());
            _randomButton.onClick.AddListener(() => OnJoinRandomSession());
            _randomSessionConfirm.onClick.AddListener(() => OnJoinRandomSessionConfirm());
            _searchSession.onValueChanged.AddListener(value => FilterListWithName(value));

            _roomCode.onValueChanged.AddListener(value => OnRoomCodeSet(value));
            _roomJoinButtonn.onClick.AddListener(JoinSessionViaCode);

            FilterList.Add("Death Race");
            FilterList.Add("Diamond Grab");
            FilterList.Add("Assassins");
            FilterList.Add("Party Mode");
            FilterList.Add("Kill The King");
            FilterList.Add("Clout Chasers");
            FilterList.Add("Scavengers");
            FilterList.Add("Head Hunters");
            FilterList.Add("Goose on the Loose");
            FilterList.Add("Vampire");

            TypeList.Add("Public");
            TypeList.Add("Private");

            _gameVersionText.text = Singleton<DataManager>.Instance.data.currentBuildIndex;
        }

        private void OnEnable()
        {
            // Keeps the base listener registration, then hides the random-join overlay and raycast
            // blocker so a returning player can use the list again.
            base.OnEnable();
            _joiningRandomSession.SetActive(false);
            _raycastBlock.SetActive(false);
        }

        /// <summary>
        /// Opens or closes the region menu and always closes the filter menu, so at most one of the
        /// two is open; the header return button is hidden while the region menu is open.
        /// </summary>
        private void OnToggleRegionMenu()
        {
            _regionMenu.SetActive(!_regionMenu.activeSelf);

            if(_regionMenu.activeSelf)
            {
                _regionButton.GetComponent<Image>().color = _activeColor;
                uiLobbyManager.IsChangingRegion = true;

                _headerReturn.SetActive(false);
            }
            else
            {
                _headerReturn.SetActive(true);
                _regionButton.GetComponent<Image>().color = _defaultColor;
                uiLobbyManager.IsChangingRegion = false;
            }

            _filterMenu.SetActive(false);
            _filterButton.GetComponent<Image>().color = _defaultColor;
        }

        /// <summary>
        /// Mirrors OnToggleRegionMenu for the filter menu, always closing the region menu.
        /// </summary>
        private void OnToggleFilterMenu()
        {
            _filterMenu.SetActive(!_filterMenu.activeSelf);

            if(_filterMenu.activeSelf)
            {
                _headerReturn.SetActive(false);
                _filterButton.GetComponent<Image>().color = _activeColor;
            }
            else
            {
                _headerReturn.SetActive(true);
                _filterButton.GetComponent<Image>().color = _defaultColor;
            }

            _regionMenu.SetActive(false);
            _regionButton.GetComponent<Image>().color = _defaultColor;
        }

        /// <summary>
        /// Only opens the confirmation; the join itself waits for OnJoinRandomSessionConfirm.
        /// </summary>
        private void OnJoinRandomSession()
        {
            _joinRandomSessionConfirm.SetActive(true);

            _filterMenu.SetActive(false);
            _filterButton.GetComponent<Image>().color = _defaultColor;
            _regionMenu.SetActive(false);
            _regionButton.GetComponent<Image>().color = _defaultColor;
        }

        private void OnJoinRandomSessionConfirm()
        {
            // The raycast blocker stops further clicks while the random join is in progress;
            // OnEnable clears it again.
            _joiningRandomSession.SetActive(true);
            _raycastBlock.SetActive(true);
            uiLobbyManager.DisplayLobby();
            networkLobbyManager.JoinRandomSession();
        }

        private void OnRoomCodeSet(string value)
        {
            // Counts the field's own text rather than the passed value; "AB12" hides the join
            // button and "AB123" shows it.
            if(_roomCode.text.Count() >= 5)
            {
                _roomJoinButtonn.gameObject.SetActive(true);
            }
            else
            {
                _roomJoinButtonn.gameObject.SetActive(false);
            }
                
        }
        private void JoinSessionViaCode()
        {
            uiLobbyManager.DisplayLobby();
            networkLobbyManager.JoinPrivateSession(_roomCode.text);
        }

        public void RebuildUI()
        {
            // Unknown region codes are labelled "ERROR"; note that "kr" is the only label not in
            // capitals.
            string region = uiLobbyManager.regionCode;

            _regionText.text = region switch
            {
                "asia" => "ASIA",
                "au" => "AUSTRALIA",
                "cae" => "CANADA",
                "cn" => "CHINA",
                "eu" => "EUROPE",
                "in" => "INDIA",
                "jp" => "JAPAN",
                "sa" => "SOUTH AMERICA",
                "kr" => "South Korea",
                "us" => "USA",
                "usw" => "USA WEST",
                "ru" => "RUSSIA",
                _ => "ERROR",
            };

            // Starts in the "no servers" state; SessionListUpdated turns it off once it has added
            // a row.
            noServersFound.SetActive(true);

            foreach (Transform child in serverListRect)
            {
                Destroy(child.gameObject);
            }
        }

        /// <summary>
        /// Case-insensitive prefix search over entry names: with "de", an entry "Death Race Lobby"
        /// stays visible and "My Room" is hidden. Visibility is decided by name, so entries sharing
        /// a name are shown or hidden together.
        /// </summary>
        private void FilterListWithName(string value)
        {
            List<string> SessionNamList = new List<string>();

            foreach (Transform child in serverListRect)
            {
                SessionNamList.Add(child.GetComponent<UILobbySessionEntry>().GetSessionName);
            }

            SessionNamList = SessionNamList.Where(x => x.StartsWith(value, StringComparison.OrdinalIgnoreCase)).ToList();

            for (int i = 0; i < serverListRect.childCount; i++)
            {
                if(!SessionNamList.Contains(serverListRect.GetChild(i).GetComponent<UILobbySessionEntry>().GetSessionName))
                {
                    serverListRect.GetChild(i).SetActive(false);
                }
                else
                {
                    serverListRect.GetChild(i).SetActive(true);
                }
            }

            // An empty search shows every entry again.
            if (value == "")
            {
                foreach (Transform child in serverListRect)
                {
                    child.SetActive(true);
                }
            }
        }

        /// <summary>
        /// Rebuilds the whole list on every update instead of patching it, so entry order and
        /// filter results always match the latest session map.
        /// </summary>
        public override void SessionListUpdated(Map<Guid, UdpSession> sessionList)
        {
            RebuildUI();

            // Shows the raw session count, including sessions later dropped for build or filters;
            // 5 sessions with 2 on another build show "5" but only 3 rows.
            _totalSessionsText.text = sessionList.Count.ToString();

            if (sessionList.Count == 0)
            {
                noServersFound.SetActive(true);
                return;
            }
            
            int rows = 0;
            foreach (KeyValuePair<Guid, UdpSession> session in sessionList)
            {
                PhotonSession photonSession = session.Value as PhotonSession;
                // Sessions from other builds are never listed.
                if(photonSession.Properties["GameBuild"].ToString() == Singleton<DataManager>.Instance.data.currentBuildIndex)
                {
                    string priv = photonSession.Properties["Private"].ToString();
                    string GameMode = photonSession.Properties["GameMode"].ToString();
                    // Captured now, so a click uses the started flag from the last update, not the
                    // session's live value.
                    string hasStarted = photonSession.Properties["Started"].ToString();
                    string premiumContent = photonSession.Properties["isPremium"].ToString();
                   
                    // Public sessions always pass; a session whose "Private" value is "1" passes
                    // only when TypeList holds "Private".
                    if(priv != "1" || TypeList.Contains("Private"))
                    {
                        if (FilterList.Contains(GameMode))
                        {
                            GameObject go = Instantiate(serverEntryPrefab, serverListRect, false);
                            rows++;
                            go.GetComponent<UILobbySessionEntry>().Populate(photonSession, () =>
                            {
                                // A started session is not joined directly; the joinGameBeta
                                // prompt is shown and ConfirmJoinGame joins later.
                                if (hasStarted == "1")
                                {
                                    joinGameBeta.SetActive(true);
                                    _selectedSession = photonSession;
                                }
                                else
                                {
                                    if (OnClickJoinSession != null)
                                    { 
                                        OnClickJoinSession?.Invoke(photonSession); 
                                    }
                                }
                               
                            });
                        }
                    }
                }           
            }
            // Re-applies the current search so a refresh does not undo what the player typed.
            FilterListWithName(_searchSession.text);
            // Counts only this update's rows: rows destroyed in RebuildUI are still children
            // until the end of the frame.
            if (rows == 0)
            {
                noServersFound.SetActive(true);
                return;
            }
            noServersFound.SetActive(false);
        }

        /// <summary>
        /// Called from the started-session prompt. The first call reads "GoodTimeToJoin": "0" shows
        /// the wait display and starts the 14-second retry; any other value joins at once and
        /// resets the state to null. The retry sets "2", so the second call joins without
        /// re-reading.
        /// </summary>
        public void ConfirmJoinGame()
        {
            if(goodTimeToJoin != "2")
            {
                goodTimeToJoin = ((PhotonSession)_selectedSession).Properties["GoodTimeToJoin"].ToString();
            }

            if(goodTimeToJoin == "0")
            {
                pleaseWaitToJoinDisplay.SetActive(true);
                // Started by name so CancelConnectionAttempt can stop it by name; StopCoroutine
                // with a string only stops coroutines started that way.
                StartCoroutine("TryJoinAgainDelay");
            }
            else
            {   
                goodTimeToJoin = null;
                if (OnClickJoinSession != null)
                {
                    OnClickJoinSession?.Invoke(_selectedSession);
                }
                pleaseWaitToJoinDisplay.SetActive(false);
            }
        }

        public void CancelConnectionAttempt()
        {
            pleaseWaitToJoinDisplay.SetActive(false);
            StopCoroutine("TryJoinAgainDelay");
        }

        /// <summary>
        /// After 14 seconds the join goes ahead whatever the session now reports.
        /// </summary>
        IEnumerator TryJoinAgainDelay()
        {
            yield return new WaitForSeconds(14);
            pleaseWaitToJoinDisplay.SetActive(false);
            goodTimeToJoin = "2";
            ConfirmJoinGame();
        }
    }
}
