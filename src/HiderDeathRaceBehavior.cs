/*
 * On Start, adds this hider's transform to DeathRaceManager.playerPositions and shows the
 * placement display only on the peer that owns the entity.
 */
using System.Collections.Generic;
using InPlainSight.Entity;
using JustActNatural.Networking;
using TMPro;
using UnityEngine;
using UnityEngine.Playables;
using JustActNatural.Core;

public class HiderDeathRaceBehavior : MonoBehaviour
{
    public GameObject deathRacePlacementDisplay;
    public TextMeshProUGUI placementText;
    public List<Color> placementTextColors = new List<Color>();

    void Start()
    {
        DeathRaceManager.playerPositions.Add(this.transform);
        if (this.GetComponent<HiderEntity>().entity.IsOwner)
        {
            deathRacePlacementDisplay.gameObject.SetActive(true);
        }
    }

    void Update()
    {
        
    }

    /// <summary>
    /// Builds the ordinal label: 1 gives 1st, 2 gives 2nd, 3 gives 3rd, and any other value takes
    /// th, as in 4th.
    /// </summary>
    string DetermineText(int _placement)
    {
        switch(_placement)
        {

            case 1:
                return _placement.ToString() + "st";
            case 2:
                return _placement.ToString() + "nd";
            case 3:
                 return _placement.ToString() + "rd";
            default:
                return _placement.ToString() + "th";
        }
    }
}
