/*
 * Drives the local player's item use and reacts to item events from the network. Update reads the
 * use key and branches on the current item's name. Each branch applies the effect locally, sends a
 * PlayerItemActionEvent, or both, and then always starts the cooldown in PlayerItemManager. The
 * OnEvent handlers run on every client that receives these events; they spawn the shared visuals
 * or freeze the matching player. Aimed items take two steps: StartAimItem saves and changes the
 * camera, and a later left click calls LaunchAimedItem, which fires the item and restores the
 * camera.
 */
using System.Collections;
using System.Collections.Generic;
using JustActNatural.Core;
using JustActNatural.UI;
using JustActNatural.Networking;
using UnityEngine;
using Photon.Bolt;
using InPlainSight.Entity;
using UnityEngine.Rendering.PostProcessing;
using System.Linq;
using UnityEngine.Rendering;
using System;

public class PlayerItemAction : Photon.Bolt.GlobalEventListener
{
    /// <summary>
    /// Both vision coroutines put this profile on cameraVol and replace it with the stage's profile
    /// when they end.
    /// </summary>
    [SerializeField] public PostProcessProfile sniperVisionProf;

    [SerializeField] public PostProcessVolume cameraVol;
    [SerializeField] public HiderAssassinsAction hiderAssassinAction;

    [SerializeField] public GameObject smokeBomb;
    [SerializeField] public GameObject smokeBombSC;
    [SerializeField] public GameObject teleportEffect;
    [SerializeField] public GameObject boobyTrap;

    [SerializeField] public GameObject frostyBoyItem;
    /// <summary>
    /// Held model that StartAimItem spawns as a child of the player and UseFreezeRay detaches and
    /// launches; it is only set while aiming the freeze ray.
    /// </summary>
    private GameObject _frostyBoyInstance;
    [SerializeField] private GameObject _IcicleObject;

    public GameObject freezeZone;
    /// <summary>
    /// Freeze saves the movement speed here so it can restore it when the freeze ends.
    /// </summary>
    public float returnSpeed;
    public float dashSpeed;
    /// <summary>
    /// Guards Freeze, so a second freeze while one is running can't save the zeroed speed as the
    /// speed to restore.
    /// </summary>
    public bool isFrozen = false;
    public PlayerEffectsManager playerEffectsManager;

    public AudioClip smokeSFX;
    public AudioClip boobyTrapPlace;
    public enum PlayerType { Hider, Seeker };
    /// <summary>
    /// The freeze handling in OnEvent and Freeze only acts when this is Hider.
    /// </summary>
    public PlayerType myPlayerType = PlayerType.Hider;
    public delegate void LocalItemActionEvent();
    /// <summary>
    /// Raised at the start and end of both SniperVision and AssassinVision, so listeners get the
    /// same calls for either item.
    /// </summary>
    public static event LocalItemActionEvent SniperVisionActivated;
    public static event LocalItemActionEvent SniperVisionEnd;

    /// <summary>
    /// StartAimItem sets this and LaunchAimedItem clears it; while it is set, a left click in
    /// Update fires _aimedItem.
    /// </summary>
    bool _aimingItem = false;
    string _aimedItem;
    [SerializeField] private GameObject _aimUI;
    [SerializeField] private GameObject _aimBeam;
    [SerializeField] private Camera _playerCam;
    [SerializeField] private GameObject _cameraRig;
    /// <summary>
    /// Camera field of view and rig position saved before aiming, so LaunchAimedItem can put them
    /// back.
    /// </summary>
    Vector3 _camStartPivot;
    float _camPOV;

