/*
 * Holds the background and item images of an option for other code to set.
 */
using UnityEngine;
using UnityEngine.UI;


public class UIItemSelectOption : MonoBehaviour
{
    public Image background;
    public Image itemImage;
}
