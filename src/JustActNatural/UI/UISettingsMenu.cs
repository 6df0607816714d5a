/*
 * Drives the settings menu's video, game and input tabs. Start wires buttons, sliders and toggles
 * to their handlers, and OnEnable reloads the controls from the player's saved settings each time
 * the menu opens. Volume, quality, sensitivity, inverted-Y and key bindings apply as soon as they
 * change. Vsync, effect toggles and the news flag are written only by SaveAll when the menu closes
 * on the video tab, after which the save is persisted. Resolution applies either through its set
 * button or on that same close, and key rebinding runs through OnGUI while the new-key prompt is
 * shown.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using JustActNatural.Core;
using UnityEngine.Rendering.PostProcessing;

namespace JustActNatural.UI
{
    public class UISettingsMenu : MonoBehaviour
    {
        [SerializeField] GameObject _videoPanel;
        [SerializeField] GameObject _gamePanel;
        [SerializeField] GameObject _inputPanel;
        [SerializeField] Button _videoButton;
        [SerializeField] Button _gameButton;
        [SerializeField] Button _inputButton;
        [SerializeField] Button _buttonClose;
        [SerializeField] Button _quitButton;

        [SerializeField] Slider _sfxSlider;
        [SerializeField] Slider _musicSlider;
        [SerializeField] TextMeshProUGUI _sfxValue;
        [SerializeField] TextMeshProUGUI _musicValue;

        [SerializeField] Button _resolutionLeft;
        [SerializeField] Button _resolutionRight;
        [SerializeField] Button _qualityLeft;
        [SerializeField] Button _qualityRight;
        [SerializeField] TextMeshProUGUI _resolutionValue;
        [SerializeField] TextMeshProUGUI _qualityValue;
        [SerializeField] Toggle _vsyncToggle;
        [SerializeField] Toggle _fsToggle;
        [SerializeField] Button _resSetButton;

        [SerializeField] Toggle _motionBlurToggle;
        [SerializeField] Toggle _bloomToggle;
        [SerializeField] Toggle _antiAToggle;

        [SerializeField] GameObject _newKeyDisplay;
        [SerializeField] GameObject _keyAlreadyEnteredDisplay;
        [SerializeField] Slider _hiderSensitivitySlider;
        [SerializeField] Slider _seekerSensitivitySlider;
        [SerializeField] Toggle _invertYToggle;

        [SerializeField] Toggle _showNewsToggle;

        /// <summary>
        /// Distinct WxH sizes the hardware reports, built by SetAvailableResolutions.
        /// </summary>
        List<string> _videoResolutions = new List<string>();
        /// <summary>
        /// Sizes shown and applied by the resolution picker, stored as WxH strings; _resIndexNew
        /// indexes into this list.
        /// </summary>
        [SerializeField] List<string> _displayResolutions = new List<string>();
        int _videoResolutionIndex = 0;
        int _qualityIndex = 0;

        Resolution[] _availableResolutions;
        Event _keyEvent;
        /// <summary>
        /// Set by OnSelectedOptionButton; OnGUI writes the captured key to this button.
        /// </summary>
        UIInputDisplay _currentlySelectedButton;
        /// <summary>
        /// The picker's position in _displayResolutions, kept between 0 and 3 by SetResolution.
        /// </summary>
        int _resIndexNew = 0;

        /// <summary>
        /// Listeners are added once, here. OnEnable runs before Start on first activation, so its
        /// value assignments that first time trigger no handlers. On later openings, setting a
        /// listened slider or toggle to a different value does trigger them.
        /// </summary>
        private void Start()
        {
            _sfxSlider.onValueChanged.AddListener(OnSFXVolumeChange);
            _musicSlider.onValueChanged.AddListener(OnMusicVolumeChanged);
            _resolutionLeft.onClick.AddListener(delegate { SetResolution(1); });
            _resolutionRight.onClick.AddListener(delegate { SetResolution(-1); });
            _videoButton.onClick.AddListener(delegate { SetPanel(_videoPanel); });
            _gameButton.onClick.AddListener(delegate { SetPanel(_gamePanel); });
            _inputButton.onClick.AddListener(delegate { SetPanel(_inputPanel); });
            _qualityLeft.onClick.AddListener(delegate { SetQualityLevel(-1); });
            _qualityRight.onClick.AddListener(delegate { SetQualityLevel(1); });
            _buttonClose.onClick.AddListener(CloseMenu);
            _quitButton.onClick.AddListener(QuitGame);
            _resSetButton.onClick.AddListener(SetSelectedResolution);

            _invertYToggle.onValueChanged.AddListener(OnSeekerInverseToggle);
            _hiderSensitivitySlider.onValueChanged.AddListener(delegate { OnSensitivityChange(); });
            _seekerSensitivitySlider.onValueChanged.AddListener(delegate { OnSensitivityChange(); });

            SetAvailableResolutions();
        }

        private void OnEnable()
        {
            _hiderSensitivitySlider.value = InputKeyManager.IKM.hiderCamSensitivity;
            _seekerSensitivitySlider.value = InputKeyManager.IKM.seekerCamSensitivity;

            // Saved volumes run from 0 to 1 and are shown as percent, so 0.75 gives (75).
            _sfxValue.text = "(" + (DataManager.Instance.GetPlayerSavedData.PlayerSettings.SFXVolume * 100).ToString("0") + ")";
            _musicValue.text = "(" + (DataManager.Instance.GetPlayerSavedData.PlayerSettings.MusicVolume * 100).ToString("0") + ")";
            _sfxSlider.value = DataManager.Instance.GetPlayerSavedData.PlayerSettings.SFXVolume;
            _musicSlider.value = DataManager.Instance.GetPlayerSavedData.PlayerSettings.MusicVolume;
            // Converts the saved odd quality level back to an index from 0 to 2: a saved 5 gives
            // (5 - 1) / 2 = 2.
            SetQualityIndex((DataManager.Instance.GetPlayerSavedData.PlayerSettings.QualityLevel - 1) / 2);
            // Saved flags are ints, and Convert.ToBoolean turns any nonzero value into true.
            _vsyncToggle.isOn = System.Convert.ToBoolean(DataManager.Instance.GetPlayerSavedData.PlayerSettings.VSyncLevel);
            _motionBlurToggle.isOn = System.Convert.ToBoolean(DataManager.Instance.GetPlayerSavedData.PlayerSettings.FX_MotionBlur);
            _bloomToggle.isOn = System.Convert.ToBoolean(DataManager.Instance.GetPlayerSavedData.PlayerSettings.FX_Bloom);
            _antiAToggle.isOn = System.Convert.ToBoolean(DataManager.Instance.GetPlayerSavedData.PlayerSettings.FX_AA);
            _showNewsToggle.isOn = System.Convert.ToBoolean(DataManager.Instance.GetPlayerSavedData.PlayerSettings.ShowNewsOnStart);
            _fsToggle.isOn = Screen.fullScreen;
            // Starts from the current size, so closing on the video tab keeps it.
            _resIndexNew = Mathf.Max(0, _displayResolutions.IndexOf(Screen.currentResolution.width + "x" + Screen.currentResolution.height));
            // If the current size isn't listed, IndexOf returns -1 and the clamp shows the first
            // entry.
            _resolutionValue.text = _displayResolutions[_resIndexNew];

            if (DataManager.Instance.GetPlayerSavedData.PlayerSettings.InputInvertedSeekerControls == 0)
                _invertYToggle.isOn = false;
            else
                _invertYToggle.isOn = true;
        }


        #region INPUT KEY
        /// <summary>
        /// While the new-key prompt is open, each key event is checked against the keys already
        /// bound. An unused key is bound to the selected input's name, the prompt closes and the
        /// button label updates. A key already in use shows a warning for one second and leaves the
        /// prompt open.
        /// </summary>
        void OnGUI()
        {
            if (_newKeyDisplay.activeInHierarchy)
            {
                _keyEvent = Event.current;

                if (_keyEvent.isKey)
                {
                    if (!InputKeyManager.IKM.currentKeys.Contains(_keyEvent.keyCode))
                    {
                        InputKeyManager.IKM.ChangeKeyValue(_keyEvent.keyCode, _currentlySelectedButton.GetKeyName);
                        _newKeyDisplay.SetActive(false);
                        _currentlySelectedButton.UpdateKeyValueText(_keyEvent.keyCode.ToString());
                    }
                    else
                    {
                        StartCoroutine(KeyAlreadySetDisplay());
                    }
                }
            }
        }

        IEnumerator KeyAlreadySetDisplay()
        {
            _keyAlreadyEnteredDisplay.SetActive(true);
            yield return new WaitForSeconds(1f);
            _keyAlreadyEnteredDisplay.SetActive(false);
        }


        /// <summary>
        /// Called from an input row's button. It must run before OnGUI binds a key, since OnGUI
        /// uses the button stored here.
        /// </summary>
        public void OnSelectedOptionButton(UIInputDisplay _button)
        {
            _currentlySelectedButton = _button;
            _newKeyDisplay.SetActive(true);
        }

        #endregion

        private void CloseMenu()
        {
            // SaveAll writes into the in-memory settings first so that Save persists them; the
            // menu then hides itself.
            SaveAll();
            DataPersistenceManager.Instance.Save();
            gameObject.SetActive(false);
        }

        private void QuitGame()
        {
            Application.Quit();
        }

        private void OnSFXVolumeChange(float floatValue)
        {
            SoundManager.Instance.SetSFxVolume(floatValue);
            SoundManager.Instance.ChangeVolume();
            _sfxValue.text = "(" + (floatValue * 100).ToString("0") + ")";
        }

        private void OnMusicVolumeChanged(float floatValue)
        {
            SoundManager.Instance.SetMusicVolume(floatValue);
            SoundManager.Instance.ChangeVolume();
            _musicValue.text = "(" + (floatValue * 100).ToString("0") + ")";
        }

        /// <summary>
        /// Steps the picker with wraparound: index 3 moves forward to 0 and 0 moves back to 3, so
        /// _displayResolutions needs at least four entries. Only the label changes until the set
        /// button, or closing on the video tab, applies the size.
        /// </summary>
        private void SetResolution(int direction)
        {
            if (direction == -1)
            {
                if (_resIndexNew == 0)
                    _resIndexNew = 3;
                else
                    _resIndexNew -= 1;
            }

            if (direction == 1)
            {
                if (_resIndexNew == 3)
                    _resIndexNew = 0;
                else
                    _resIndexNew += 1;
            }
            _resolutionValue.text = _displayResolutions[_resIndexNew];
        }

        private void SetSelectedResolution()
        {
            // Splits the WxH string at 'x', so "1920x1080" gives 1920 and 1080. A part that is not
            // a number makes Convert.ToInt32 throw.
            string widthString = _displayResolutions[_resIndexNew].Split('x').First();
            string heightString = _displayResolutions[_resIndexNew].Split('x').Last();
            var widthNew = System.Convert.ToInt32(widthString);
            var heightNew = System.Convert.ToInt32(heightString);
            // Applies right away, in the fullscreen mode the toggle shows.
            Screen.fullScreen = _fsToggle.isOn;
            Screen.SetResolution(widthNew, heightNew, _fsToggle.isOn);
        }


        /// <summary>
        /// Cycles LOW, MEDIUM and HIGH with wraparound, so HIGH stepped forward gives LOW, and
        /// applies the level at once.
        /// </summary>
        private void SetQualityLevel(int direction)
        {
            if (direction == -1)
            {
                if (_qualityIndex == 0)
                    _qualityIndex = 2;
                else
                    _qualityIndex -= 1;
            }

            if (direction == 1)
            {
                if (_qualityIndex == 2)
                    _qualityIndex = 0;
                else
                    _qualityIndex += 1;
            }

            if (_qualityIndex == 0)
                _qualityValue.text = "LOW";
            if (_qualityIndex == 1)
                _qualityValue.text = "MEDIUM";
            if (_qualityIndex == 2)
                _qualityValue.text = "HIGH";

            // Saved on the options menu's scale: LOW 1, MEDIUM 3, HIGH 5.
            QualitySettings.SetQualityLevel(_qualityIndex * 2 + 1, false);
            // Kept in saved data right away, though it reaches disk only when CloseMenu persists
            // it.
            DataManager.Instance.GetPlayerSavedData.PlayerSettings.QualityLevel = _qualityIndex * 2 + 1;
        }

        /// <summary>
        /// Sets the index and label from a saved index of 0 to 2; an out-of-range value leaves both
        /// unchanged.
        /// </summary>
        private void SetQualityIndex(int setting)
        {
            if (setting >= 0 && setting <= 2)
                _qualityIndex = setting;
            if (setting == 0)
                _qualityValue.text = "LOW";
            if (setting == 1)
                _qualityValue.text = "MEDIUM";
            if (setting == 2)
                _qualityValue.text = "HIGH";
        }

        void SaveAll()
        {
            // Returns unless the video tab is showing, so closing from another tab writes none of
            // the settings below.
            if (!_videoPanel.activeSelf)
            {
                return;
            }

            int vSyncLevel = System.Convert.ToInt32(_vsyncToggle.isOn);
            // A value of 0 turns vsync off, and 1 syncs to every vertical blank.
            QualitySettings.vSyncCount = vSyncLevel;
            DataManager.Instance.GetPlayerSavedData.PlayerSettings.VSyncLevel = vSyncLevel;

            // Uses the same parse and apply as SetSelectedResolution, so closing on the video tab
            // applies the picked size even without pressing set.
            string widthString = _displayResolutions[_resIndexNew].Split('x').First();
            string heightString = _displayResolutions[_resIndexNew].Split('x').Last();
            var widthNew = System.Convert.ToInt32(widthString);
            var heightNew = System.Convert.ToInt32(heightString);
            Screen.fullScreen = _fsToggle.isOn;
            Screen.SetResolution(widthNew, heightNew, _fsToggle.isOn);

            int ifxMotionBlur = System.Convert.ToInt32(_motionBlurToggle.isOn);
            int ifxBloom = System.Convert.ToInt32(_bloomToggle.isOn);
            int ifxAA = System.Convert.ToInt32(_antiAToggle.isOn);
            DataManager.Instance.GetPlayerSavedData.PlayerSettings.FX_MotionBlur = ifxMotionBlur;
            DataManager.Instance.GetPlayerSavedData.PlayerSettings.FX_Bloom = ifxBloom;
            DataManager.Instance.GetPlayerSavedData.PlayerSettings.FX_AA = ifxAA;

            DataManager.Instance.GetPlayerSavedData.PlayerSettings.ShowNewsOnStart = _showNewsToggle.isOn;

        }

        /// <summary>
        /// Screen.resolutions can list one size several times at different refresh rates, so sizes
        /// are deduplicated as WxH strings. currIndex keeps the array position of the entry that
        /// matches the current size.
        /// </summary>
        private void SetAvailableResolutions()
        {
            _availableResolutions = Screen.resolutions;
            int currIndex = 0;
            for (int i = 0; i < _availableResolutions.Length; i++)
            {
                string resString = _availableResolutions[i].width.ToString() + "x" + _availableResolutions[i].height.ToString();
                if (!_videoResolutions.Contains(resString))
                {
                    _videoResolutions.Add(resString);
                    if (_availableResolutions[i].width == Screen.currentResolution.width && _availableResolutions[i].height == Screen.currentResolution.height)
                    {
                        currIndex = i;
                    }
                }
            }
            _videoResolutionIndex = currIndex;
        }

        /// <summary>
        /// Applies the inversion to input at once and stores it in saved data as 1 or 0, the form
        /// OnEnable reads back.
        /// </summary>
        private void OnSeekerInverseToggle(bool value)
        {
            InputKeyManager.IKM.invertedSeekerControlsOn = value;
            if (value)
            {
                DataManager.Instance.GetPlayerSavedData.PlayerSettings.InputInvertedSeekerControls = 1;
            }
            else
            {
                DataManager.Instance.GetPlayerSavedData.PlayerSettings.InputInvertedSeekerControls = 0;
            }
        }

        /// <summary>
        /// Both sliders share this handler and pass both values, so moving either one resends the
        /// pair.
        /// </summary>
        private void OnSensitivityChange()
        {
            InputKeyManager.IKM.ChangeSensitivity(_hiderSensitivitySlider.value, _seekerSensitivitySlider.value);
        }

        /// <summary>
        /// Hides all three tabs, then shows the chosen one; the tab left open decides whether
        /// SaveAll applies anything.
        /// </summary>
        void SetPanel(GameObject panel)
        {
            _videoPanel.SetActive(false);
            _gamePanel.SetActive(false);
            _inputPanel.SetActive(false);
            panel.SetActive(true);
        }

    }
}
