/*
 * Lets the owning player teleport between paired warp triggers. Entering a Warp-tagged trigger
 * shows a key prompt and remembers the collider; leaving clears it. Pressing the pickup key
 * inside, with movement enabled, locks warping, moves the player to the paired warp after 0.3
 * seconds and unlocks warping ten seconds later. Outside a warp, or during that lockout, Update
 * hides the prompt once per entry.
 */
using InPlainSight.Entity;
using JustActNatural.Core;
using Photon.Bolt;
using System.Collections;
using TMPro;
using UnityEngine;

public class HiderWarpBehavior : EntityBehaviour<IHiderState>
{
    private bool _canWarp = true;
    Collider _warpCollision;

    public TextMeshProUGUI actionPromptUI;

    /// <summary>
    /// Stops Update from hiding the prompt every frame; OnTriggerEnter resets it so the next exit
    /// hides it again.
    /// </summary>
    bool _disablePromptOnce;
    void Update()
    {
        if(_warpCollision != null && _canWarp)
        {
            if (Input.GetKeyDown(InputKeyManager.IKM.PickupItem) && entity.IsOwner)
            {
                if (GetComponent<PlayerMovementController>().enabled)
                {
                    _canWarp = false;
                    StartCoroutine(WarpOnceDelay(_warpCollision.GetComponent<StageWarp>()));
                }
            }
        }
        else if (actionPromptUI.gameObject.activeInHierarchy && !_disablePromptOnce)
        {
            actionPromptUI.gameObject.SetActive(false);
            _disablePromptOnce = true;
        }
    }

    IEnumerator WarpOnceDelay(StageWarp warpArea)
    {
        yield return new WaitForSeconds(.3f);
        // The ten-second wait that follows keeps the player from warping straight back if they
        // land inside the sister's Warp trigger.
        transform.position = warpArea.sisterObj.transform.position;
        yield return new WaitForSeconds(10f);
        _canWarp = true;
    }

    private void OnTriggerEnter(Collider other)
    {
        if(other.transform.tag != "Warp") { return; }
        if (!entity.IsOwner) { return; }
        if (!actionPromptUI.gameObject.activeInHierarchy)
        {
            actionPromptUI.gameObject.SetActive(true);
            actionPromptUI.text = InputKeyManager.IKM.PickupItem.ToString() + " to warp";
        }

        _warpCollision = other;
        _disablePromptOnce = false;
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.transform.tag != "Warp") { return; }
        if (!entity.IsOwner) { return; }

        _warpCollision = null;
    }



}
