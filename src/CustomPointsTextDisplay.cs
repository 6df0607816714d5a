/*
 * Holds a TextMeshPro reference for a points display; it sets no text itself.
 */
using UnityEngine;
using TMPro;

public class CustomPointsTextDisplay : MonoBehaviour
{
    public TextMeshPro textDisplay;
}
