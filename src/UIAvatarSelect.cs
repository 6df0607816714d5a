/*
 * Drives the avatar editor. Start collects hat and shirt models from two parent transforms, wires
 * four navigation buttons, and reapplies the saved hat and shirt. SelectHat and SelectShirt hide
 * the current model and show the chosen one, ignoring calls for 0.2 seconds after a panel switch.
 * The current indexes are static, so they carry over to later instances. OnDisable copies them
 * into saved data, raises LocalAvatarChangeEvent and saves. Seeker skins skip that path:
 * SelectSeeker writes and saves the choice immediately.
 */
using JustActNatural.Core;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using JustActNatural.Networking;

public class UIAvatarSelect : MonoBehaviour
{
    public delegate void AvatarChangeEvent();
    /// <summary>
    /// Raised from OnDisable after the hat and shirt indexes have been applied to saved data.
    /// </summary>
    public static event AvatarChangeEvent LocalAvatarChangeEvent;

    public Transform hairHolderParent;
    public Transform shirtHolderParent;

    /// <summary>
    /// Public and pre-initialised, so any entries set in the Inspector stay ahead of the shirts
    /// added in Start and shift their indexes.
    /// </summary>
    public List<ClothesItem> possibleShirts = new List<ClothesItem>();
    /// <summary>
    /// Filled in Start from the children of hairHolderParent in hierarchy order; hat IDs are
    /// positions in this list.
    /// </summary>
    private List<ClothesItem> possibleHats = new List<ClothesItem>();


    public GameObject hairOptionsDisplay;
    public GameObject shirtOptionsDisplay;
    public GameObject characterBaseOptionsDisplay;
    public GameObject seekerOptionsDisplay;

    public Button hairNavButton;
    public Button shirtNavButton;
    public Button baseNavButton;
    public Button seekerNavButton;

    public Button closeButton;

    public Animator avatarAnimator;
    public Transform seekerAvatarDisplay;

    public GameObject unlockPopup;
    public TextMeshProUGUI unlockPopupText;
    public TextMeshProUGUI unlockPopupProgressMaxText;
    public TextMeshProUGUI unlockPopupProgressCurrentText;
    public Image unlockProgressBarFill;
    public GameObject unlockProgressBarDisplay;

    public GameObject unlockReasonDisplay;
    public TextMeshProUGUI unlockReasonDisplayText;

    /// <summary>
    /// Starts at 6, so the first selection hides entry 6 before showing the chosen shirt.
    /// </summary>
    public static int currentAvatarShirtIndex = 6;
    public static int currentAvatarHairIndex;


    /// <summary>
    /// True for 0.2 seconds after a panel switch, while SelectHat and SelectShirt return early.
    /// </summary>
    private bool _switchingPanels;

    // Start is called before the first frame update
    void Start()
    {

        foreach(Transform hair in hairHolderParent)
        {
            // A child without a ClothesItem leaves a null entry at its position.
            possibleHats.Add(hair.GetComponent<ClothesItem>());
        }

        foreach(Transform _shirt in shirtHolderParent)
        {
            possibleShirts.Add(_shirt.GetComponent<ClothesItem>());
        }

        hairNavButton.onClick.AddListener(() => { SwitchPanel(hairOptionsDisplay); });
        shirtNavButton.onClick.AddListener(() => { SwitchPanel(shirtOptionsDisplay); });
        baseNavButton.onClick.AddListener(() => { SwitchPanel(characterBaseOptionsDisplay); });
        seekerNavButton.onClick.AddListener(() => { SwitchPanel(seekerOptionsDisplay); });

        // Runs after both lists are filled, because the selection methods index into them with the
        // saved IDs.
        SelectHat(DataManager.Instance.GetPlayerSavedData.PlayerSettings.HatID);
        SelectShirt(DataManager.Instance.GetPlayerSavedData.PlayerSettings.ShirtID);
    }

    void SwitchPanel(GameObject _newPanel)
    {
        // Hiding all four first leaves exactly one panel visible once _newPanel is activated.
        hairOptionsDisplay.SetActive(false);
        shirtOptionsDisplay.SetActive(false);
        characterBaseOptionsDisplay.SetActive(false);
        seekerOptionsDisplay.SetActive(false);

        _switchingPanels = true;
        _newPanel.SetActive(true);



        // The seeker panel swaps the animated hider avatar for the seeker display and shows the
        // saved skin child; leaving that panel restores the hider avatar.
        if(seekerOptionsDisplay.activeInHierarchy)
        {
            Debug.Log("seeker ID:" + DataManager.Instance.GetPlayerSavedData.PlayerSettings.SeekerSkinIndex.ToString());
            seekerAvatarDisplay.gameObject.SetActive(true);
            avatarAnimator.gameObject.SetActive(false);
            seekerAvatarDisplay.GetChild(DataManager.Instance.GetPlayerSavedData.PlayerSettings.SeekerSkinIndex).gameObject.SetActive(true);
            Debug.Log("DataValue: " + DataManager.Instance.GetPlayerSavedData.PlayerSettings.SeekerSkinIndex.ToString());
        }
        else if(seekerAvatarDisplay.gameObject.activeInHierarchy)
        {
            avatarAnimator.gameObject.SetActive(true);
            seekerAvatarDisplay.gameObject.SetActive(false);
        }

        StartCoroutine("PanelSwitchDelay");
    }

