/*
 * Backs one avatar skin option toggle. A locked option is blacked out and ignores selection.
 * Selecting an unlocked option passes myIndex to the parent's hat, shirt or seeker selector. The
 * first time an unlocked option is enabled, it shows a new-unlock badge, remembered in
 * PlayerPrefs. Hovering shows the parent's locked popup or its unlocked display, and leaving hides
 * both.
 */
using Photon.Bolt.Utils;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class UIUnlockableSkinOption : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{

    public Image myImage;
    public UIAvatarSelect avatarSelectParent;
  
    public bool isHat;
    public bool isClothes;
    public bool isSeeker;

    public int myIndex;

    Toggle _myToggle;
    bool _isUnlocked;

    public GameObject newUnlockNotification;

    public UnlockableData UnlockData;
    
    void Awake()
    {
        if (UnlockData.IsUnlocked()){
            _isUnlocked = true;
        }
        else
        {
            //is locked by default
            myImage.color = Color.black;
        }

        _myToggle = GetComponent<Toggle>();
        _myToggle.onValueChanged.AddListener(OnToggleOption);
    }

    private void OnEnable()
    {
        //check if unlock notification should be activated
        if (_isUnlocked && PlayerPrefs.GetInt(gameObject.name,0) == 0) 
        {
            newUnlockNotification.SetActive(true);
            PlayerPrefs.SetInt(gameObject.name, 1);
        }
    }

    void OnToggleOption(bool value)
    {
        if (!_isUnlocked) { return; }
        //select appropriate icons
        if (value == true)
        {
            // The flags are checked in order, so an option marked as both hat and clothes selects
            // a hat; with no flag set, nothing happens.
            if (isHat)
            {
                avatarSelectParent.SelectHat(myIndex);
            }
            else if (isClothes)
            {
                avatarSelectParent.SelectShirt(myIndex);
            }
            else if (isSeeker)
            {
                avatarSelectParent.SelectSeeker(myIndex);
            }
        }
    }
    //delegate hook for mouse
    public void OnPointerEnter(PointerEventData eventData)
    {
        if (!_isUnlocked)
        {
            avatarSelectParent.ShowPopupDisplay(this);
        }
        else
        {
            avatarSelectParent.ShowUnlockedDisplay(this);
        }
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        // Exit hides both the locked popup and the unlocked display, whichever one the enter
        // handler showed.
        avatarSelectParent.unlockPopup.SetActive(false);
        avatarSelectParent.unlockReasonDisplay.SetActive(false);
    }
}
