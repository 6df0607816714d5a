/*
 * Locks this option outside premium builds: the Toggle stops responding, the icon turns faint
 * black, and a premium-only label appears.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIAvatarSelectOption : MonoBehaviour
{
    public Image clothesIcon;
    public GameObject premOnlyText;

    private void Start()
    {
        if(!DataManager.Instance.data.isPremiumBuild)
        {
            GetComponent<Toggle>().interactable = false;
            clothesIcon.color = new Color(0, 0, 0, .2f);
            premOnlyText.SetActive(true);
        }
    }
}
