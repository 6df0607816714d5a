/*
 * Registers a melee hit on an NPC or a player when a collider tagged MeleeWeapon, other than
 * myLocalWeaponCollider, enters this trigger. It builds a ShootEvent, adjusts the local player's
 * score based on the stage and the target, and sends the event. _hitOnce latches after the first
 * hit, and only the HeadHunters branch starts HitOnceDelay to clear it one second later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using JustActNatural.Networking;
using JustActNatural.Core;
using InPlainSight.Entity;
using Photon.Bolt;

public class ScavengersHitBehavior : MonoBehaviour
{
    /// <summary>
    /// Set before a hit is processed and cleared only by HitOnceDelay, so NPC hits and Scavengers
    /// hits register once per object.
    /// </summary>
    private bool _hitOnce;
    public Collider myLocalWeaponCollider; // Reference to the player's own weapon collider
    private void OnTriggerEnter(Collider other)
    {
        if (other.transform.tag != "MeleeWeapon")
            return;

        // If this trigger belongs to the same player's weapon, ignore it
        if (myLocalWeaponCollider != null && other == myLocalWeaponCollider)
        {
            return;
        }

        if (_hitOnce)    
            return;

        _hitOnce = true;
        Debug.Log("Scav Melee hit 2" + other.transform.tag);
        ShootEvent evnt = ShootEvent.Create();
        if(transform.gameObject.tag == "NPC")
        {
            evnt.Target = transform.GetComponentInParent<NPCEntityController>().entity;
            transform.GetComponentInParent<NPCEntityController>().OnLocalShot(transform, -2);
            // An NPC hit costs the local player 2 points, matching the -2 passed to OnLocalShot.
            ConnectionManager.Instance.localEntityController.state.PlayerScore -= 2;
        }  
        else if(transform.tag == "Player")
        {
            evnt.IsPlayer = true;

            if(StageManager.Instance.stageType == StageManager.StageType.HeadHunters)
            {
                // In HeadHunters the shooter is the hider that owns the weapon, not the local
                // controller.
                evnt.Shooter = other.GetComponentInParent<HiderEntity>().entity;
                ConnectionManager.Instance.localEntityController.state.PlayerScore += DataManager.Instance.GetPlayerSavedData.GameSettings.PointsHeadHuntersHiderKill;
                StartCoroutine(HitOnceDelay());
            }
            else if(StageManager.Instance.stageType == StageManager.StageType.Scavengers)
            {
                evnt.Shooter = ConnectionManager.Instance.localEntityController.entity;
                ConnectionManager.Instance.localEntityController.state.PlayerScore += DataManager.Instance.GetPlayerSavedData.GameSettings.PointsShotPlayer;
            }
            evnt.Target = transform.gameObject.GetComponent<HiderEntity>().entity;
        }
            
        evnt.Send();
    }

    IEnumerator HitOnceDelay()
    {
        yield return new WaitForSeconds(1.0f);
        _hitOnce = false;
    }
}