    private IEnumerator PanelSwitchDelay()
    {
        yield return new WaitForSeconds(.2f);
        _switchingPanels = false;
    }

    public void SelectHat(int index)
    {
        if (_switchingPanels)
        {
            return;
        }


        // A current shirt that carries a PlayerModelBase is replaced by entry 7 before the hat
        // changes. Example: with such a model at 3, picking a hat hides 3 and shows 7.
        if (possibleShirts[currentAvatarShirtIndex].GetComponent<PlayerModelBase>() != null)
        {
            possibleShirts[currentAvatarShirtIndex].gameObject.SetActive(false);
            currentAvatarShirtIndex = 7;
            possibleShirts[currentAvatarShirtIndex].gameObject.SetActive(true);

        }

        // Hiding the old entry first keeps a single hat active; reselecting the same index just
        // hides and reshows it.
        possibleHats[currentAvatarHairIndex].gameObject.SetActive(false);
        currentAvatarHairIndex = index;
        possibleHats[currentAvatarHairIndex].gameObject.SetActive(true);
        avatarAnimator.SetTrigger("Popin");
    }

    public void SelectShirt(int index)
    {
        if (_switchingPanels)
        {
            return;
        }

        possibleShirts[currentAvatarShirtIndex].gameObject.SetActive(false);
        currentAvatarShirtIndex = index;
        possibleShirts[currentAvatarShirtIndex].gameObject.SetActive(true);
        avatarAnimator.SetTrigger("Popin");
    }

    public void SelectSeeker(int index)
    {
        // Hides the child at the old saved index before the index is overwritten, so only the new
        // skin stays visible.
        seekerAvatarDisplay.GetChild(DataManager.Instance.GetPlayerSavedData.PlayerSettings.SeekerSkinIndex).gameObject.SetActive(false);

        DataManager.Instance.GetPlayerSavedData.PlayerSettings.SeekerSkinIndex = index;
        seekerAvatarDisplay.gameObject.SetActive(true);
        seekerAvatarDisplay.GetChild(index).gameObject.SetActive(true);
        DataPersistenceManager.Instance.Save();
    }

    public void ShowPopupDisplay(UIUnlockableSkinOption _skin)
    {
        unlockPopup.SetActive(true);
        unlockPopupText.text = _skin.UnlockData.Guide + "<color=white> to unlock this outfit.";

        // Achievement unlocks have no counted progress, so the bar is hidden for them.
        if (_skin.UnlockData.Condition != UnlockCondition.Achievement)
        {
            unlockProgressBarDisplay.SetActive(true);
            unlockPopupProgressCurrentText.text = _skin.UnlockData.GetCurrentProgress().ToString();
            unlockPopupProgressMaxText.text = "/" + _skin.UnlockData.TargetValue.ToString();
            // The float casts avoid integer division. Example: progress 3 of target 12 gives a
            // fill of 0.25 instead of 0.
            unlockProgressBarFill.fillAmount = (float)_skin.UnlockData.GetCurrentProgress() / (float)_skin.UnlockData.TargetValue;
        }
        else
        {
            unlockProgressBarDisplay.SetActive(false);
        }
    }

    public void ShowUnlockedDisplay(UIUnlockableSkinOption _skin)
    {
        unlockReasonDisplay.SetActive(true);
        unlockReasonDisplayText.text = "Unlocked by completing:" + _skin.UnlockData.Guide;

    }

    private void OnDisable()
    {
        // On non-premium builds a shirt is saved from index 29 and a hat from index 30.
        if(DataManager.Instance.data.isPremiumBuild || currentAvatarShirtIndex >= 29)
        {
            DataManager.Instance.GetPlayerSavedData.PlayerSettings.ShirtID = currentAvatarShirtIndex;
        }

        if (DataManager.Instance.data.isPremiumBuild || currentAvatarHairIndex >= 30)
        {
            DataManager.Instance.GetPlayerSavedData.PlayerSettings.HatID = currentAvatarHairIndex;
        }

        // Checked because invoking an event with no subscribers would throw.
        if(LocalAvatarChangeEvent != null)
        {
            LocalAvatarChangeEvent.Invoke();
        }
       
        // Saves whether or not either index was written above.
        DataPersistenceManager.Instance.Save();

    }
}
