/*
 * Runs the in-match HUD, chat and scoreboard from a single component that stays alive across scene
 * loads. It subscribes to scene loads and to the local round-start event, clears leftover panels
 * on every load, and destroys itself once the main menu scene loads. Update polls the keyboard
 * each frame: Escape toggles the options menu once it is allowed, Tab shows a freshly built
 * scoreboard while held, and Enter alternates between opening the chat and sending a message. The
 * chat opens in ShowChatWindow, which freezes the local input and frees the mouse.
 * OnSendChatMessage filters the text, broadcasts a network event, and restores input and mouse; it
 * then starts a fade timer that Update counts down to hide the chat. Public coroutines show timed
 * join and leave notices, screen transitions and curtain animations.
 */
using System.Collections;
using UnityEngine;
using JustActNatural.Networking;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using TMPro;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Photon.Bolt;
using InPlainSight.Entity;

namespace JustActNatural.UI
{
    public class UIGameManager : MonoBehaviour
    {
        /// <summary>
        /// Assigned in Awake, so it holds whichever instance awoke most recently.
        /// </summary>
        public static UIGameManager Instance;

        public TextMeshProUGUI timerUI;
        public GameObject timerDisplay;
        public TextMeshProUGUI finalCountdownUI;
        public GameObject finishDisplay;
        public UINotificationManager notificationManager;
        public GameObject scoreScreen;
        public GameObject winnerScreen;
        public GameObject roundStartCountdownDisplay;
        public GameObject disconnectDisplay;
        public GameObject transitionDisplay;
        public UINextGamePick pickNextGameDisplay;
        public GameObject curtainDisplay;
        public TextMeshProUGUI playerConnectDisplay;
        public GameObject waitingForPlayersPopup;
        public Animator myCountdownAni;
        public GameObject inGameOptionsMenu;
        [SerializeField] private GameObject _scoreboardUI;
        [SerializeField] private GameObject _scoreboardEntry;

        public GameObject chatDisplay;
        public Image chatboxBackground;

        /// <summary>
        /// Set in ShowCurtains and cleared only when the HideCurtains coroutine finishes, 1.5 s
        /// after the open animation is triggered.
        /// </summary>
        public bool curtainsAreShowing;
        /// <summary>
        /// When true, Transition neither turns transitionDisplay on nor off; it only fires its
        /// animation trigger and sound.
        /// </summary>
        public bool IsFinalRound = false;

        [Header("Private Variables")]
        private List<PlayerEntityController> _orderedScores = new List<PlayerEntityController>();
        /// <summary>
        /// Seconds left before the chat panel hides. Update counts it down only while isFading is
        /// set and the chat input is closed. It resets to 5 when it runs out, and sends and
        /// BumpChat set it to 8.5 or 8.
        /// </summary>
        private float fadeTime = 5f;
        /// <summary>
        /// Gates the Escape toggle. Set by EnableOptionsMenuOpening and by round start, and cleared
        /// by TurnOffOptions.
        /// </summary>
        private bool _canOpenOptions;
        private bool isFading = false;
        /// <summary>
        /// True while the chat input is open. It decides whether Enter opens the chat or sends the
        /// typed text.
        /// </summary>
        private bool isChatDisplayActive;
        public TMP_InputField ChatInputField;
        
        /// <summary>
        /// Looked up on the local controlled entity each time the chat opens and may be null, so
        /// every unfreeze checks it first.
        /// </summary>
        InputManager inputManager;
        
        /// <summary>
        /// Matched by ContainsBadWords case-insensitively and as whole words only, so the casing
        /// used in this list has no effect.
        /// </summary>
        string[] censoredWords = new string[] 
        {
            "wildcard",
            "nigger", "fag", "fagg", "faggot", "n1gger", "retard", "tranny",
            "heshe", "shemale", "niqqa", "niqqer", "Gook", "Gypsy", "nigga", "retard", "gay", 
            "attack helicopter", "spic", "spics", "nig", "nignog", "nig-nog", "wigger", "zipperhead", 
            "f4g", "f4ggot", "f4gg0t", "fagg0t", "tard", "rape", "raped", "kys", "rapes",
            "Brennick is a bad game developer"
        };
        
        void Awake()
        {
            Instance = this;
            // Keeps this object through scene loads, which is why the scene-loaded handler below
            // is needed to clear stale panels and to remove the object at the main menu.
            DontDestroyOnLoad(this);

            SceneManager.sceneLoaded += OnSceneLoaded;
        }

