/*
 * Per-player preferences for graphics, volumes, key bindings, camera sensitivity, cosmetics and
 * first-play flags. Fields without an initialiser start at 0 or false.
 */
using UnityEngine;

[System.Serializable]
public class PlayerSettingsData
{
    public int VSyncLevel;
    public int QualityLevel = 3;
    public int FX_MotionBlur;
    public int FX_Bloom;
    public int FX_AA;
    public float SFXVolume = .1f;
    public float MusicVolume = .1f;
    public bool ShowNewsOnStart = true;
    /// <summary>
    /// Key bindings are stored as key-name strings, such as Space for picking up an item.
    /// </summary>
    public string InputPickupItem = "Space";
    public string InputUseItem = "X";
    public string InputContinueKey = "X";
    public string InputForwardKey = "W";
    public string InputBackwardKey = "S";
    public string InputLeftKey = "A";
    public string InputRightKey = "D";
    public float InputHiderCamSensitivity = 3.0f;
    public float InputSeekerCamSensitivity = 100f;
    public int InputInvertedSeekerControls;
    public int SeekerSkinIndex;
    public int IconIndex = 35;
    public int HatID = 17;
    public int ShirtID = 10;
    public int NameCardIndex;
    public bool HasPlayedHider;
    public bool HasPlayedSeeker;
    public bool DidOldSystemHandover = false;
}
