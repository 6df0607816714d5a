/*
 * Backs one selectable player icon toggle. Awake blacks out a locked unlockable icon and wires the
 * toggle. If the saved IconIndex matches this icon, Awake turns the toggle on and applies it.
 * Selecting an allowed icon stores its ItemID, raises the static OnChangedIcon event and saves.
 * Hovering a locked unlockable icon asks the parent to show its unlock popup.
 */
using JustActNatural.Core;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UIIconOption : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    public UIIconSelect iconSelectParent;
    Toggle _myToggle;
    Image myImage;
    public bool isUnlockableIcon;
    [SerializeField] public UnlockableData _unlockData;

    bool _isUnlocked;
    public delegate void IconChangeEvent();
    public static event IconChangeEvent OnChangedIcon;

    private void Awake()
    {
        myImage = GetComponent<Toggle>().targetGraphic.GetComponent<Image>();

        // Locked icons are blacked out only when marked unlockable; other icons keep their color
        // even when IsUnlocked is false.
        if(_unlockData.IsUnlocked())
        {
            _isUnlocked = true;
        }
        else if (isUnlockableIcon)
        {
            myImage.color = Color.black;
        }

        _myToggle = GetComponent<Toggle>();
        _myToggle.onValueChanged.AddListener(OnToggleOption);

        // Setting isOn raises onValueChanged only when the value changes, so the direct call still
        // saves and raises the event when the toggle was already on; when the value does change,
        // OnToggleOption runs twice.
        if (DataManager.Instance.GetPlayerSavedData.PlayerSettings.IconIndex == _unlockData.ItemID)
        {
            //is on by default
            _myToggle.isOn = true;
            //also send change data
            OnToggleOption(true);
        }
    }

    private void OnToggleOption(bool value)
    {
        // Only icons that are both unlockable and locked are blocked; turning a toggle off changes
        // nothing.
        if (isUnlockableIcon && !_isUnlocked) { return; }

        if (value == true)
        {
            DataManager.Instance.GetPlayerSavedData.PlayerSettings.IconIndex = _unlockData.ItemID;
           
            if(OnChangedIcon != null)
            {
                // Subscribers are notified before the save.
                OnChangedIcon();
            }

            DataPersistenceManager.Instance.Save();
        }
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        if (isUnlockableIcon && !_isUnlocked)
        {
            iconSelectParent.ShowPopupDisplay(_unlockData);
        }
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        iconSelectParent.popupDisplay.SetActive(false);
    }
}
