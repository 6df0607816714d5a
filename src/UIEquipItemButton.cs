/*
 * Holds the hider and seeker item images for an equip button and has no behavior.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIEquipItemButton : MonoBehaviour
{
    public Image hiderItem;
    public Image seekerItem;
}
