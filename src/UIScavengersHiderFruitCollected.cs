/*
 * Marks a fruit as collected on the hider HUD. UpdateFruitDisplay fires that icon's Collect
 * trigger and turns the icon white, with one case per fruit type. Nothing here sets another
 * colour, so a repeat call only fires the trigger again.
 */
using UnityEngine;
using UnityEngine.UI;
using JustActNatural.Core;

public class UIScavengersHiderFruitCollected : MonoBehaviour
{
    public Image bananaIcon;
    public Image appleIcon;
    public Image pearIcon;
    public Image orangeIcon;

    public void UpdateFruitDisplay(SneakyScavengersManager.FRUITTYPE _fruit)
    {
        switch (_fruit)
        {
            case SneakyScavengersManager.FRUITTYPE.Apple:
                // Each icon's own object must carry an Animator with a Collect trigger, because
                // GetComponent reads it from the icon.
                appleIcon.GetComponent<Animator>().SetTrigger("Collect");
                appleIcon.color = Color.white;
                break;
            case SneakyScavengersManager.FRUITTYPE.Orange:
                orangeIcon.GetComponent<Animator>().SetTrigger("Collect");
                orangeIcon.color = Color.white;
                break;
            case SneakyScavengersManager.FRUITTYPE.Banana:
                bananaIcon.GetComponent<Animator>().SetTrigger("Collect");
                bananaIcon.color = Color.white;
                break;
            case SneakyScavengersManager.FRUITTYPE.Pear:
                pearIcon.GetComponent<Animator>().SetTrigger("Collect");
                pearIcon.color = Color.white;
                break;
        }
    }
}
