/*
 * Drives the title-screen and lobby menus for a Photon Bolt game. Start wires each button to a
 * handler, and DisplayPanel shows one panel at a time while it sets the camera view, blur, music,
 * title text and back bar to suit that panel. The host, join and quick-match handlers set flags on
 * the lobby manager, show a connecting popup and start Bolt as server or client. Public methods
 * such as SessionCreatedUIHandler, ClientConnectedUIHandler, ShowSessionBrowser and ResetUI move
 * the UI on once a session exists or a connection ends. _currentPanel and _previousPanel hold the
 * navigation state that the back button reads, and _returningFromMatch decides whether reaching
 * the lobby creates a player.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using UdpKit;
using Photon.Bolt;
using Photon.Bolt.Matchmaking;
using TMPro;
using Steamworks;
using DG.Tweening;

using JustActNatural.UI;
using JustActNatural.Core;

namespace JustActNatural.Networking.Lobby
{
    public class UILobbyManager : MonoBehaviour
    {
        [SerializeField]
        private UINewsManager _newsManager;

        public List<UIPanel> panels = new List<UIPanel>();


        public NetworkLobbyManager lobbyManager;
        public UILobbyPopup popupUI;
        public UILobbySessionList serverList;
        public UILobbySessionRoom serverRoom;

        public TitleScreenCameraManager cameraManager;

        public GameObject connectionHelperPopup;

        public GameObject navBarButtons;
        public GameObject navBarReturns;

        public TextMeshProUGUI titleText;
        public Button navButtonReturn;
        public Button nextUpdateButton;

        public UIGameModesSelect gameModesSelectDisplay;
        public Button helpButton;

        [Space(10)]
        public Button navButtonPlay;
        public Button navButtonWorkshop;

        public GameObject settingsPanel;

        public Button premiumOutButton;
        public GameObject premiumInfoDisplay;

        [Space(10)]
        public Button p_mainPlayButton;

        public Button p_playHostButton;
        public Button p_playHostPublicButton;
        public Button p_playHostPrivateButton;
        public Button p_playFindButton;
        public Button p_quickMatchButton;
        public Button p_playFindPrivateButton;

        public TMP_InputField p_playPrivateCodeField;

        public AudioClip titleScreenMusic;
        public AudioClip lobbyMusic;
        UIPanel _currentPanel;
        UIPanel _previousPanel;
        /// <summary>
        /// Starts true, so the first SessionCreatedUIHandler call after this scene loads clears the
        /// flag instead of creating a player; every host, join and quick-match handler sets it
        /// false before Bolt starts.
        /// </summary>
        bool _returningFromMatch = true;

        public string regionCode;

        public bool quickMatchLobbyCreation = false;

        [SerializeField]
        private PanelSlideInOut _premiumPopout;

        public bool IsChangingRegion;
        public GameObject gooo;

        /// <summary>
        /// Destroys any in-game UI manager still alive, both the singleton instance and a clone
        /// found by its object name, so only the lobby UI drives the screen; the news display is
        /// hidden as well.
        /// </summary>
        private void OnEnable()
        {
            _newsManager.gameObject.SetActive(false);
            if(UIGameManager.Instance != null)
            {
                Destroy(UIGameManager.Instance.gameObject);
            }
            //Destroy gameManagerClone
            GameObject gameManagerClone = GameObject.Find("P_UI_UIGameManager(Clone)");
            if(gameManagerClone != null)
            {
                Destroy(gameManagerClone);
            }
        }


        void Start()
        {
            UIMouseManager.SetMouseState(UIMouseManager.MOUSESTATE.Available);

            p_mainPlayButton.onClick.AddListener(() => DisplayPanel("Panel_Online Menu"));

            navButtonReturn.onClick.AddListener(ReturnToPreviousPanel);
            nextUpdateButton.onClick.AddListener(() => DisplayPanel("Panel_Next Update"));
            helpButton.onClick.AddListener(() => DisplayPanel("Panel_Help"));

            p_playHostButton.onClick.AddListener(() => DisplayPanel("Panel_HostOptions"));
            p_playHostPublicButton.onClick.AddListener(StartServerEventHandler);
            p_playHostPrivateButton.onClick.AddListener(StartPrivateServerEventHandler);
            p_quickMatchButton.onClick.AddListener(QuickMatchEventHandler);
            p_playFindButton.onClick.AddListener(StartClientEventHandler);
            p_playFindPrivateButton.onClick.AddListener(StartClientPrivateEventHandler);

            serverList.OnClickJoinSession += JoinServerEventHandler;

            p_playPrivateCodeField.onValueChanged.AddListener(ValidatePasswordField);

            SoundManager.Instance.PlayMusic(titleScreenMusic);
            // Seeds the current panel so the back button and ResetUI have a panel whose
            // previousPanelCode they can follow before any DisplayPanel call has run.
            _currentPanel = panels.Find(x => x.panelCode == "Panel_Main Menu");

            DoChristmasEvent();
        }

        private void DoChristmasEvent()
        {
            AchievementManager.UnlockAchievement("ACH_ChristmasEvent");
        }

        public void DoStartSqeuence()
        {
            // Premium builds hide the upsell button and stop here; other builds fade in the
            // premium popout and show the premium info.
            if (DataManager.Instance.data.isPremiumBuild)
            {
                premiumOutButton.gameObject.SetActive(false);
                return;
            }
            _premiumPopout.FadeIn();
            premiumInfoDisplay.SetActive(true);
        }

        private void Update()
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                // Escape toggles settings; activeInHierarchy means a panel hidden through a parent
                // counts as closed and is opened.
                settingsPanel.SetActive(!settingsPanel.activeInHierarchy);
            }
        }
        private void ValidatePasswordField(string input)
        {
            // Upper-cases room codes as they are typed, so "ab12" becomes "AB12" before it is
            // copied into lobbyManager.roomCode.
            input = input.ToUpper();
            p_playPrivateCodeField.text = input;
        }

        private void DisplayPanel(string panelName)
        {

            // Three cases: any sub-menu gets the title camera, blur and back bar; the lobby gets
            // lobby music, the lobby camera, no blur and the back bar; the main menu clears the
            // blur and hides the back bar.
            if(panelName != "Panel_Main Menu" && panelName != "Panel_Lobby")
            {
                cameraManager.EnterTitleView();
                StageManager.Instance.EnableBlurEffect();
                navBarReturns.SetActive(true);
            }
            else if(panelName == "Panel_Lobby")
            {
                SoundManager.Instance.PlayMusic(lobbyMusic);
                cameraManager.EnterLobbyView();
                StageManager.Instance.DisableBlurEffect();
                navBarReturns.SetActive(true);
                
            }
            else
            {
                StageManager.Instance.DisableBlurEffect();
                navBarReturns.SetActive(false);
            }

            // Every panel is hidden first so that only the selected one is active afterwards;
            // panelName must match some panelCode, because Find returns null otherwise.
            for (int i = 0; i < panels.Count; i++)
            {
                panels[i].gameObject.SetActive(false);
            }

            UIPanel selectedPanel = panels.Find(x => x.panelCode == panelName);
            selectedPanel.gameObject.SetActive(true);
            SetCurrentPanel(selectedPanel);

            string panelRoot = panelName.Remove(0, 6); //removes the "Panel_" prefix

            // For example "Panel_Public Lobbies" shows the title "Public Lobbies", and the
            // slide-in animation restarts from time 0 on every switch.
            titleText.text = panelRoot;
            titleText.GetComponent<Animator>().Play("PanelTitleSlideIn", -1, 0f);
        }

        public void DisplayLobby()
        {
            DisplayPanel("Panel_Lobby");

        }

        #region MENU CONTROLS AND SERVER RULES
        /// <summary>
        /// Hosts a public session: the game mode is chosen and isPrivateGame is cleared before the
        /// server starts, and the connecting popup stays until a handler such as
        /// SessionCreatedUIHandler hides it.
        /// </summary>
        public void StartServerEventHandler()
        {
            _returningFromMatch = false;
            gameModesSelectDisplay.SelectGameMode();
            lobbyManager.isPrivateGame = false;
            navBarReturns.SetActive(true);
            popupUI.ShowPopup("CREATING SESSION", "Connecting");
            
            BoltLauncher.StartServer();
        }
        /// <summary>
        /// Follows the same steps as the public host, except that isPrivateGame is set to true.
        /// </summary>
        private void StartPrivateServerEventHandler()
        {
            _returningFromMatch = false;
            gameModesSelectDisplay.SelectGameMode();
            lobbyManager.isPrivateGame = true;
            
            navBarReturns.SetActive(true);
            popupUI.ShowPopup("CREATING SESSION", "Connecting");
            BoltLauncher.StartServer();
            QuatazaLogger.Instance.Log("Starting Server", QuatazaLog.Network);
        }

        /// <summary>
        /// Searches public sessions; the connecting popup stays until ShowSessionBrowser hides it
        /// and opens the public lobby list.
        /// </summary>
        private void StartClientEventHandler()
        {
            _returningFromMatch = false;
            lobbyManager.isPrivateSearch = false;
            navBarReturns.SetActive(true);
            popupUI.ShowPopup("CONNECTING...", "Connecting");
            BoltLauncher.StartClient();
            QuatazaLogger.Instance.Log("Starting Client", QuatazaLog.Network);
        }

        /// <summary>
        /// Joins by room code: the code is copied into the lobby manager before the client starts,
        /// and the lobby panel is shown at once behind the connecting popup.
        /// </summary>
        private void StartClientPrivateEventHandler()
        {
            _returningFromMatch = false;
            lobbyManager.roomCode = p_playPrivateCodeField.text;
            lobbyManager.isPrivateSearch = true;
            BoltLauncher.StartClient();
            QuatazaLogger.Instance.Log("Starting Client", QuatazaLog.Network);
            LoadingUI("CONNECTING...", "Connecting");
            DisplayPanel("Panel_Lobby");
        }

        private void JoinServerEventHandler(UdpSession session)
        {
            // Acts only while Bolt is running as a client; a click at any other time is ignored.
            if (BoltNetwork.IsClient)
            {
                LoadingUI("CONNECTING...", "Connecting");
                BoltMatchmaking.JoinSession(session);
                QuatazaLogger.Instance.Log("Joining SEssion:" + session.HostName, QuatazaLog.Network);
                DisplayPanel("Panel_Lobby");
            }
        }

        public void SessionCreatedUIHandler()
        {          
            // Stops here if the lobby panel is already showing and this is not a quick-match
            // lobby, so a session that is re-created while the lobby is visible does not rebuild
            // it.
            if (panels.Find(x => x.panelCode == "Panel_Lobby").gameObject.activeSelf && !quickMatchLobbyCreation) //We coming back from a match
            {
                return;
            }

            DisplayPanel("Panel_Lobby");
            popupUI.HidePopup();

            // The quick-match flag is consumed so that only the first lobby created after a quick
            // match bypasses the check above.
            if (quickMatchLobbyCreation) { quickMatchLobbyCreation = false; }

            // A player is created only when the session came from a host or join handler;
            // otherwise the flag left from loading the scene is cleared.
            if (_returningFromMatch == false)
            {
                serverRoom.CreatePlayer();
            }
            else
            {
                _returningFromMatch = false;
            }
        }
        #endregion

        #region Quick Match
        /// <summary>
        /// Starts a client with isQuickSearch set and isPrivateSearch cleared, then shows the lobby
        /// panel behind the connecting popup; the code field is still copied into roomCode.
        /// </summary>
        private void QuickMatchEventHandler()
        {
            _returningFromMatch = false;
            lobbyManager.roomCode = p_playPrivateCodeField.text;
            lobbyManager.isQuickSearch = true;
            lobbyManager.isPrivateSearch = false;
            BoltLauncher.StartClient();
            QuatazaLogger.Instance.Log("Starting Client", QuatazaLog.Network);
            LoadingUI("CONNECTING...", "Connecting");
            DisplayPanel("Panel_Lobby");
        }
        #endregion

        /// <summary>
        /// Hides the popup and creates the local player in the room.
        /// </summary>
        public void ClientConnectedUIHandler(bool hasStarted)
        {
            popupUI.HidePopup();
            serverRoom.CreatePlayer();
        }
        private void SetCurrentPanel(UIPanel _panel)
        {
            _currentPanel = _panel;
        }
        private void SetPreviousPanel(UIPanel _panel)
        {
            _previousPanel = _panel;
        }
        private void ReturnToPreviousPanel()
        {
            // While Bolt is running, the back button disconnects: shutdown begins and a popup is
            // shown, with no panel change here.
            if (BoltNetwork.IsRunning)
            {
                BoltLauncher.Shutdown();
                LoadingUI("DISCONNECTING...", "Disconnecting");
            }
            else
            {
                // Each panel returns to its own previousPanelCode, except Settings, which returns
                // to _previousPanel instead.
                if (_currentPanel.panelCode != "Panel_Settings")
                {
                    DisplayPanel(_currentPanel.previousPanelCode);
                }
                else
                {
                    DisplayPanel(_previousPanel.panelCode);
                }
            }
        }

        public void LoadingUI(string text, string animTrigger)
        {
            popupUI.ShowPopup(text, animTrigger);
        }

        public void ShowSessionBrowser()
        {
            // Does nothing while a region change is under way, so the browser is not opened in the
            // middle of the switch.
            if (IsChangingRegion) { return; }
            popupUI.HidePopup();
            DisplayPanel("Panel_Public Lobbies");
        }

        /// <summary>
        /// Puts the nav bar back, rebuilds the session list, clears the room UI and popup, steps
        /// back one panel and then resets the connections.
        /// </summary>
        public void ResetUI()
        {
            navBarButtons.SetActive(true);
            serverList.RebuildUI();
            serverRoom.ResetUI();
            popupUI.HidePopup();
            DisplayPanel(_currentPanel.previousPanelCode);
            ConnectionManager.Instance.ResetConnections();
        }

        public void OpenDiscord()
        {
            Application.OpenURL("https://chat.example/invite");
        }
        public void OpenTwitter()
        {
            Application.OpenURL("https://social.example/game");
        }
        public void OpenTikTok()
        {
            Application.OpenURL("https://video.example/@game");
        }
        public void GoToStorePage()
        {
            Application.OpenURL("https://store.example/app/game");
        }

        /// <summary>
        /// Shows the lobby and creates the player directly, without reading _returningFromMatch and
        /// without starting Bolt.
        /// </summary>
        public void ReturnToLobby()
        {
            DisplayPanel("Panel_Lobby");
            popupUI.HidePopup();
            serverRoom.CreatePlayer();
        }
    }
}
