/*
 * Activates this panel with a message; the two-argument form can hide it again after five seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;

public class UIDisconnectManager : MonoBehaviour
{
    public TextMeshProUGUI reasonDisplay;

    public void ShowLoading(string displayText)
    {
        gameObject.SetActive(true);
        reasonDisplay.text = displayText;
    }

    public void ShowLoading(string displayText, bool removeAfterTime)
    {
        gameObject.SetActive(true);

        reasonDisplay.text = displayText;
        if (removeAfterTime)
        {
            // The coroutine runs on this object, so deactivating the panel earlier stops the
            // timer.
            StartCoroutine(DisappearAfterTime());
        }
    }
    IEnumerator DisappearAfterTime()
    {
        yield return new WaitForSeconds(5f);
        gameObject.SetActive(false);
    }
}
