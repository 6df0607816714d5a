/*
 * Shows one entry from possibleText, chosen at random each time the object is enabled.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;

public class UIRandomText : MonoBehaviour
{
    public TextMeshProUGUI textDisplay;

    public List<string> possibleText = new List<string>();

    void OnEnable()
    {
        // The int overload of Range excludes its upper bound, so the index always stays below
        // Count.
        textDisplay.text = possibleText[Random.Range(0, possibleText.Count)];
    }
}
