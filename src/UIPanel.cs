/*
 * Tags a panel with its own code and the previous one; only the main menu panel fires its
 * Animator's Start trigger on load.
 */
using UnityEngine;

public class UIPanel : MonoBehaviour
{
    public string panelCode;
    public string previousPanelCode;

    void Start()
    {
        if(panelCode == "Panel_Main Menu")
        {
            GetComponent<Animator>().SetTrigger("Start");
        }
    }
}