        void OnEnable()
        {
            // Removed again in OnDestroy, not in OnDisable.
            NetworkGameManager.LocalRoundStartEvent += OnLocalRoundStart;
        }

        public void EnableOptionsMenuOpening()
        {
            _canOpenOptions = true;
        }

        /// <summary>
        /// On round start, shows the timer, allows Escape to open options, and hides the scoreboard
        /// and waiting popup if either is still up.
        /// </summary>
        void OnLocalRoundStart()
        {
            timerDisplay.SetActive(true);
            _canOpenOptions = true;
            if(_scoreboardUI.activeInHierarchy)
            {
                _scoreboardUI.SetActive(false);
            }
            if(waitingForPlayersPopup.activeInHierarchy)
            {
                waitingForPlayersPopup.SetActive(false);
            }
        }

        /// <summary>
        /// Maps fixed lowercase keys to panels, and an unmatched key does nothing. For example,
        /// RoundEndClear calls ("score screen", false) to hide scoreScreen.
        /// </summary>
        public void SetDisplay(string _displayName, bool _setActive)
        {
            switch (_displayName)
            {
                case "score screen":
                    scoreScreen.SetActive(_setActive);
                    break;
                case "waiting for players":
                    waitingForPlayersPopup.SetActive(_setActive);
                    break;
                case "disconnect display":
                    disconnectDisplay.SetActive(_setActive);
                    break;
                case "321 display":
                    roundStartCountdownDisplay.SetActive(_setActive);
                    break;
            }
        }

        public void SetFinishDisplay(string _text)
        {
            finishDisplay.GetComponent<TextMeshProUGUI>().text = _text;
        }

        /// <summary>
        /// Must be run with StartCoroutine. All notices share one text object, so a newer notice
        /// replaces the text, and an older coroutine's hide can end it early.
        /// </summary>
        public IEnumerator PlayerConnected(string _newPlayerName)
        {
            playerConnectDisplay.text = _newPlayerName + " has joined the game!";
            playerConnectDisplay.gameObject.SetActive(true);
            yield return new WaitForSeconds(3f);
            playerConnectDisplay.gameObject.SetActive(false);
        }

        public IEnumerator PlayerDisconnected(string _newPlayerName)
        {
            // The rich-text colour tag is left open, so TextMeshPro paints the whole line red.
            playerConnectDisplay.text = "<color=red>" + _newPlayerName + " has left the game";
            playerConnectDisplay.gameObject.SetActive(true);

            yield return new WaitForSeconds(2f);

            playerConnectDisplay.gameObject.SetActive(false);
        }

        void Update()
        {
            // Escape frees the mouse only when the menu becomes visible; closing it here leaves
            // the mouse state unchanged.
            if (Input.GetKeyDown(KeyCode.Escape) && _canOpenOptions)
            {
                inGameOptionsMenu.SetActive(!inGameOptionsMenu.activeInHierarchy);

                if (inGameOptionsMenu.activeInHierarchy)
                {
                    UIMouseManager.SetMouseState(UIMouseManager.MOUSESTATE.Available);
                }
            }

            if (Input.GetKeyDown(KeyCode.Tab))
            {
                // The scoreboard is rebuilt on each press and hidden on release. Only the server
                // also frees the mouse.
                DisplayScoreboard(true);
                if (BoltNetwork.IsServer)
                {
                    UIMouseManager.SetMouseState(UIMouseManager.MOUSESTATE.Available);
                }
            }
            
            if (Input.GetKeyUp(KeyCode.Tab)) DisplayScoreboard(false);
            
            // If ShowChatWindow returns early because chat is disabled, isChatDisplayActive stays
            // false, so each later Enter tries to open the chat again.
            if ((Input.GetKeyDown(KeyCode.KeypadEnter) ||
                Input.GetKeyDown(KeyCode.Return)) && !isChatDisplayActive)
            {
                ShowChatWindow();
            }
            else if ((Input.GetKeyDown(KeyCode.KeypadEnter) ||
                     Input.GetKeyDown(KeyCode.Return)) && isChatDisplayActive)
            {
                // The flag is cleared after the call because OnSendChatMessage returns at once
                // unless the chat is still marked active.
                OnSendChatMessage();
                isChatDisplayActive = false;
            }
            
            // The countdown pauses while the input is open. Example: after a send sets 8.5, the
            // panel hides about 8.5 s later, and the timer then resets to 5.
            if (isFading)
            {
                if (isChatDisplayActive) return;

                fadeTime -= Time.deltaTime;

                if (fadeTime < 0)
                {
                    chatDisplay.SetActive(false);
                    isFading = false;
                    fadeTime = 5f;
                }
            }
        }

