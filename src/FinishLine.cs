/*
 * When a collider tagged Player enters the trigger, the HiderEntity under it hides its model if
 * this peer does not own it, then enters the finish line and drops its clothes data.
 */
using UnityEngine;
using JustActNatural.Core;
using InPlainSight.Entity;
using Photon.Bolt;

public class FinishLine : MonoBehaviour
{
    private void OnTriggerEnter(Collider other)
    {
        Debug.Log("Trigger entered!" + other.tag);
        if(other.tag == "Player")
        {
            if(!other.GetComponentInChildren<HiderEntity>().entity.IsOwner)
            {
                other.GetComponentInChildren<HiderEntity>().playerModel.SetActive(false);
            }
            other.GetComponentInChildren<HiderEntity>().deathRaceModeAction.EnterFinishLine();
            other.GetComponentInChildren<HiderEntity>().RemoveClothesData();
        }
    }
}
