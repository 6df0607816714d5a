/*
 * Turns its own object off 1.5 seconds after each time it is enabled.
 */
using UnityEngine;
using TMPro;

public class UIPointInfoDisplay : MonoBehaviour
{
    public TextMeshProUGUI textDisplay;

    private void OnEnable()
    {
        Invoke("Disable", 1.5f);
    }

    void Disable()
    {
        gameObject.SetActive(false);
    }
}
