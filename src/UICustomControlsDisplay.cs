/*
 * Edits the input settings held by InputKeyManager.IKM: camera sensitivities, seeker inverted Y,
 * space-to-zoom and key bindings. An option button calls OnSelectedOptionButton, which shows the
 * press-a-key panel. While that panel is active, OnGUI applies the next key event unless that key
 * is already bound. Sensitivities are pushed only when the display is disabled, which also hides
 * the prompt and saves.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UICustomControlsDisplay : MonoBehaviour
{
    public GameObject pressNewKeyDisplay;
    public GameObject keyAlreadyEnteredDisplay;
    public Slider hiderSensitivitySlider;
    public Slider seekerSensitivitySlider;
    public Toggle spaceToZoomToggle;
    public Toggle inverseYToggle;

    private Event keyEvent;

    private UICustomControlsOptionButton currentlySelectedButton;

    // Start is called before the first frame update
    void Start()
    {
        // The sliders and invert toggle start from the current values; the space-to-zoom toggle
        // gets only a listener.
        hiderSensitivitySlider.value = InputKeyManager.IKM.hiderCamSensitivity;
        seekerSensitivitySlider.value = InputKeyManager.IKM.seekerCamSensitivity;
        inverseYToggle.isOn = InputKeyManager.IKM.invertedSeekerControlsOn;
        spaceToZoomToggle.onValueChanged.AddListener(ToggleSpaceToZoom);
        inverseYToggle.onValueChanged.AddListener(OnSeekerInverseToggle);
    }

    void OnGUI()
    {
        if (pressNewKeyDisplay.activeInHierarchy)
        {
            keyEvent = Event.current;

            if (keyEvent.isKey)
            {
                // A key that is already bound is refused with a one-second warning, and the prompt
                // stays open for another key.
                if (!InputKeyManager.IKM.currentKeys.Contains(keyEvent.keyCode))
                {
                    // Relies on currentlySelectedButton, which OnSelectedOptionButton sets before
                    // showing the prompt.
                    InputKeyManager.IKM.ChangeKeyValue(keyEvent.keyCode, currentlySelectedButton.keyName);
                    pressNewKeyDisplay.SetActive(false);
                    currentlySelectedButton.UpdateKeyValueText(keyEvent.keyCode.ToString());

                }
                else
                {
                    StartCoroutine("KeyAlreadySetDisplay");
                }
            }
        }
    }


    void ToggleSpaceToZoom(bool value)
    {
        InputKeyManager.IKM.spaceToZoomEnabled = value;
    }

    public void OnSelectedOptionButton(UICustomControlsOptionButton _button)
    {
        currentlySelectedButton = _button;
        pressNewKeyDisplay.SetActive(true);
    }

    void OnDisable()
    {
        // Slider values are applied here on close, not on each drag.
        OnSensitivityChange();
        pressNewKeyDisplay.SetActive(false);
        JustActNatural.Core.DataPersistenceManager.Instance.Save();
    }

    IEnumerator KeyAlreadySetDisplay()
    {
        keyAlreadyEnteredDisplay.SetActive(true);
        yield return new WaitForSeconds(1);
        keyAlreadyEnteredDisplay.SetActive(false);
    }

    public void OnSeekerInverseToggle(bool value)
    {
        InputKeyManager.IKM.invertedSeekerControlsOn = value;
        // The saved setting stores the flag as 1 or 0.
        if(value)
        {
            DataManager.Instance.GetPlayerSavedData.PlayerSettings.InputInvertedSeekerControls = 1;
        }
        else
        {
            DataManager.Instance.GetPlayerSavedData.PlayerSettings.InputInvertedSeekerControls = 0;
        }
    }

    public void OnSensitivityChange()
    {
        InputKeyManager.IKM.ChangeSensitivity(hiderSensitivitySlider.value, seekerSensitivitySlider.value);
    }
}
