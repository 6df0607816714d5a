/*
 * Backs one selectable name card toggle. Awake blacks out a locked unlockable card and wires the
 * toggle. If the saved NameCardIndex matches this card, Awake turns the toggle on and applies it.
 * Selecting an allowed card stores its ItemID, saves and raises the static OnChangedNmeCard event.
 * Hovering a locked unlockable card shows its unlock popup through the parent.
 */
using JustActNatural.Core;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UINameCardOption : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    public UIIconSelect iconSelectParent;
    [SerializeField]
    UnlockableData _unlockableData;
    Toggle _myToggle;
    Image myImage;
    public bool isUnlockableIcon;

    bool _isUnlocked;
    public delegate void NameCardChangeEvent();
    public static event NameCardChangeEvent OnChangedNmeCard;

    private void Awake()
    {
        myImage = GetComponent<Toggle>().targetGraphic.GetComponent<Image>();

        if (_unlockableData.IsUnlocked())
        {
            _isUnlocked = true;
        }
        else if (isUnlockableIcon)
        {
            myImage.color = Color.black;
        }

        _myToggle = GetComponent<Toggle>();
        _myToggle.onValueChanged.AddListener(OnToggleOption);

        // Because isOn only raises onValueChanged when the value changes, the direct call makes
        // sure the saved card is applied even if the toggle started on.
        if (DataManager.Instance.GetPlayerSavedData.PlayerSettings.NameCardIndex == _unlockableData.ItemID)
        {
            //is on by default
            _myToggle.isOn = true;
            //also send change data
            OnToggleOption(true);
        }
    }

    private void OnToggleOption(bool value)
    {
        // Only cards that are both unlockable and locked are blocked; deselecting does nothing.
        if (isUnlockableIcon && !_isUnlocked) { return; }

        if (value == true)
        {
            DataManager.Instance.GetPlayerSavedData.PlayerSettings.NameCardIndex = _unlockableData.ItemID;
            // The choice is saved before OnChangedNmeCard fires, the reverse of the icon option's
            // order.
            DataPersistenceManager.Instance.Save();

            if (OnChangedNmeCard != null)
            {
                OnChangedNmeCard();
            }
        }
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        if (isUnlockableIcon && !_isUnlocked)
        {
            iconSelectParent.ShowPopupDisplay(_unlockableData);
        }
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        iconSelectParent.popupDisplay.SetActive(false);
    }
}
