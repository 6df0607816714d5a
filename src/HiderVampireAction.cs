/*
 * Runs a hider playing as a vampire. Health drains once per real second, and reaching zero calls
 * Die, which starts a ten-second respawn unless permadeath is set. Update refills a bite cooldown
 * bar; when the bite is ready and the vampire is alive, a click from the owning player calls Bite.
 * Bite raycasts from the camera, scores NPC or player hits and sends a ShootEvent. Touching an
 * Item trigger picks the item up over the network for a point. The _isDead flag gates biting,
 * pickups and the setter's call to Die, and only RespawnDelay clears it.
 */
using InPlainSight.Entity;
using JustActNatural.Core;
using JustActNatural.Networking;
using Photon.Bolt;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class HiderVampireAction : HiderGameAction
{
    [SerializeField]
    Image _assassinKnifeIcon;
    [SerializeField]
    Image _biteCooldownBar;
    [SerializeField]
    GameObject missedShotPS;
    [SerializeField]
    GameObject cameraRig;

    public float HealthLostPerSecond = 0.1f;
    public float BiteCooldownSecs = 1f;

    //Vampire death related settings--------
    public UnityEngine.Rendering.PostProcessing.PostProcessVolume cameraVol;
    public UnityEngine.Rendering.PostProcessing.PostProcessProfile deadProf;
    public Transform parentPosition;
    public GameObject respawnTimerDisplay;
    public TMPro.TextMeshProUGUI respawnCountdownText;

    /// <summary>
    /// When true, Bite's raycast only hits layers 8 and 9, and a player hit counts as an
    /// assassination for the achievement; when false it uses the default raycast layers and
    /// unlimited range.
    /// </summary>
    public bool isAssassinVisonEnabled;

    /// <summary>
    /// Health starts at MaxHealth; any value at or below zero triggers Die on the next write.
    /// </summary>
    public float MaxHealth;
    /// <summary>
    /// Backing field that Start and RespawnDelay write directly to restore MaxHealth without going
    /// through the setter's death check.
    /// </summary>
    float _health;
    public float Health
    {
        get { return _health; }
        set 
        {
            _health = value;
            //only allow vampire to be killed ONCE
            if(_health <= 0f && !_isDead)
            {
                Die();
            }
        }
    }
    /// <summary>
    /// Set by Die and cleared only at the end of RespawnDelay; with permadeath on it stays set, so
    /// Update hides the prompt and Bite and pickups do nothing for the rest of this object's life.
    /// </summary>
    bool _isDead;
    /// <summary>
    /// Seconds since the last bite, counted up to BiteCooldownSecs; it starts at zero, so even the
    /// first bite waits a full cooldown.
    /// </summary>
    float _biteCooldownLerpTime;

    protected override void Start()
    {
        base.Start();
        //adjustments to FOV
        playerCam.fieldOfView = 70f;
        cameraRig.transform.localPosition = new Vector3(1.6f, 1.3f, 1.4f);
        // Written to the field, not the property, so a MaxHealth of zero or less does not call Die
        // here.
        _health = MaxHealth;
        // The drain keeps running while dead; at zero it stops writing, because the clamped value
        // equals the current one.
        StartCoroutine(LoseHealthOverTimeCo());
    }
    IEnumerator LoseHealthOverTimeCo()
    {
        while (Application.isPlaying)
        {
            // Real-time wait, so the drain ignores Time.timeScale, unlike the scaled one-second
            // steps in RespawnDelay.
            yield return new WaitForSecondsRealtime(1f);
            //note, cannot use local Health variable; Must pass the getter
            float localVal = this.Health;
            // With MaxHealth 1 and the default loss of 0.1, health falls by 0.1 each tick and
            // reaches zero after about ten ticks; Max turns any float overshoot into exactly zero.
            localVal -= HealthLostPerSecond;
            //lowest local val is 0f
            localVal = Mathf.Max(localVal, 0f);
            //setter can't take the value twice
            if (this.Health != localVal) 
            {
                // Only a changed value goes through the setter, so once health sits at zero it is
                // not rewritten every second.
                this.Health = localVal;
            }
        }
        yield break;
    }
    protected override void Update()
    {
        // The bar only updates while cooling down; once ready, the counter is pinned at
        // BiteCooldownSecs and this stays true until Bite resets it.
        bool isBitable = _biteCooldownLerpTime >= BiteCooldownSecs;
        if (!isBitable)
        {
            _biteCooldownLerpTime += Time.deltaTime;
            // The ratio is the fill fraction: with BiteCooldownSecs 1 and 0.5 s elapsed the bar is
            // half full, and Lerp clamps the ratio to 1 once elapsed time passes the cooldown.
            float LerpVal = Mathf.Lerp(0f, 1f, _biteCooldownLerpTime / BiteCooldownSecs);
            
            // Snapping near 1 makes the bite usable in the same frame the bar fills, and pinning
            // the counter keeps the check above true next frame.
            if(LerpVal >= 0.999f)
            {
                LerpVal = 1f;
                isBitable = true;
                _biteCooldownLerpTime = BiteCooldownSecs;
            }

            _biteCooldownBar.fillAmount =LerpVal;
        }

        // The prompt is hidden whenever the vampire is dead or cooling down, including the whole
        // respawn countdown.
        if (isBitable && !_isDead)
        {
            _assassinKnifeIcon.color = Color.white;
            actionPromptUI.gameObject.SetActive(true);
            actionPromptUI.text = "Click to Bite";

            if (Input.GetMouseButtonDown(0))
            {
                // Input is read on every client's copy of this object, so the owner check keeps
                // remote copies from biting.
                if (entity.IsOwner)
                {
                    Bite();
                }
            }
        }
        else
        {
            _assassinKnifeIcon.color = Color.gray;
            actionPromptUI.gameObject.SetActive(false);
        }
    }

    public void Bite()
    {
        if (_isDead) { return; }

        // The cooldown restarts before the raycast, so a miss still spends the bite.
        _biteCooldownLerpTime = 0f;

        SoundManager.Instance.Play("SFX_DaggerThrow");

        // Layer 9 and layer 8 bits give 512 | 256 = 768, used only when assassin vision limits the
        // raycast.
        int hiderMask = (1 << 9);

        int npcMask = (1 << 8);

        //merge all masks
        int finalMask = hiderMask | npcMask;

        RaycastHit hit;
        bool didHit;
        if (!isAssassinVisonEnabled)
        {
            didHit = Physics.Raycast(playerCam.transform.position, playerCam.transform.forward, out hit);
        }
        else
        {
            didHit = Physics.Raycast(playerCam.transform.position, playerCam.transform.forward, out hit, Mathf.Infinity, finalMask);
        }

        // A ShootEvent is sent for every hit, including the miss-effect branch where no target is
        // set; nothing is sent when the ray hits nothing.
        if (didHit)
        {
            ShootEvent evnt = ShootEvent.Create();
            //check type of tag
            if (hit.transform.gameObject.tag == "NPC")
            {
                // The NPC goes to other peers through evnt.Target and is handled locally at once
                // through OnLocalShot, which gets the same points setting that is added to the
                // local score.
                evnt.Target = hit.transform.GetComponent<NPCEntityController>().entity;

                hit.transform.GetComponent<NPCEntityController>().OnLocalShot(transform, DataManager.Instance.GetPlayerSavedData.GameSettings.PointsLostShotNPC);
                //temp to add positive score on tag npcs
                ConnectionManager.Instance.localEntityController.state.PlayerScore += DataManager.Instance.GetPlayerSavedData.GameSettings.PointsLostShotNPC;
            }
            else if (hit.transform.tag == "Player")
            {
                //if vision is on, then its an assassination
                AchievementManager.Instance.AssassinatePlayer(isAssassinVisonEnabled);
                //send bonus score as well
                ConnectionManager.Instance.localEntityController.state.PlayerScore += DataManager.Instance.GetPlayerSavedData.GameSettings.PointsAssassinKill;
                // Only the player branch sets IsPlayer and Shooter; the NPC branch leaves them at
                // their event defaults.
                evnt.IsPlayer = true;
                evnt.Shooter = ConnectionManager.Instance.localEntityController.entity;
                evnt.Target = hit.transform.gameObject.GetComponent<HiderEntity>().entity;
            }
            else
            {
                // Any other surface only spawns the miss effect at the hit point.
                GameObject shot = Instantiate(missedShotPS, hit.point, Quaternion.identity);

            }
            evnt.Send();
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        // Non-items and remote copies leave first, and a dead vampire cannot collect.
        if(other.transform.tag != "Item") { return; }
        if (!entity.IsOwner) { return; }
        if (_isDead) { return; }

        // The event tells other peers about the pickup, while LocalPickup and the +1 score apply
        // it on this client at once.
        PickupItemEvent evnt = PickupItemEvent.Create();
        evnt.Player = ConnectionManager.Instance.localEntityController.entity;
        evnt.ItemID = other.GetComponent<ItemEntity>().m_itemID;

        evnt.ItemEntity = other.GetComponent<ItemEntity>().entity;
        evnt.Send();

        other.GetComponent<ItemEntity>().LocalPickup();

        ConnectionManager.Instance.localEntityController.state.PlayerScore += 1;

        GameObject popup = Instantiate(scoreTextEffect, other.transform.position, Quaternion.identity);
        popup.GetComponent<UIPointsPopup>().textDisplay.text = "+1";
        popup.GetComponent<UIPointsPopup>().iconSprite.color = pickupStarColor;

        //truly destroy the object if you are not the server
        if (!Photon.Bolt.BoltNetwork.IsServer)
        {
            // Only non-server clients destroy the item here; on the server this method leaves it
            // in place.
            Destroy(other.gameObject);
        }
    }

    public void Die()
    {
        if (_isDead) { return; }

        _isDead = true;

        // With permadeath enabled only _isDead is set and no respawn is scheduled, so the vampire
        // stays dead.
        if(!DataManager.Instance.GetPlayerSavedData.GameSettings.assassinsPermadeath)
        {
            cameraVol.profile = deadProf;
            state.StatusEffect = "Invisible";
            StartCoroutine(RespawnDelay());

            // Cleared again at the end of RespawnDelay.
            PlayerItemManager.Instance.playerIsRespawning = true;
        }
    }

    IEnumerator RespawnDelay()
    {
        respawnTimerDisplay .SetActive(true);

        // The pre-decrement shows 9 first: the text reads 9, 8, down to 0, each held for one
        // scaled second, so the respawn takes ten seconds in all.
        int _timeLeft = 10;
        while (_timeLeft > 0)
        {
            respawnCountdownText.text = (--_timeLeft).ToString();
            yield return new WaitForSeconds(1.0f);
        }
    
        //reset clothes too
        GetComponentInParent<PlayerItemAction>().ClothesSwapUse(false);
        // Moves parentPosition, not this transform, to a random point from StageManager.
        parentPosition.position = StageManager.Instance.GetRandomNavMeshPoint();
        cameraVol.profile = StageManager.Instance.stageProfile;
        state.StatusEffect = "";

        respawnTimerDisplay.SetActive(false);
        // The field is set directly and before _isDead is cleared, so restoring health never goes
        // through the setter.
        _health = MaxHealth;
        _isDead = false;

        PlayerItemManager.Instance.playerIsRespawning = false;

        ConnectionManager.Instance.localEntityController.state.PlayerIsDead = false;
    }
}
