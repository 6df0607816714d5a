/*
 * On Start, switches on the model for this tree's fruit type. Displays are only ever turned on, so
 * the others stay as the scene set them, and any other FRUITTYPE value shows nothing.
 */
using UnityEngine;
using JustActNatural.Core;

public class ScavengersTree : MonoBehaviour
{
    public SneakyScavengersManager.FRUITTYPE myFruit;
    // fruit models
    public GameObject orangesDisplay;
    public GameObject bananasDisplay;
    public GameObject pearsDisplay;
    public GameObject applesDisplay;

    // Start is called before the first frame update
    void Start()
    {
        switch (myFruit)
        {
            case SneakyScavengersManager.FRUITTYPE.Orange:
                orangesDisplay.SetActive(true);
                break;
            case SneakyScavengersManager.FRUITTYPE.Apple:
                applesDisplay.SetActive(true);
                break;
            case SneakyScavengersManager.FRUITTYPE.Banana:
                bananasDisplay.SetActive(true);
                break;
            case SneakyScavengersManager.FRUITTYPE.Pear:
                pearsDisplay.SetActive(true);
                break;
        }
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
