/*
 * Mouse-enter and mouse-exit handlers show the shared item info panel filled with myItem, then
 * hide it again.
 */
using JustActNatural.Core;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UIPlayerItemSelectOption : MonoBehaviour
{

    public enum PLAYERTYPE
    {
        Hider,
        Seeker
    }

    public PLAYERTYPE myType;
    public GameObject itemInfoDisplay;

    public Item myItem;

    public void UIMouseEntered()
    {
        itemInfoDisplay.SetActive(true);
        itemInfoDisplay.GetComponent<UIPlayerItemInfoDisplay>().SetData(myItem);
    }

    public void UIMouseExit()
    {
        itemInfoDisplay.SetActive(false);
    }
}
