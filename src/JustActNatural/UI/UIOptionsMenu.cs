/*
 * An options panel whose changes apply immediately. Start wires listeners for the sliders,
 * toggles, dropdowns and buttons, and loads the saved quality, vsync, hide-XP and resolution into
 * the controls. OnEnable reloads volumes and fullscreen on every open and raises OpenOptionsEvent.
 * OnDisable raises CloseOptionsEvent unless spectatorController is set. Quality and vsync changes
 * are written into the saved player settings, and CloseMenu persists them before hiding the panel.
 * On the server, a kick list is built from the connected players.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using JustActNatural.Networking;
using UnityEngine.UI;
using TMPro;
using System.Linq;
using JustActNatural.Core;
using JustActNatural.Data;
using Photon.Bolt;

namespace JustActNatural.UI
{
    public class UIOptionsMenu : MonoBehaviour
    {
        public Slider sfxVolSlider;
        public Slider musicVolSlider;
        public Button closeButton;
        public Button controlsMenuCloseButton;
        public Button controlOptionsButton;
        public Toggle fullScreenToggle;
        public Toggle inGameChatToggle;
        public Toggle hideXPToggle;
        public Button quitGameButton;
        public Button quitMatchButton;
        public Button kickplayersButton;
        public Button kickPlayersCloseButton;
        public GameObject controlOptionsDisplay;
        public GameObject mainOptionsDisplay;
        public GameObject kickplayersListHolder;
        public GameObject kickPlayersDisplay;
        /// <summary>
        /// The prefab must carry a UIScoreboardEntry component, which DisplayKickPlayersMenu
        /// fetches on each copy.
        /// </summary>
        [SerializeField] public GameObject kickPlayersEntry;
        public TMP_Dropdown resolutionDropdown;
        public TMP_Dropdown qualityDropdown;
        public TMP_Dropdown vSyncDropDown;
        /// <summary>
        /// When true, disabling this menu skips CloseOptionsEvent.
        /// </summary>
        public bool spectatorController;

        public delegate void OptionsPanelEvent();

        /// <summary>
        /// Static events, so their subscribers are shared by every instance of this menu.
        /// </summary>
        public static event OptionsPanelEvent CloseOptionsEvent;
        public static event OptionsPanelEvent OpenOptionsEvent;

        /// <summary>
        /// After SetAvailableResolutions runs, this holds one entry per width x height, indexed the
        /// same as resolutionDropdown's options.
        /// </summary>
        Resolution[] availableResolutions;

        int _resIndex;

        void Start()
        {
            fullScreenToggle.onValueChanged.AddListener(ToggleFullScreen);

            if (inGameChatToggle != null) inGameChatToggle.onValueChanged.AddListener(ToggleInGameChat);
            if (hideXPToggle != null)
            {
                hideXPToggle.onValueChanged.AddListener(ToggleHideXP);

                // The pref defaults to 0 (off). Because the listener is already attached, setting
                // isOn to a different value calls ToggleHideXP, which updates
                // NetworkOptionsManager and rewrites the pref.
                if (PlayerPrefs.GetInt("HideXPInLobby", 0) == 0)
                {
                    hideXPToggle.isOn = false;
                }
                else
                {
                    hideXPToggle.isOn = true;
                }
            }

            // The coroutine is started by its string name, so the method must stay named
            // CloseMenu.
            closeButton.onClick.AddListener(() => { StartCoroutine("CloseMenu"); });
            controlsMenuCloseButton.onClick.AddListener(OpenMainMenu);
            controlOptionsButton.onClick.AddListener(OpenControlOptions);

            if (kickplayersButton != null)
            {
                // Only the server shows the kick button. kickPlayersCloseButton is also wired only
                // on the server.
                if (BoltNetwork.IsServer)
                {
                    kickplayersButton.gameObject.SetActive(true);
                    kickplayersButton.onClick.AddListener(DisplayKickPlayersMenu);
                    kickPlayersCloseButton.onClick.AddListener(OpenMainMenu);
                }
                else
                {
                    kickplayersButton.gameObject.SetActive(false);
                }
            }

            sfxVolSlider.onValueChanged.AddListener(OnChangeSFXVol);
            musicVolSlider.onValueChanged.AddListener(OnChangeMusicVol);

            //Get Quality Level
            int _qualityInt = DataManager.Instance.GetPlayerSavedData.PlayerSettings.QualityLevel;
            
            // Maps the saved engine level to a dropdown index: 5 to 0, 3 to 1, anything else to 2.
            // ChangeQuality inverts this (0 to 5, 1 to 3, 2 to 1). A saved 4 shows as index 2 and
            // is stored back as 1 only if the listener fires.
            if (_qualityInt == 5) _qualityInt = 0;
            else if (_qualityInt == 3) _qualityInt = 1;
            else _qualityInt = 2;

            qualityDropdown.onValueChanged.AddListener(ChangeQuality);
            // The listener is attached before the value is set, so loading a value that differs
            // from the dropdown's current one applies and saves it. An equal value fires nothing.
            qualityDropdown.value = _qualityInt;
            
            //Get Vsync
            int _vsyncInt = DataManager.Instance.GetPlayerSavedData.PlayerSettings.VSyncLevel;
            vSyncDropDown.onValueChanged.AddListener(ChangeVsync);
            // The dropdown index is used as vSyncCount directly, so option i must mean i vertical
            // blanks per frame.
            vSyncDropDown.value = _vsyncInt;

            if (quitGameButton != null) quitGameButton.onClick.AddListener(OnQuitGame);
            if (quitMatchButton != null) quitMatchButton.onClick.AddListener(OnLeaveMatch);
            
            // This call attaches its own listener only after setting the initial selection, so
            // ChangeResolution is not triggered on startup.
            SetAvailableResolutions();
        }

        void OnEnable()
        {
            // On the first activation OnEnable runs before Start, so these assignments reach
            // SoundManager only on later opens, and only when the value changes.
            sfxVolSlider.value = SoundManager.Instance.sfxVol;
            musicVolSlider.value = SoundManager.Instance.musicVol;
            fullScreenToggle.isOn = Screen.fullScreen;
            controlOptionsDisplay.SetActive(false);
            mainOptionsDisplay.SetActive(true);
            OpenOptionsEvent?.Invoke();
        }

        void ToggleFullScreen(bool _value)
        {
            // Uses the display's current mode rather than the dropdown selection, so toggling
            // resizes to that mode.
            int _width = Screen.currentResolution.width;
            int _height = Screen.currentResolution.height;

            Screen.fullScreen = _value;
            Screen.SetResolution(_width, _height, _value);
        }

        void ToggleInGameChat(bool _value)
        {
            NetworkOptionsManager.Instance.inGameChat = _value;
        }

        void ToggleHideXP(bool _value)
        {
            // Kept in both NetworkOptionsManager and the PlayerPrefs key that Start reads back.
            NetworkOptionsManager.Instance.hideXP = _value;

            if (_value)
            {
                PlayerPrefs.SetInt("HideXPInLobby", 1);
            }
            else
            {
                PlayerPrefs.SetInt("HideXPInLobby", 0);
            }
        }

        void DisplayKickPlayersMenu()
        {
            kickPlayersDisplay.SetActive(true);
            mainOptionsDisplay.SetActive(false);
            
            foreach (Transform _child in kickplayersListHolder.transform)
            {
                // Old rows are destroyed at the end of the frame, and the list is rebuilt highest
                // score first, as on the scoreboard.
                Destroy(_child.gameObject);
            }

            List<PlayerEntityController> _orderedScores = ConnectionManager.Instance.players.Values.OrderBy(x => x.state.PlayerScore).ToList();
            _orderedScores.Reverse();

            foreach (PlayerEntityController _player in _orderedScores)
            {
                GameObject _entry = Instantiate(kickPlayersEntry);
                _entry.transform.SetParent(kickplayersListHolder.transform, false);
                // The kick button appears for every player whose entity this peer does not own.
                _entry.GetComponent<UIScoreboardEntry>().PopulateEntry(_player, BoltNetwork.IsServer && !_player.entity.IsOwner);
            }
        }

        void OpenControlOptions()
        {
            controlOptionsDisplay.SetActive(true);
            mainOptionsDisplay.SetActive(false);
        }

        void OpenMainMenu()
        {
            controlOptionsDisplay.SetActive(false);
            mainOptionsDisplay.SetActive(true);
            // kickPlayersDisplay is used here without the null check that OnDisable applies.
            kickPlayersDisplay.SetActive(false);
        }

        void ChangeResolution(int _resolutionIndex)
        {
            // The index must come from the deduplicated list built in SetAvailableResolutions.
            Resolution _res = availableResolutions[_resolutionIndex];
            Screen.SetResolution(_res.width, _res.height, Screen.fullScreen);
        }

        void ChangeQuality(int quality)
        {
            // Convert dropdown indices to actual quality constants, with cap
            if (quality == 0) quality = 5;
            else if (quality == 1) quality = 3;
            else quality = 1;

            // Passing false skips the engine's expensive changes. The stored value is the engine
            // level, not the dropdown index.
            QualitySettings.SetQualityLevel(quality, false);
            DataManager.Instance.GetPlayerSavedData.PlayerSettings.QualityLevel = quality;
        }

        void ChangeVsync(int index)
        {
            QualitySettings.vSyncCount = index;
            DataManager.Instance.GetPlayerSavedData.PlayerSettings.VSyncLevel = index;
        }

        void OnChangeSFXVol(float _newVol)
        {
            SoundManager.Instance.SetSFxVolume(_newVol);
            // Stores the new level, then applies it through ChangeVolume.
            SoundManager.Instance.ChangeVolume();
        }

        void OnChangeMusicVol(float _newVol)
        {
            SoundManager.Instance.SetMusicVolume(_newVol);
            SoundManager.Instance.ChangeVolume();
        }

        void SetAvailableResolutions()
        {
            availableResolutions = Screen.resolutions;

            resolutionDropdown.ClearOptions();
            List<string> resOptions = new List<string>();
            List<Resolution> uniqueResolutions = new List<Resolution>();

            int _currentResIndex = 0;

            // Keeps the first mode for each width x height. For example, 1920 x 1080 listed at two
            // refresh rates becomes one option. _currentResIndex points at the current mode's
            // position in the deduplicated list, or stays 0 when nothing matches.
            for (int i = 0; i < availableResolutions.Length; i++)
            {
                var option = availableResolutions[i].width.ToString() + " x " + availableResolutions[i].height.ToString();

                if (!resOptions.Contains(option))
                {
                    resOptions.Add(option);
                    uniqueResolutions.Add(availableResolutions[i]);

                    if (availableResolutions[i].width == Screen.currentResolution.width)
                    {
                        if (availableResolutions[i].height == Screen.currentResolution.height) _currentResIndex = resOptions.Count - 1;
                    }
                }
            }

            // Replaced so that dropdown indices map straight into this array.
            availableResolutions = uniqueResolutions.ToArray();

            resolutionDropdown.AddOptions(resOptions);
            resolutionDropdown.value = _currentResIndex;
            resolutionDropdown.RefreshShownValue();

            resolutionDropdown.onValueChanged.AddListener(ChangeResolution);
        }

        // Called by ExitButton
        void OnQuitGame()
        {
            Application.Quit();
        }
        
        void OnLeaveMatch()
        {
            // Clears the return-from-match flag and shows the disconnect panel before shutting
            // Bolt down.
            NetworkGameManager.Instance.returningFromMatch = false;
            UIGameManager.Instance.SetDisplay("disconnect display", true);
            BoltLauncher.Shutdown();
        }

        IEnumerator CloseMenu()
        {
            GetComponent<Animator>().SetTrigger("close");

            // The 0.3 s wait lets the close animation play. Saving happens before deactivation, so
            // CloseOptionsEvent fires after the save.
            yield return new WaitForSeconds(0.3f);
            
            DataPersistenceManager.Instance.Save();
            gameObject.SetActive(false);
        }

        void OnDisable()
        {
            // Hides the kick panel so the next open does not start on it.
            if (kickPlayersDisplay != null) kickPlayersDisplay.SetActive(false);
            if (!spectatorController)
            {
                CloseOptionsEvent?.Invoke();
            }
        }
    }
}