    // Update is called once per frame
    void Update()
    {
        //If player presses space, activate their item ability
        if (Input.GetKeyDown(InputKeyManager.IKM.UseItem) && PlayerItemManager.Instance.canUseItem && !PlayerItemManager.Instance.playerIsRespawning)
        {
            // Spectators can't use items; a missing SpectatorController counts as not spectating.
            if (SpectatorController.Instance == null || !SpectatorController.Instance.isSpectating)
            {
                ItemAction();
                // The event is created for every item but only sent by the branches that call
                // Send; the other items build their own event or act only locally.
                var _itemEvent = PlayerItemActionEvent.Create();
                _itemEvent.Item = PlayerItemManager.Instance.currentItem.name;

                if (_itemEvent.Item == "Item_ClothesClue")
                {
                    ClothesClueUse();
                }
                else if (_itemEvent.Item == "Item_Elimination")
                {
                    // Sends only the item name; the bots are removed in OnEvent on the server.
                    _itemEvent.Send();
                }
                else if (_itemEvent.Item == "Item_ClothesSwap")
                {
                    ClothesSwapUse();
                }
                else if (_itemEvent.Item == "Item_Teleport")
                {
                    Teleport();
                }
                else if (_itemEvent.Item == "Item_FreezeZone")
                {
                    PlayerFreezeUse();
                }
                else if (_itemEvent.Item == "Item_AssassinVision")
                {
                    StartCoroutine(AssassinVision());
                }
                else if (_itemEvent.Item == "Item_Icicle")
                {
                    // The icicle carries position, rotation and owner, so every client spawns the
                    // same projectile and OnTriggerEnter can let the owner's own icicle pass.
                    _itemEvent.PositionOfAction = gameObject.transform.position;
                    _itemEvent.Player = gameObject.GetComponentInParent<HiderEntity>().entity;
                    _itemEvent.RotationOfItem = gameObject.transform.eulerAngles;
                    SoundManager.Instance.Play(smokeSFX);
                    _itemEvent.Send();
                }
                else if (_itemEvent.Item == "Item_SniperVision")
                {
                    StartCoroutine(SniperVision());
                }

                else if (_itemEvent.Item == "Item_SmokeBomb")
                {
                    _itemEvent.PositionOfAction = gameObject.transform.position;
                    SoundManager.Instance.Play(smokeSFX);
                    _itemEvent.Send();
                }

                else if (_itemEvent.Item == "Item_SmokeBombShorterCooldown")
                {
                    _itemEvent.PositionOfAction = gameObject.transform.position;
                    SoundManager.Instance.Play(smokeSFX);
                    _itemEvent.Send();
                }
                else if (_itemEvent.Item == "Item_BoobyTrap")
                {
                    _itemEvent.PositionOfAction = gameObject.transform.position;
                    // OnEvent stores this player on the spawned trap as its owner.
                    _itemEvent.Player = gameObject.GetComponentInParent<HiderEntity>().entity;
                    SoundManager.Instance.Play(boobyTrapPlace);
                    _itemEvent.Send();
                }
                else if (_itemEvent.Item == "Item_FreezeRay")
                {
                    // Only enters aim mode; the ray fires on a later left click.
                    StartAimItem("Item_FreezeRay");
                }
                // Runs for every item, the freeze ray included before it is fired, so the cooldown
                // starts at activation.
                PlayerItemManager.Instance.ItemUsed(PlayerItemManager.Instance.currentItem.cooldownTime);
            }
        }

        // Aim mode stays on until a left click, which fires whichever item was aimed.
        if (_aimingItem && Input.GetMouseButtonDown(0))
        {
            LaunchAimedItem(_aimedItem);
        }
    }

    /// <summary>
    /// Empty hook that Update calls before every item dispatch.
    /// </summary>
    protected virtual void ItemAction()
    {

    }


