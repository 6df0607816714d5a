/*
 * Lets the owning hider pick up a diamond by pressing the pickup key while inside its trigger.
 * Trigger enter and exit track itemCollision. Update shows the prompt and, on the key press, sends
 * the pickup event and scores PointsGrabDiamond. It then hands the item to PickUpOnceDelay, which
 * destroys it 0.3 seconds later and reopens pickups.
 */
using Photon.Bolt.Events;
using Photon.Bolt;
using TMPro;
using UnityEngine;
using JustActNatural.Core;
using JustActNatural.Networking;
using InPlainSight.Entity;
using System.Collections;

public class HiderDiamondGrabAction : HiderGameAction
{
    [SerializeField]
    private PlayerMovementController movementController;
    Collider itemCollision;
    /// <summary>
    /// Blocks a second pickup until PickUpOnceDelay finishes.
    /// </summary>
    bool pickUpOnce = true;
    bool canPickup;
    /// <summary>
    /// Lets the prompt be hidden once after leaving a trigger instead of every frame.
    /// </summary>
    bool _disablePromptOnce;

    protected override void Update()
    {
        // Pickups are allowed only while movement is enabled.
        canPickup = movementController.enabled;

        if(itemCollision != null)
        {
            actionPromptUI.gameObject.SetActive(true);
            _disablePromptOnce = false;
            actionPromptUI.text = InputKeyManager.IKM.PickupItem.ToString() + " to pickup";
            if (Input.GetKeyDown(InputKeyManager.IKM.PickupItem) && entity.IsOwner && canPickup && pickUpOnce)
            {
                AchievementManager.Instance.PickupDiamond();
                pickUpOnce = false;
                PickupItemEvent pickup = PickupItemEvent.Create();
                pickup.Player = ConnectionManager.Instance.localEntityController.entity;
                pickup.ItemID = itemCollision.GetComponent<ItemEntity>().m_itemID;
                pickup.ItemEntity = itemCollision.GetComponent<ItemEntity>().entity;
                pickup.Send();

                itemCollision.GetComponent<ItemEntity>().LocalPickup();
                StartCoroutine(PickUpOnceDelay(itemCollision.gameObject));
                // Cleared so the next frame hides the prompt, even though the item still exists
                // for 0.3 seconds.
                itemCollision = null;

                ConnectionManager.Instance.localEntityController.state.PlayerScore += DataManager.Instance.GetPlayerSavedData.GameSettings.PointsGrabDiamond;

                GameObject score_text = Instantiate(scoreTextEffect, transform.position, Quaternion.identity);
                score_text.GetComponent<UIPointsPopup>().textDisplay.text = "+" + DataManager.Instance.GetPlayerSavedData.GameSettings.PointsGrabDiamond.ToString();
                score_text.GetComponent<UIPointsPopup>().iconSprite.color = pickupStarColor;
                return;
            }
        }
        else if(_disablePromptOnce == false)
        {
            actionPromptUI.gameObject.SetActive(false);
            _disablePromptOnce = true;
        }
    }

    IEnumerator PickUpOnceDelay(GameObject item)
    {
        yield return new WaitForSeconds(0.3f);

        Destroy(item);

        pickUpOnce = true;
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.transform.tag == "Item")
        {
            if (!entity.IsOwner) { return; }

            // Only one item is tracked; entering a second trigger replaces the first.
            itemCollision = other;
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.transform.tag == "Item")
        {
            if (!entity.IsOwner) { return; }

            itemCollision = null;
        }
    }
}
