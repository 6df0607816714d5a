/*
 * Gives the hider a dagger throw on a cooldown, plus a death and respawn cycle. A repeating
 * 0.1-second invoke fills _assassinStabDelay toward 100. Once it is full, Update shows the prompt
 * and lets the owning client click to run ThrowDagger. ThrowDagger raycasts from the camera,
 * scores the hit, sends a ShootEvent and restarts the cooldown. Die and the RespawnDelay coroutine
 * share _isDead, which blocks both throwing and item pickups until the respawn ends. Touching an
 * Item-tagged trigger sends a pickup event and adds one point.
 */
using Photon.Bolt.Events;
using UnityEngine.UI;
using UnityEngine;
using JustActNatural.Core;
using InPlainSight.Entity;
using System.Collections;
using Photon.Bolt;
using JustActNatural.Networking;
using UnityEngine.Rendering.PostProcessing;
using TMPro;

public class HiderAssassinsAction : HiderGameAction
{
    [SerializeField]
    private Image _assassinKnifeIcon;
    [SerializeField]
    private Image _assassinateCooldownBar;
    [SerializeField]
    private GameObject missedShotPS;
    [SerializeField]
    private GameObject cameraRig;
    public PostProcessVolume cameraVol;
    public PostProcessProfile deadProf;
    public Transform parentPosition;
    public GameObject respawnTimerDisplay;
    public TextMeshProUGUI respawnCountdownText;
    /// <summary>
    /// Set by Die and cleared only at the end of RespawnDelay; with permadeath on it stays true.
    /// </summary>
    private bool _isDead;
    /// <summary>
    /// Selects the layer-masked raycast in ThrowDagger.
    /// </summary>
    public bool isAssassinVisonEnabled;
    /// <summary>
    /// Cooldown progress; 100 or more means a throw is ready. Each AssassinCooldown tick adds 3.
    /// </summary>
    private float _assassinStabDelay;

    protected override void Start()
    {
        base.Start();

        playerCam.fieldOfView = 70;

        cameraRig.transform.localPosition = new Vector3(1.6f, 1.3f, 1.4f);

        // Starts the cooldown from 0, so the first dagger is ready after about 3.4 seconds of
        // ticks.
        InvokeRepeating("AssassinCooldown", 0, 0.1f);
    }

    protected override void Update()
    {
        // Maps the 0 to 100 cooldown onto the bar's 0 to 1 fill; the last tick can push it to 102,
        // which Image clamps to a full bar.
        _assassinateCooldownBar.fillAmount = _assassinStabDelay / 100f;

        // Runs on every copy, but only the owner can throw; the prompt stays hidden while dead
        // even with a full cooldown.
        if(_assassinStabDelay >= 100 && !_isDead)
        {
            actionPromptUI.gameObject.SetActive(true);
            actionPromptUI.text = "Click to Throw Dagger";

            if(Input.GetMouseButtonDown(0) && entity.IsOwner) { ThrowDagger(); }
        }
        else
        {
            actionPromptUI.gameObject.SetActive(false);
        }
    }

    public void ThrowDagger()
    {
        SoundManager.Instance.Play("SFX_DaggerThrow");

        // Bit masks for layers 9 and 8, used only when assassin vision is on.
        int _playerLayer = 1 << 9;
        int _triggerLayer = 1 << 8;
        int layerMask = _playerLayer | _triggerLayer;

        if (!isAssassinVisonEnabled)
        {
            // Without vision the ray uses the default layers, so any collider in front of the
            // camera can stop it.
            if (Physics.Raycast(playerCam.transform.position, playerCam.transform.forward, out RaycastHit hit))
            {
                // Created before the tag check so one event is sent for every hit; only the Player
                // branch sets IsPlayer and Shooter, and a miss leaves Target unset.
                ShootEvent shoot = ShootEvent.Create();

                if (hit.transform.gameObject.tag == "NPC")
                {
                    shoot.Target = hit.transform.GetComponent<NPCEntityController>().entity;

                    hit.transform.GetComponent<NPCEntityController>().OnLocalShot(transform, DataManager.Instance.GetPlayerSavedData.GameSettings.PointsLostShotNPC);

                    // Adds the configured NPC value to the local player's networked score; whether
                    // that raises or lowers it depends on the value in the settings.
                    ConnectionManager.Instance.localEntityController.state.PlayerScore += DataManager.Instance.GetPlayerSavedData.GameSettings.PointsLostShotNPC;
                }
                else if(hit.transform.tag == "Player")
                {
                    AchievementManager.Instance.AssassinatePlayer(isAssassinVisonEnabled);

                    ConnectionManager.Instance.localEntityController.state.PlayerScore += DataManager.Instance.GetPlayerSavedData.GameSettings.PointsAssassinKill;

                    shoot.IsPlayer = true;
                    shoot.Shooter = ConnectionManager.Instance.localEntityController.entity;
                    shoot.Target = hit.transform.gameObject.GetComponent<HiderEntity>().entity;
                }
                else
                {
                    // Any other tag counts as a miss and spawns the effect at the impact point.
                    Instantiate(missedShotPS, hit.point, Quaternion.identity);
                }

                shoot.Send();
            }
        }
        else
        {
            // With vision on, only colliders on layers 9 and 8 can be hit, so other geometry does
            // not block the dagger.
            if (Physics.Raycast(playerCam.transform.position, playerCam.transform.forward, out var hit, float.PositiveInfinity, layerMask))
            {
                ShootEvent shoot = ShootEvent.Create();

                if (hit.transform.gameObject.tag == "NPC")
                {
                    shoot.Target = hit.transform.GetComponent<NPCEntityController>().entity;

                    hit.transform.GetComponent<NPCEntityController>().OnLocalShot(transform, DataManager.Instance.GetPlayerSavedData.GameSettings.PointsLostShotNPC);

                    ConnectionManager.Instance.localEntityController.state.PlayerScore += DataManager.Instance.GetPlayerSavedData.GameSettings.PointsLostShotNPC;
                }
                else if (hit.transform.tag == "Player")
                {
                    AchievementManager.Instance.AssassinatePlayer(isAssassinVisonEnabled);

                    ConnectionManager.Instance.localEntityController.state.PlayerScore += DataManager.Instance.GetPlayerSavedData.GameSettings.PointsAssassinKill;

                    shoot.IsPlayer = true;
                    shoot.Shooter = ConnectionManager.Instance.localEntityController.entity;
                    shoot.Target = hit.transform.gameObject.GetComponent<HiderEntity>().entity;
                }
                else
                {
                    Instantiate(missedShotPS, hit.point, Quaternion.identity);
                }

                shoot.Send();
            }
        }

        // The cooldown restarts whether or not the ray hit anything. CancelInvoke first stops any
        // running AssassinCooldown, so two invokes never stack.
        _assassinStabDelay = 0;
        CancelInvoke();
        InvokeRepeating("AssassinCooldown", 0, 0.1f);
    }

