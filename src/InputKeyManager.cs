using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The local player's key bindings and camera settings, read from and written into the saved
/// PlayerSettings (the callers save the file). Keys are looked up by name with the names of the
/// fields below, e.g. "PickupItem".
/// </summary>
public class InputKeyManager
{
    private static InputKeyManager _ikm;

    public static event Action OnKeyChanged;
    public static event Action OnCameraSensitivityChange;

    public KeyCode ForwardMovement;
    public KeyCode BackwardMovement;
    public KeyCode LeftMovement;
    public KeyCode RightMovement;
    public KeyCode PickupItem;
    public KeyCode UseItem;
    public KeyCode ContinueButton;

    /// <summary>
    /// Every bound key, so a rebind can refuse a key that is already taken.
    /// </summary>
    public List<KeyCode> currentKeys = new List<KeyCode>();

    public float hiderCamSensitivity;
    public float seekerCamSensitivity;
    public bool invertedSeekerControlsOn;
    /// <summary>
    /// Not saved: off at each start, the right mouse button zooms either way.
    /// </summary>
    public bool spaceToZoomEnabled;

    private readonly PlayerSettingsData _settings;

    /// <summary>
    /// Built from the settings of the save in memory, and built again when another save has been
    /// loaded since.
    /// </summary>
    public static InputKeyManager IKM
    {
        get
        {
            PlayerSettingsData settings = DataManager.Instance.GetPlayerSavedData.PlayerSettings;

            if (_ikm == null || _ikm._settings != settings)
            {
                _ikm = new InputKeyManager(settings);
            }

            return _ikm;
        }
    }

    private InputKeyManager(PlayerSettingsData settings)
    {
        _settings = settings;

        ForwardMovement = Parse(settings.InputForwardKey, KeyCode.W);
        BackwardMovement = Parse(settings.InputBackwardKey, KeyCode.S);
        LeftMovement = Parse(settings.InputLeftKey, KeyCode.A);
        RightMovement = Parse(settings.InputRightKey, KeyCode.D);
        PickupItem = Parse(settings.InputPickupItem, KeyCode.Space);
        UseItem = Parse(settings.InputUseItem, KeyCode.X);
        ContinueButton = Parse(settings.InputContinueKey, KeyCode.X);

        hiderCamSensitivity = settings.InputHiderCamSensitivity;
        seekerCamSensitivity = settings.InputSeekerCamSensitivity;
        invertedSeekerControlsOn = settings.InputInvertedSeekerControls != 0;

        UpdateCurrentKeys();
    }

    /// <summary>
    /// Unknown names give KeyCode.None.
    /// </summary>
    public KeyCode GetKey(string keyName)
    {
        switch (keyName)
        {
            case "ForwardMovement":
                return ForwardMovement;
            case "BackwardMovement":
                return BackwardMovement;
            case "LeftMovement":
                return LeftMovement;
            case "RightMovement":
                return RightMovement;
            case "PickupItem":
                return PickupItem;
            case "UseItem":
                return UseItem;
            case "ContinueButton":
                return ContinueButton;
            default:
                return KeyCode.None;
        }
    }

    /// <summary>
    /// Binds key to the named action and keeps it in the settings. Unknown names change nothing.
    /// </summary>
    public void ChangeKeyValue(KeyCode key, string keyName)
    {
        string value = key.ToString();

        switch (keyName)
        {
            case "ForwardMovement":
                ForwardMovement = key;
                _settings.InputForwardKey = value;
                break;
            case "BackwardMovement":
                BackwardMovement = key;
                _settings.InputBackwardKey = value;
                break;
            case "LeftMovement":
                LeftMovement = key;
                _settings.InputLeftKey = value;
                break;
            case "RightMovement":
                RightMovement = key;
                _settings.InputRightKey = value;
                break;
            case "PickupItem":
                PickupItem = key;
                _settings.InputPickupItem = value;
                break;
            case "UseItem":
                UseItem = key;
                _settings.InputUseItem = value;
                break;
            case "ContinueButton":
                ContinueButton = key;
                _settings.InputContinueKey = value;
                break;
            default:
                return;
        }

        UpdateCurrentKeys();
        OnKeyChanged?.Invoke();
    }

    public void ChangeSensitivity(float hiderSensitivity, float seekerSensitivity)
    {
        hiderCamSensitivity = hiderSensitivity;
        seekerCamSensitivity = seekerSensitivity;
        _settings.InputHiderCamSensitivity = hiderSensitivity;
        _settings.InputSeekerCamSensitivity = seekerSensitivity;

        OnCameraSensitivityChange?.Invoke();
    }

    private void UpdateCurrentKeys()
    {
        currentKeys.Clear();
        currentKeys.Add(ForwardMovement);
        currentKeys.Add(BackwardMovement);
        currentKeys.Add(LeftMovement);
        currentKeys.Add(RightMovement);
        currentKeys.Add(PickupItem);
        currentKeys.Add(UseItem);
        currentKeys.Add(ContinueButton);
    }

    private static KeyCode Parse(string value, KeyCode fallback)
    {
        KeyCode key;
        return Enum.TryParse(value, out key) ? key : fallback;
    }
}