    /// <summary>
    /// Runs on each client that receives an item event and builds that client's view of the effect
    /// from the event's fields.
    /// </summary>
    public override void OnEvent(PlayerItemActionEvent evnt)
    {
        var itemString = evnt.Item;

        switch (itemString)
        {
            case "Item_SmokeBomb":
                {
                    // Scavengers stages spawn the smokeBombSC prefab in place of the normal smoke
                    // bomb.
                    if (StageManager.Instance.stageType == StageManager.StageType.Scavengers)
                    {
                        Instantiate(smokeBombSC, evnt.PositionOfAction, Quaternion.identity);
                    }
                    else
                    {
                        Instantiate(smokeBomb, evnt.PositionOfAction, Quaternion.identity);
                    }
                }
                break;
            case "Item_SmokeBombShorterCooldown":
                {
                    if (StageManager.Instance.stageType == StageManager.StageType.Scavengers)
                    {
                        Instantiate(smokeBombSC, evnt.PositionOfAction, Quaternion.identity);
                    }
                    else
                    {
                        Instantiate(smokeBomb, evnt.PositionOfAction, Quaternion.identity);
                    }
                }
                break;
            case "Item_BoobyTrap":
                {
                    GameObject trap = Instantiate(boobyTrap, evnt.PositionOfAction, Quaternion.identity);
                    trap.GetComponent<ItemBoobyTrap>().owner = evnt.Player;
                }
                break;
            case "Item_Elimination":
                {
                    if (BoltNetwork.IsServer)
                    {
                        // Only the server removes bots, so each bot is destroyed once across the
                        // network.
                        var bots = (from x in BoltNetwork.Entities where x.StateIs<INpcState>() select x).ToList();

                        // Removes a quarter of the NPC entities, rounded: 12 bots gives 3, 3 bots
                        // gives RoundToInt(0.75) = 1, and 1 bot gives 0. The first ones in the
                        // entity list are taken.
                        var result = Mathf.RoundToInt(bots.Count() * 0.25f);
                        int count = 0;
                        foreach (var bot in bots)
                        {
                            if (count >= result)
                                break;
                            BoltNetwork.Destroy(bot.gameObject);
                            count++;
                        }
                    }
                }
                break;
            case "Item_FreezeZone":
                {
                    //if player is hider and owner is not this hider
                    if (myPlayerType == PlayerType.Hider &&
                        Vector3.Distance(evnt.PositionOfAction, transform.position) < 5f &&
                        evnt.Player != null &&
                        evnt.Player != GetComponentInParent<HiderEntity>().entity)
                    {
                        StopCoroutine(Freeze());
                        // Every hider within 5 units of the user, except the user, sees the zone
                        // and starts Freeze; Freeze itself only acts on the locally owned hider.
                        Instantiate(freezeZone, evnt.PositionOfAction, Quaternion.identity);
                        StartCoroutine(Freeze());
                    }
                }
                break;
            case "Item_Icicle":
                SoundManager.Instance.Play("SFX_Item_Icicle");
                // Spawns the icicle at the sender's position and rotation and tags it with its
                // owner for the trigger check.
                GameObject _ice = Instantiate(_IcicleObject, evnt.PositionOfAction, Quaternion.Euler(evnt.RotationOfItem));
                _ice.GetComponent<IcicleItem>().ownerEntity = evnt.Player;

                Debug.Log("Icicle Laucnhed here!");
                break;
            case "Item_FreezeRay":
                // Here Player is the hit target, not the shooter, so only that hider's instance
                // spawns the zone and freezes.
                if (evnt.Player == GetComponentInParent<HiderEntity>().entity)
                {
                    StopCoroutine(Freeze());
                    Instantiate(freezeZone, evnt.PositionOfAction, Quaternion.identity);
                    StartCoroutine(Freeze());
                }
                break;
            case "Item_Teleport":
                // The effect marks the departure point; the sound only plays for players within 10
                // units of it.
                Instantiate(teleportEffect, evnt.PositionOfAction, Quaternion.identity);
                if (Vector3.Distance(base.gameObject.transform.position, evnt.PositionOfAction) < 10f)
                {
                    SoundManager.Instance.Play("SFX_Item_Teleport");
                }
                break;
        }

        // Every receiving client shows the clue notice when ClothesClueUse sent the event with
        // ShowNotification set.
        if (evnt.ShowNotification && evnt.Item == "Item_ClothesClue")
        {
            UIGameManager.Instance.notificationManager.ShowNewNotification("seeker_clothesClue");
        }

    }
    public override void OnEvent(ClothesSwapEvent evnt)
    {
        // ClothesSwapUse sets this after applying the swap locally, so the next swap event
        // received here is skipped rather than applied and shown a second time.
        if (_clothesJustSwapped)
        {
            _clothesJustSwapped = false;
            return;
        }

        BoltEntity _clothesSwapTarget = evnt.TargetPlayer;

        _clothesSwapTarget.GetComponent<HiderEntity>().NewClothesSwap(evnt.NewHair, evnt.NewShirt);

        // Assassins and HeadHunters stages show no puff on the swapped player.
        if (StageManager.Instance.stageType != StageManager.StageType.Assassins && StageManager.Instance.stageType != StageManager.StageType.HeadHunters)
        {
            Vector3 _puffPos = new Vector3(_clothesSwapTarget.transform.position.x, _clothesSwapTarget.transform.position.y + 0.36f, _clothesSwapTarget.transform.position.z);
            Instantiate(playerEffectsManager.cloudBurstPS, _puffPos, Quaternion.identity);
        }
    }