        void ShowChatWindow()
        {
            if (!NetworkOptionsManager.Instance.inGameChat) return;

            // Requires a local entity controller with a controlled transform; no null check is
            // made on either.
            inputManager = ConnectionManager.Instance.localEntityController.controlledEntityTransform.GetComponentInChildren<InputManager>();
            isChatDisplayActive = true;
            chatDisplay.SetActive(true);
            chatboxBackground.enabled = true;
            
            if (inputManager != null)
            {
                // Every exit path of OnSendChatMessage sets this back to false when the manager
                // exists.
                inputManager.inputIsFrozen = true;
            }

            UIMouseManager.SetMouseState(UIMouseManager.MOUSESTATE.Available);
           
            // Gives the input field keyboard focus so typing goes straight into it.
            ChatInputField.ActivateInputField();
            ChatInputField.Select();
        }

        public void OnSendChatMessage()
        {
            // A call while the chat is closed does nothing.
            if (!isChatDisplayActive) return;
            
            string message = ChatInputField.text;
            // The background is hidden on every outcome, including empty and filtered messages.
            chatboxBackground.enabled = false;
            
            // Return if nothing in Inputfield
            if (string.IsNullOrWhiteSpace(message))
            {
                // Whitespace-only text is neither sent nor cleared. The chat fades after 8.5 s,
                // and input and mouse lock are restored.
                isFading = true;
                fadeTime = 8.5f;
                
                if (inputManager != null) inputManager.inputIsFrozen = false;
                UIMouseManager.SetMouseState(UIMouseManager.MOUSESTATE.Locked);
                
                return;
            }
            
            if (ContainsBadWords(message))
            {
                // A filtered message is discarded without sending, and the sender gets no notice.
                ChatInputField.text = "";
                
                isFading = true;
                fadeTime = 8.5f;
                
                if (inputManager != null) inputManager.inputIsFrozen = false;
                UIMouseManager.SetMouseState(UIMouseManager.MOUSESTATE.Locked);

                return;
            }

            // Create chat message and send
            string playerName = "";
            PlayerEntityController localPlayer = ConnectionManager.Instance.localEntityController;
            
            // Seeker takes precedence over the dead or alive state. A dead non-seeker named "Sam"
            // sends as "Sam (Dead) ", with a trailing space.
            if (localPlayer.state.PlayerIsSeeker) playerName = "Seeker";
            else playerName = localPlayer.state.PlayerIsDead ? "Dead" : "Alive";

            // The event goes to every player. It is sent unreliable, so a message can be lost.
            ChatboxEvent _msg = ChatboxEvent.Create(GlobalTargets.Everyone, ReliabilityModes.Unreliable);
            _msg.ChatSender = DataManager.Instance.steamName + " (" + playerName + ") ";
            _msg.ChatMessage = message;
            _msg.Send();

            // Reset menu
            ChatInputField.text = "";
            
            isFading = true;
            fadeTime = 8.5f;

            if (inputManager != null) inputManager.inputIsFrozen = false;
            UIMouseManager.SetMouseState(UIMouseManager.MOUSESTATE.Locked);
        }
        
        // Shows the chat so the latest chat messages can be seen
        public void BumpChat()
        {
            if (!NetworkOptionsManager.Instance.inGameChat) return;
            // Only shows the panel without opening the input, so Update's countdown hides it again
            // about 8 s later.
            chatDisplay.SetActive(true);

            isFading = true;
            fadeTime = 8f;
        }
        
        // For loop to check banned words against Input, as whole words
        bool ContainsBadWords(string message)
        {
            foreach(string word in censoredWords)
            {
                // Each term is escaped so characters like '-' match literally. The lookarounds
                // require no letter, digit or underscore directly before or after it, so a term
                // embedded in a longer word does not match. The first match found returns true.
                if(Regex.IsMatch(message, @"(?<!\w)" + Regex.Escape(word) + @"(?!\w)", RegexOptions.IgnoreCase)) return true;
            }
            
            return false;
        }
        
