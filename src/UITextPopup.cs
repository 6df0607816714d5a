/*
 * Only exposes a text label to be set from elsewhere; the class has no behaviour of its own.
 */
using UnityEngine;
using TMPro;

public class UITextPopup : MonoBehaviour
{
    public TextMeshProUGUI textDisplay;
}