    public override void OnEvent(RoundEndEvent evnt)
    {
        // Empties the shirt and hat IDs that ClothesClueUse draws from, so clues start fresh each
        // round.
        PlayerItemManager.Instance.playerShirts.Clear();
        PlayerItemManager.Instance.playerHats.Clear();
    }

    public override void OnEvent(RoundStartEvent evnt)
    {
    }



    void ClothesClueUse()
    {
        int _wearType = 0;

        // _wearType is fixed at 0, so the shirt list is the one used.
        if (_wearType == 0)
        {
            // Picks a random shirt ID, shows it, then removes it so later clues don't repeat it.
            // The list must not be empty: Range(0, 0) returns 0, and indexing an empty list
            // throws.
            int _wearItem = PlayerItemManager.Instance.playerShirts[UnityEngine.Random.Range(0, PlayerItemManager.Instance.playerShirts.Count)];
            PlayerItemManager.Instance.itemActionDisplay.DisplayClothesClue(_wearType, _wearItem);

            PlayerItemManager.Instance.playerShirts.Remove(_wearItem);
        }
        else
        {
            int _wearItem = PlayerItemManager.Instance.playerHats[UnityEngine.Random.Range(0, PlayerItemManager.Instance.playerHats.Count)];
            PlayerItemManager.Instance.itemActionDisplay.DisplayClothesClue(_wearType, _wearItem);

            PlayerItemManager.Instance.playerHats.Remove(_wearItem);
        }

        // A separate event carrying only the name and ShowNotification lets the other clients show
        // the clue notice.
        PlayerItemActionEvent _itemEvent = PlayerItemActionEvent.Create();
        _itemEvent.Item = "Item_ClothesClue";
        _itemEvent.ShowNotification = true;
        _itemEvent.Send();
    }

    bool _clothesJustSwapped = false;

    public void ClothesSwapUse(bool _countTowardsAchievement = true)
    {
        //Clothes swap randomizer
        int _randomHair = UnityEngine.Random.Range(0, StageManager.Instance.stageHair.Count);
        // The hair and shirt indices come from the stage's lists; Range with int bounds never
        // returns Count.
        int _randomShirt = UnityEngine.Random.Range(0, StageManager.Instance.stageShirts.Count);

        // The puff spawns 0.36 units above the player, at the same offset used by the swap event
        // handler.
        Vector3 _puffPos = new Vector3(transform.position.x, transform.position.y + 0.36f, transform.position.z);
        Instantiate(playerEffectsManager.cloudBurstPS, _puffPos, Quaternion.identity);
        SoundManager.Instance.Play("SFX_CHAR_HiderClothesSwap");

        GetComponent<HiderEntity>().NewClothesSwap(_randomHair, _randomShirt);
        // Makes this instance's OnEvent ignore the next swap event it receives, the one sent
        // below.
        _clothesJustSwapped = true;

        if (_countTowardsAchievement)
        {
            AchievementManager.Instance._masterOfDisguiseCounter++;

            // Unlocks after the tenth counted swap, when the counter passes 9; passing false
            // changes clothes without counting.
            if (AchievementManager.Instance._masterOfDisguiseCounter > 9)
            {
                AchievementManager.UnlockAchievement("ACH_MASTEROFDISGUISE");
            }
        }

        var _swapEvent = ClothesSwapEvent.Create();
        _swapEvent.TargetPlayer = GetComponent<HiderEntity>().entity;
        _swapEvent.NewHair = _randomHair;
        _swapEvent.NewShirt = _randomShirt;
        _swapEvent.Send();
    }

