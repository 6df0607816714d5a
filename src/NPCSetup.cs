using UnityEngine;
using JustActNatural.Core;

//this script picks the correct NPCController to turn on (Assassins or for all other modes)
public class NPCSetup : MonoBehaviour
{
    public GameObject basicController, assassinsController;
    
    // Start is called before the first frame update
    void Start()
    {
        // Only one controller is switched on here. The other keeps the active state it already
        // had.
        if(StageManager.Instance.stageType == StageManager.StageType.Assassins)
        {
            assassinsController.SetActive(true);
        }
        else
        {
            basicController.SetActive(true);
        }
    }
}
