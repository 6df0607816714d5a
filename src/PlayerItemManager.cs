/*
 * Holds the local player's item and its cooldown as one shared instance that PlayerItemAction
 * reads and calls. ItemUsed and RoundStartCooldown start a Cooldown tick that repeats every
 * second, counts up to the item's cooldown time, sets canUseItem and stops itself. Round events
 * from NetworkGameManager disable the item at round end and restart the cooldown at round start.
 * The shirt and hat ID lists feed the clothes clue.
 */
using System.Collections.Generic;
using JustActNatural.Core;
using JustActNatural.UI;
using JustActNatural.Networking;
using UnityEngine;

public class PlayerItemManager : MonoBehaviour
{
    public Item currentItem;
    public static PlayerItemManager Instance;
    public UIItemActionDisplay itemActionDisplay;
    public bool canUseItem = false;
    public float itemCooldown = 0;
    public bool playerIsRespawning = false;

    public List<int> playerShirts;
    public List<int> playerHats;
    public float _cooldownCounter = 0;

    void Awake()
    {
        // The first instance survives scene loads; later ones destroy this component.
        if (Instance == null)
        {
            Instance = this;
            DontDestroyOnLoad(this);
        }
        else
        {
            //if instance exists, destroy new ones to ensure they are a singleton
            Destroy(this);
        }
    }

    void Start()
    {
        NetworkGameManager.LocalRoundEndEvent += RoundEndDisableItem;

        NetworkGameManager.LocalRoundStartEvent += RoundStartCooldown;
    }

    public void ItemUsed(float _itemCooldownTime)
    {
        itemCooldown = _itemCooldownTime;
        _cooldownCounter = 0f;
        canUseItem = false;
        // The first tick runs at once, then one tick follows each second.
        InvokeRepeating("Cooldown", 0f, 1f);
    }

    void Cooldown()
    {
        // Counts whole seconds: with a 3-second cooldown, the ticks at 0, 1 and 2 raise the
        // counter to 3, and the tick at 3 enables the item. A 2.5-second cooldown also waits for
        // the tick at 3.
        if (_cooldownCounter < itemCooldown)
        {
            _cooldownCounter++;
        }
        else
        {
            canUseItem = true;
            _cooldownCounter = 0f;
            // Cancels every pending Invoke on this component, which ends the repeating tick.
            CancelInvoke();
        }
    }

    void RoundEndDisableItem()
    {
        canUseItem = false;
    }

    public void RoundStartCooldown()
    {
        playerIsRespawning = false;

        itemCooldown = currentItem.cooldownTime;

        if (currentItem.hasBeginningCooldown)
        {
            canUseItem = false;
            _cooldownCounter = 0f;
        }
        else
        {
            // Starting the counter at the cooldown makes the first, immediate tick enable the
            // item.
            _cooldownCounter = itemCooldown;
        }

        // Clears any running tick so only one counts at a time.
        CancelInvoke();
        InvokeRepeating("Cooldown", 0f, 1f);
    }

    public void ClearClothesData()
	{
        Debug.Log("Clothes data cleared");
        playerShirts.Clear();
        playerHats.Clear();
    }

	public void AddClothes(int hatID, int shirtID)
	{
        playerHats.Add(hatID);
        playerShirts.Add(shirtID);
	}

    public void RemoveClothes(int hatID, int shirtID)
	{
		// Removes one matching ID from each list; IDs that aren't there are ignored.
		if (playerHats.Contains(hatID))
		{
            playerHats.Remove(hatID);
		}
		if (playerShirts.Contains(shirtID))
		{
            playerShirts.Remove(shirtID);
		}
    }

    void OnDestroy()
    {
        NetworkGameManager.LocalRoundEndEvent -= RoundEndDisableItem;
        NetworkGameManager.LocalRoundStartEvent -= RoundStartCooldown;
    }
}