    public IEnumerator SniperVision()
    {
        //Play sci-fi zap sound
        SoundManager.Instance.Play("SFX_Item_VisionChange");
        //Activate the more accurate aiming of their camera
        GetComponent<WatcherShootingController>().isSniperVisionEnabled = true;

        //enable the PP object wrapping the seeker player
        cameraVol.profile = sniperVisionProf;

        //Activate the related SniperVision event on local clients
        if (SniperVisionActivated != null)
        {
            SniperVisionActivated();
        }

        //wait 8 seconds for the item duration
        yield return new WaitForSeconds(8f);

        //disable aim tracking
        GetComponent<WatcherShootingController>().isSniperVisionEnabled = false;

        //return to regular PP profile
        cameraVol.profile = StageManager.Instance.stageProfile;

        if (SniperVisionEnd != null)
        {
            SniperVisionEnd();
        }
    }

    public IEnumerator AssassinVision()
    {
        //Play sci-fi zap sound
        SoundManager.Instance.Play("SFX_Item_VisionChange");

        //enable the PP object wrapping the seeker player
        cameraVol.profile = sniperVisionProf;

        // Vision is switched on in both the movement controller and hiderAssassinAction, and both
        // are switched off together after 8 seconds.
        GetComponent<PlayerMovementController>().assassinVisionEnabled = true;
        hiderAssassinAction.isAssassinVisonEnabled = true;

        //Activate the related SniperVision event on local clients
        if (SniperVisionActivated != null)
        {
            SniperVisionActivated();
        }

        //wait 8 seconds for the item duration
        yield return new WaitForSeconds(8f);

        //disable assassin vision
        GetComponent<PlayerMovementController>().assassinVisionEnabled = false;
        hiderAssassinAction.isAssassinVisonEnabled = false;

        //return to regular PP profile
        cameraVol.profile = StageManager.Instance.stageProfile;

        if (SniperVisionEnd != null)
        {
            SniperVisionEnd();
        }
    }

    private void PlayerFreezeUse()
    {
        SoundManager.Instance.Play("SFX_Item_FreezeZone");
        var _itemEvent = PlayerItemActionEvent.Create();
        _itemEvent.Item = "Item_FreezeZone";
        // The user is sent as Player so receivers leave the user unfrozen; the zone spawned below
        // shows the effect on this client.
        _itemEvent.Player = gameObject.GetComponentInParent<HiderEntity>().entity;
        _itemEvent.ShowNotification = false;
        _itemEvent.PositionOfAction = gameObject.transform.position;
        _itemEvent.Send();
        Instantiate(freezeZone, transform.position, Quaternion.identity);
        Debug.Log("Freeze Item sent");
    }

    /// <summary>
    /// Default length is 5 seconds. Only the hider that owns this entity changes its own speed and
    /// its StatusEffect state; other instances do nothing.
    /// </summary>
    public IEnumerator Freeze(float time = 5f)
    {
        //Local Client Authority Check
        if (myPlayerType == PlayerType.Hider && GetComponent<HiderEntity>().entity.IsOwner)
        {
            if (!isFrozen)
            {
                AchievementManager.Instance.PlayerFrozen();

                GetComponent<HiderEntity>().state.StatusEffect = "Frozen";
                isFrozen = true;
                playerEffectsManager.ChangeColorTemperature();
                // Saves the current max speed and sets it to 0; the isFrozen guard stops a second
                // freeze from saving 0 here.
                returnSpeed = GetComponent<PlayerMovementController>().playerMaxHorizontalSpeed;
                GetComponent<PlayerMovementController>().playerMaxHorizontalSpeed = 0f;

                yield return new WaitForSeconds(time);

                isFrozen = false;
                GetComponent<PlayerMovementController>().playerMaxHorizontalSpeed = returnSpeed;

                GetComponent<HiderEntity>().state.StatusEffect = "";
            }

        }

    }