    private void AssassinCooldown()
    {
        // Traced from 0: 33 ticks reach 99, the 34th makes it 102, and the next tick turns the
        // icon white and stops the invoke.
        if (_assassinStabDelay < 100)
        {
            _assassinKnifeIcon.color = Color.gray;
            _assassinStabDelay += 3;
        }
        else
        {
            _assassinKnifeIcon.color = Color.white;
            CancelInvoke();
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.transform.tag == "Item")
        {
            // Only the owner scores, so each touch is counted once across clients.
            if(!entity.IsOwner) { return; }

            if (_isDead) { return; }

            PickupItemEvent pickup = PickupItemEvent.Create();
            pickup.Player = ConnectionManager.Instance.localEntityController.entity;
            pickup.ItemID = other.GetComponent<ItemEntity>().m_itemID;
            pickup.ItemEntity = other.GetComponent<ItemEntity>().entity;
            pickup.Send();

            other.GetComponent<ItemEntity>().LocalPickup();

            ConnectionManager.Instance.localEntityController.state.PlayerScore += 1;

            GameObject score_text = Instantiate(scoreTextEffect, other.transform.position, Quaternion.identity);
            score_text.GetComponent<UIPointsPopup>().textDisplay.text = "+1";
            score_text.GetComponent<UIPointsPopup>().iconSprite.color = pickupStarColor;

            // Clients drop their copy at once; the server keeps its copy here.
            if (!BoltNetwork.IsServer)
            {
                Destroy(other.gameObject);
            }
        }
    }

    public void Die()
    {
        _isDead = true;

        // With permadeath the player stays dead: no respawn starts and _isDead is never cleared.
        if (DataManager.Instance.GetPlayerSavedData.GameSettings.assassinsPermadeath == false)
        {
            cameraVol.profile = deadProf;
            state.StatusEffect = "Invisible";
            // Started by name, so the string must match the coroutine's method name.
            StartCoroutine("RespawnDelay");
            PlayerItemManager.Instance.playerIsRespawning = true;
        }
    }

    IEnumerator RespawnDelay()
    {
        respawnTimerDisplay.SetActive(true);
        // Decremented before display, so the text shows 9 down to 0 while ten one-second waits
        // pass.
        int _timeLeft = 10;

        while (_timeLeft > 0)
        {
            _timeLeft--;
            respawnCountdownText.text = _timeLeft.ToString();

            yield return new WaitForSeconds(1);
        }

        // After the wait, restores the player: clothes swap with false, a random nav mesh
        // position, the stage's post-process profile, a cleared status, and the dead and
        // respawning flags reset.
        GetComponentInParent<PlayerItemAction>().ClothesSwapUse(false);
        parentPosition.position = StageManager.Instance.GetRandomNavMeshPoint();
        cameraVol.profile = StageManager.Instance.stageProfile;
        state.StatusEffect = "";
        ConnectionManager.Instance.localEntityController.state.PlayerIsDead = false;
        respawnTimerDisplay.SetActive(false);
        _isDead = false;
        PlayerItemManager.Instance.playerIsRespawning = false;
    }
}
