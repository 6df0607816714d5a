/*
 * Shows a clothing clue icon for ten seconds. A shirtOrHair of 0 takes the icon from
 * StageManager's stage shirts and any other value from its hair list, using clothesID as the
 * index.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using JustActNatural.Core;

public class UIItemActionDisplay : MonoBehaviour
{
    public GameObject clothesClueDisplay;
    public Image clothesClueDisplaySprite;
    private GameObject currentDisplay;


    public void DisplayClothesClue(int shirtOrHair, int clothesID)
    {
        clothesClueDisplay.SetActive(true);  

        // CloseDisplay hides whatever this field holds when its wait ends.
        currentDisplay = clothesClueDisplay;

        if (shirtOrHair == 0)
        {
            Debug.Log("Clothes Clue displaying shirt:" + clothesID);
            clothesClueDisplaySprite.sprite = StageManager.Instance.stageShirts[clothesID].icon;
        }
        else
        {
            Debug.Log("Clothes Clue displaying hat:" + clothesID);
            clothesClueDisplaySprite.sprite = StageManager.Instance.stageHair[clothesID].icon;
        }

        // Started by name, passing 10 as the wait in seconds.
        this.StartCoroutine("CloseDisplay", 10);
    }

    IEnumerator CloseDisplay(int waitTime)
    {
        yield return new WaitForSeconds(waitTime);
        currentDisplay.SetActive(false);
    }  
}