    private void Teleport()
    {
        // Sends the event from the old position first, so others see the effect where the player
        // left.
        Vector3 targetPos = StageManager.Instance.GetRandomNavMeshPoint();
        var _itemEvent = PlayerItemActionEvent.Create();
        _itemEvent.Item = "Item_Teleport";
        _itemEvent.Player = gameObject.GetComponentInParent<HiderEntity>().entity;
        _itemEvent.ShowNotification = false;
        _itemEvent.PositionOfAction = gameObject.transform.position;
        _itemEvent.Send();
        SoundManager.Instance.Play("SFX_Item_Teleport");
        // Rerolls random nav mesh points until one is at least 10 units from the current position.
        while (Vector3.Distance(base.gameObject.transform.position, targetPos) < 10f)
        {
            targetPos = StageManager.Instance.GetRandomNavMeshPoint();
        }
        // The movement controller is disabled while the transform is set directly, then enabled
        // again.
        GetComponent<PlayerMovementController>().enabled = false;
        gameObject.transform.position = targetPos;
        Instantiate(teleportEffect, transform.position, Quaternion.identity);
        GetComponent<PlayerMovementController>().enabled = true;
    }

    private void StartAimItem(string _itemName)
    {
        _camPOV = _playerCam.fieldOfView;
        _camStartPivot = _cameraRig.transform.localPosition;

        _aimingItem = true;
        _aimedItem = _itemName;
        _aimUI.SetActive(true);
        // Zooms to a field of view of 70 and moves the camera rig to a fixed local offset while
        // aiming.
        _playerCam.fieldOfView = 70f;
        _cameraRig.transform.localPosition = new Vector3(1.6f, 1.3f, 1f);
        _aimBeam.SetActive(true);
        if (_itemName == "Item_FreezeRay")
        {
            // The freeze ray spawns a held model, parented to the player at a fixed local offset,
            // which UseFreezeRay launches.
            _frostyBoyInstance = Instantiate(frostyBoyItem, transform);
            _frostyBoyInstance.transform.localPosition = new Vector3(1f, 0.443f, -0.163f);
        }
    }

    private void LaunchAimedItem(string _itemName)
    {
        // Any other aimed item only leaves aim mode.
        if (_itemName == "Item_FreezeRay")
        {
            UseFreezeRay();
        }

        _aimingItem = false;
        _aimUI.SetActive(false);

        _playerCam.fieldOfView = _camPOV;
        _cameraRig.transform.localPosition = _camStartPivot;
        _aimBeam.SetActive(false);
    }

    private void UseFreezeRay()
    {
        // Bit masks for layers 9 and 8 (512 | 256 = 768), so the ray only hits colliders on those
        // two layers.
        int layerMask = 1 << 9;
        int npcMask = 1 << 8;

        layerMask = layerMask | npcMask;

        RaycastHit hit;

        if (Physics.Raycast(_playerCam.transform.position, _playerCam.transform.forward, out hit, Mathf.Infinity, layerMask))
        {
            Debug.Log("FREEZE RAY HIT SOMETHING!" + hit.transform.tag + hit.transform.gameObject.name);
            // Only hits tagged Bread or Player send the freeze, and the hit object needs a
            // HiderEntity in its parents.
            if (hit.transform.tag == "Bread" || hit.transform.tag == "Player")
            {
                var _itemEvent = PlayerItemActionEvent.Create();
                _itemEvent.Item = "Item_FreezeRay";
                _itemEvent.Player = hit.transform.GetComponentInParent<HiderEntity>().entity;
                _itemEvent.ShowNotification = false;
                _itemEvent.PositionOfAction = gameObject.transform.position;
                _itemEvent.Send();
                // The zone spawns at the shooter's position, not the target's.
                Instantiate(freezeZone, transform.position, Quaternion.identity);
            }
            // Unparents the held model so it flies freely, then launches it at the hit object's
            // position, or 100 units along the camera's forward on a miss.
            _frostyBoyInstance.transform.parent = null;
            _frostyBoyInstance.GetComponent<LaunchableItem>().Launch(hit.transform.position);
        }
        else
        {
            _frostyBoyInstance.transform.parent = null;
            _frostyBoyInstance.GetComponent<LaunchableItem>().Launch(_playerCam.transform.position + _playerCam.transform.forward * 100f);
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        // An icicle from another player freezes this one and is destroyed on contact; the owner's
        // own icicle passes through.
        if (other.tag == "Icicle" && other.GetComponent<IcicleItem>().ownerEntity != GetComponentInParent<HiderEntity>().entity)
        {
            StopCoroutine(Freeze());
            Debug.Log("Icicle Collision!");
            StartCoroutine(Freeze());
            Destroy(other.gameObject);
        }
    }

}
