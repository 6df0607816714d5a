/*
 * Shows the key bound to keyName, read from InputKeyManager on each enable and overwritten
 * directly by UICustomControlsDisplay after a rebind.
 */
using TMPro;
using UnityEngine;


public class UICustomControlsOptionButton : MonoBehaviour
{
    public TextMeshProUGUI currentButtonText;
    public string keyName;

    private void OnEnable()
    {
        GetMyKey();
    }

    public void GetMyKey()
    {
        currentButtonText.text = InputKeyManager.IKM.GetKey(keyName).ToString();
    }

    public void UpdateKeyValueText(string button)
    {      
        currentButtonText.text = button;
    }
}
