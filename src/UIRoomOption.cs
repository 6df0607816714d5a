/*
 * Holds the two text labels for a room entry's name and size; the class has no behaviour of its
 * own.
 */
using UnityEngine;
using TMPro;

public class UIRoomOption : MonoBehaviour
{
    public TextMeshProUGUI roomNameText;
    public TextMeshProUGUI roomSizeText;
}