        void OnSceneLoaded(Scene scene, LoadSceneMode mode)
        {
            // Runs on every scene load, including the main menu load that then destroys this
            // object.
            RoundEndClear();
            
            if (scene.name == "U_MainMenu")
            {
                // Destroy takes effect at the end of the frame, and OnDestroy then unhooks both
                // event subscriptions.
                Destroy(this.gameObject);
            }
        }

        // Handles the transition display effect
        public IEnumerator Transition()
        {
            // On the final round the display is not turned on here, so the later trigger animates
            // it only if something else already made it active.
            if (!IsFinalRound)
            {
                SoundManager.Instance.Play("WHOOSH_Short_02_mono");
                transitionDisplay.SetActive(true);
            }

            yield return new WaitForSeconds(.5f);
            
            transitionDisplay.GetComponent<Animator>().SetTrigger("TransitionIn");
            SoundManager.Instance.Play("WHOOSH_Short_02_mono");
            
            // The whole sequence lasts 2.5 s: the trigger fires at 0.5 s, and the display hides 2
            // s later.
            yield return new WaitForSeconds(2f);
            
            if (!IsFinalRound)
            {
                transitionDisplay.SetActive(false);
            }
        }

        // Shows the curtains to block the player's view
        public void ShowCurtains()
        {
            curtainDisplay.SetActive(true);
            curtainsAreShowing = true;
        }

        // Opens the curtains, then hides them
        public IEnumerator HideCurtains()
        {
            // The 1.5 s wait gives the open animation time to play before the object is disabled.
            curtainDisplay.GetComponent<Animator>().SetTrigger("Open");
            
            yield return new WaitForSeconds(1.5f);
            
            curtainDisplay.SetActive(false);
            curtainsAreShowing = false;
        }

        // Called on scene load, used to clear any UI elements that have been left active
        void RoundEndClear()
        {
            timerDisplay.SetActive(false);
            SetDisplay("score screen", false);
        }
        
        // Closes the options menu and stops it from being opened
        void TurnOffOptions()
        {
            // Escape stays blocked until EnableOptionsMenuOpening or the next round start
            // re-allows it.
            inGameOptionsMenu.SetActive(false);
            _canOpenOptions = false;
        }

        void DisplayScoreboard(bool _enable)
        {
            _scoreboardUI.SetActive(_enable);

            if (!_enable) return;

            // Display populated scoreboard
            _scoreboardUI.SetActive(true);
            
            foreach (Transform _child in _scoreboardUI.transform)
            {
                // Destroy is deferred to the end of the frame, so old and new entries sit under
                // the parent together until then.
                Destroy(_child.gameObject);
            }

            // Ascending sort then Reverse gives highest first: scores 3, 7, 5 become 3, 5, 7, then
            // 7, 5, 3. OrderBy is stable, so tied players end up in reverse dictionary order.
            _orderedScores = ConnectionManager.Instance.players.Values.OrderBy(x => x.state.PlayerScore).ToList();
            _orderedScores.Reverse();

            foreach (PlayerEntityController _player in _orderedScores)
            {
                GameObject _entry = Instantiate(_scoreboardEntry);
                _entry.transform.SetParent(_scoreboardUI.transform, false);

                _entry.GetComponent<UIScoreboardEntry>().PopulateEntry(_player);
            }
        }

        public void ShowGameModeSelectDisplay(bool _isSelectingPlayer)
        {
            // Both sub-panels are hidden first so that exactly one of them ends up visible.
            pickNextGameDisplay.selectDisplay.SetActive(false);
            pickNextGameDisplay.waitingDisplay.SetActive(false);

            if (_isSelectingPlayer) // Seeker or Chosen player, remove cursor lock
            {
                UIMouseManager.SetMouseState(UIMouseManager.MOUSESTATE.Available);
                pickNextGameDisplay.gameObject.SetActive(true);
                pickNextGameDisplay.StartTimer();
                pickNextGameDisplay.selectDisplay.SetActive(true);
            }
            else // Waiting for the selection, server runs the timer
            {
                // Only the waiting branch starts the server timer; a selecting player starts
                // StartTimer instead.
                if(BoltNetwork.IsServer)
                {
                    pickNextGameDisplay.StartServerTimer();
                }

                pickNextGameDisplay.gameObject.SetActive(true);
                pickNextGameDisplay.waitingDisplay.SetActive(true);
            }
        }

        void OnDestroy()
        {
            SceneManager.sceneLoaded -= OnSceneLoaded;
            NetworkGameManager.LocalRoundStartEvent -= OnLocalRoundStart;
        }
    }
}
