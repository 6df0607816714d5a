using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Photon.Bolt;
using TMPro;
using UnityEngine.UI;
using UnityEngine.Rendering.PostProcessing;
using DG.Tweening;
using JustActNatural.Networking;
using JustActNatural.Core;
using InPlainSight.Entity;

public class HiderHeadHunters : HiderGameAction
{
    private int _timeBetweenPoints = 2;
    public ScavengersHitBehavior hitBehavior;
    public Collider weaponCollider;
    public Transform parentPosition;
    public AudioClip smokeSFX;
    public GameObject respawnTimerDisplay;
    [SerializeField] private GameObject cameraRig;
    public GameObject sheriffUI;
    public PostProcessVolume cameraVol;
    public PostProcessProfile deadProf;
    [SerializeField] private GameObject missedShotPS;

    private Vector3 _camRigStartPosition;
    [SerializeField] private GameObject _pointsGainedDisplay;
    [SerializeField] private AudioClip _pointsGainedSFX;
    [SerializeField] private AudioClip swingSFX;
    [SerializeField] private AudioClip shootSFX;
    private HeadhuntersManager _manager;
    bool _hasHat = false;
    private bool _canSwing = true;
    private Collider _targetCollision;
    [SerializeField] private GameObject meleeWeapon;
    private int _shotsAvailable = 2;
    private float _timer;
    private float rechargeRate = 10;
    public PlayerMovementController movementController;
    private float _swingDelay = 0f;
    private float _startSpeed;
    [SerializeField] private GameObject _hiderUI;
    [SerializeField] private Image _swingIcon;
    [SerializeField] private Image _swingCooldownBar;
    public TextMeshProUGUI respawnCountdownText;
    private bool _isDead = false;

    public Image[] shotIcons = new Image[0];
    public PlayerCameraController cameraController;


    //SMOKE GRENADe
    private bool _canUseSmokeGrenade = true;
    private bool _aimingSmokeGrenade;
    public GameObject smokeGrenadeBeam;
    public GameObject smokeGrenadeUI;
    public Image smokeGrenadeIcon;
    public Image smokeGrenadeCooldownBar;
    public GameObject gun;

    //Swing Effect
    private bool _swingPromptOnce = true;

    protected override void Start()
    {
        base.Start();

        if (ConnectionManager.Instance.players.Count <= 4)
        {
            _timeBetweenPoints = 3;
        }

        _manager = StageManager.Instance as HeadhuntersManager;
        hitBehavior.myLocalWeaponCollider = weaponCollider;
        _camRigStartPosition = cameraRig.transform.localPosition;

        _startSpeed = GetComponentInParent<PlayerMovementController>().playerMaxHorizontalSpeed;

        InvokeRepeating("SwingCooldown", 0, 0.1f);
    }

    protected override void Update()
    {
        if (_hasHat)
        {
            Debug.Log("Apply points");
            _timer -= Time.deltaTime;
            if (_timer < 0)
            {
                ApplyPoints();
            }

            if (Input.GetMouseButtonDown(0) && _shotsAvailable > 0)
            {
                Shoot();
            }
        }
        else
        {
            _canSwing = movementController.enabled && !meleeWeapon.activeSelf;
            _swingCooldownBar.fillAmount = _swingDelay / 100;
            if (_canSwing && _swingDelay >= 100)
            {
                if (_swingPromptOnce == true)
                {
                    actionPromptUI.gameObject.SetActive(true);
                    actionPromptUI.text = InputKeyManager.IKM.PickupItem.ToString() + " to Swing";
                }

                if (Input.GetKeyDown(InputKeyManager.IKM.PickupItem) && !playerInputManager.inputIsFrozen && _hasHat == false && _isDead == false && !_aimingSmokeGrenade)
                {
#if UNITY_EDITOR
                    Debug.Log("swing");
#endif

                    StartCoroutine(Swing());
                }
            }

        }

        if (_aimingSmokeGrenade && Input.GetMouseButtonDown(0))
        {
            LaunchSmokeGrenade();
        }

        if (Input.GetMouseButtonDown(1) && !_aimingSmokeGrenade && _canUseSmokeGrenade && !_hasHat && !_isDead)
        {
            ActivateSmokeGrenade();
        }
    }

    public void EnableSheriff()
    {
        HeadHuntersHatNotification _box = HeadHuntersHatNotification.Create();
        _box.PlayerName = ConnectionManager.Instance.localEntityController.state.PlayerName;
        _box.PlayerIcon = ConnectionManager.Instance.localEntityController.state.PlayerIconIndex;
        _box.Send();

        actionPromptUI.gameObject.SetActive(false);
        _swingPromptOnce = false;
        movementController.playerMaxHorizontalSpeed = movementController.playerMaxHorizontalSpeed - 1.5f;
        _hasHat = true;
        _timer = _timeBetweenPoints;
        sheriffUI.SetActive(true);
        playerCam.fieldOfView = 70;
        cameraRig.transform.localPosition = new Vector3(1.6f, 1.3f, 0);
        _hiderUI.SetActive(false);
    }

    public void DisbaleSheriff()
    {
        cameraRig.transform.localPosition = _camRigStartPosition;

        sheriffUI.SetActive(false);
        _hiderUI.SetActive(true);
        _hasHat = false;
    }

    private IEnumerator Swing()
    {
        actionPromptUI.gameObject.SetActive(false);
        _swingPromptOnce = false;

        Singleton<SoundManager>.Instance.Play(swingSFX, true);

        meleeWeapon.SetActive(true);
        yield return new WaitForSeconds(0.3f);
        meleeWeapon.SetActive(false);

        _swingDelay = 0;
        InvokeRepeating("SwingCooldown", 0, 0.1f);
    }

    private void ApplyPoints()
    {
        _timer = _timeBetweenPoints;
        ConnectionManager.Instance.localEntityController.state.PlayerScore += DataManager.Instance.GetPlayerSavedData.GameSettings.PointsSheriffHeadHunters;
        Singleton<SoundManager>.Instance.Play(_pointsGainedSFX, true);

        Vector3 spawnPos = new Vector3(transform.position.x, transform.position.y + 2.5f, transform.position.z);
        Instantiate(_pointsGainedDisplay, spawnPos, transform.transform.rotation);
    }

    public void Shoot()
    {
        shotIcons[_shotsAvailable - 1].color = new Color(0.0f, 0.0f, 0.0f, 0.3f);
        _shotsAvailable--;
        StartCoroutine(RechargeAmmo());

        //AUDIO & shake & animate staff bang staff bang
        Singleton<SoundManager>.Instance.Play(shootSFX, true);
        gun.GetComponent<Animator>().Play("HeadHunterGunShoot", -1, 0);
        cameraController.StartScreenShake(0.5f);

        //raycast stuff
        int hider_mask = 1 << 9;
        int npc_mask = 1 << 8;

        // combined mask_a and mask_b
        int combined_mask = hider_mask | npc_mask;


        RaycastHit hit;

        if (Physics.Raycast(playerCam.transform.position, playerCam.transform.forward, out hit, Mathf.Infinity, combined_mask))
        {
            //look to see if player or npc
            ShootEvent shootE = ShootEvent.Create();
            if (hit.transform.gameObject.tag == "NPC")
            {
                shootE.Target = hit.transform.GetComponentInParent<NPCEntityController>().entity;
                hit.transform.GetComponentInParent<NPCEntityController>().OnLocalShot(transform, DataManager.Instance.GetPlayerSavedData.GameSettings.PointsLostShotNPC);
                ConnectionManager.Instance.localEntityController.state.PlayerScore += DataManager.Instance.GetPlayerSavedData.GameSettings.PointsLostShotNPC;
            }
            else if (hit.transform.tag == "Player")
            {
                ConnectionManager.Instance.localEntityController.state.PlayerScore += DataManager.Instance.GetPlayerSavedData.GameSettings.PointsAssassinKill;

                shootE.IsPlayer = true;
                shootE.Shooter = ConnectionManager.Instance.localEntityController.entity;
                shootE.Target = hit.transform.gameObject.GetComponent<HiderEntity>().entity;
            }
            else
            {
                Instantiate(missedShotPS, hit.point, Quaternion.identity);
            }
            shootE.Send();
        }
    }

    public void Die()
    {
        DisbaleSheriff();
        sheriffUI.SetActive(false);
        _isDead = true;

        PlayerItemManager.Instance.playerIsRespawning = true;

        _hasHat = false;
        cameraVol.profile = deadProf;

        if (_aimingSmokeGrenade)
        {
            LaunchSmokeGrenade();
        }

        state.StatusEffect = "Invisible";
        StartCoroutine("RespawnDelay");

        PlayerHeadHuntersDeathEvent _deathEvent = PlayerHeadHuntersDeathEvent.Create();
        _deathEvent.PlayerEntity = GetComponentInParent<HiderEntity>().entity;
        _deathEvent.Send();

        if (GetComponentInParent<HiderEntity>().state.IsSheriff == true)
        {
            GetComponentInParent<HiderEntity>().state.IsSheriff = false;
        }
    }

    IEnumerator RespawnDelay()
    {
        yield return new WaitForSeconds(1.2f);
        movementController.playerMaxHorizontalSpeed = _startSpeed;

        respawnTimerDisplay.SetActive(true);

        int _timeLeft = 10;

        while (_timeLeft > 0)
        {
            _timeLeft--;
            respawnCountdownText.text = _timeLeft.ToString();
            yield return new WaitForSeconds(1);
        }

        GetComponentInParent<PlayerItemAction>().ClothesSwapUse(false);

        parentPosition.position = StageManager.Instance.GetRandomNavMeshPoint();
        cameraVol.profile = StageManager.Instance.stageProfile;
        state.StatusEffect = "";
        ConnectionManager.Instance.localEntityController.state.PlayerIsDead = false;

		respawnTimerDisplay.SetActive(false);
        _isDead = false;

        //Player is ready to have items, no longer respawning
        PlayerItemManager.Instance.playerIsRespawning = false;
    }

    IEnumerator RechargeAmmo()
    {
        yield return new WaitForSeconds(rechargeRate);
        _shotsAvailable++;
        Singleton<SoundManager>.Instance.Play("SFX_Seeker_AmmoOut");
        shotIcons[_shotsAvailable - 1].GetComponent<Animator>().Play("Anim_UI_AmmoRegen", -1, 0);
        shotIcons[_shotsAvailable - 1].color = new Color(255.0f, 255.0f, 255.0f, 1f);
    }

    private void SwingCooldown()
    {
        if (_swingDelay < 100)
        {
            _swingIcon.color = Color.gray;
            _swingDelay = _swingDelay + 3;
        }
        else
        {
            _swingIcon.color = Color.white;
            CancelInvoke();
        }
    }

    private void ActivateSmokeGrenade()
    {
        _aimingSmokeGrenade = true;
        smokeGrenadeUI.SetActive(true);
        playerCam.fieldOfView = 70;
        cameraRig.transform.localPosition = new Vector3(1.6f, 1.3f, 1);
        if (_hasHat)
        {
            sheriffUI.SetActive(false);
        }
        smokeGrenadeBeam.SetActive(true);
    }

    private void LaunchSmokeGrenade()
    {
        Singleton<SoundManager>.Instance.Play("SFX_DaggerThrow");
        Singleton<SoundManager>.Instance.Play(smokeSFX, false);

        RaycastHit hit;

        if (Physics.Raycast(playerCam.transform.position, playerCam.transform.forward, out hit))
        {
            PlayerItemActionEvent _event = PlayerItemActionEvent.Create();
            _event.Item = "Item_SmokeBomb";
            _event.PositionOfAction = hit.point;
            _event.Send();
        }

        smokeGrenadeBeam.SetActive(false);
        _aimingSmokeGrenade = false;
        _canUseSmokeGrenade = false;
        smokeGrenadeUI.SetActive(false);

        if (!_hasHat)
        {
            cameraRig.transform.localPosition = _camRigStartPosition;

        }
        else
        {
            sheriffUI.SetActive(true);
        }
        StartCoroutine(SmokeGrenadeCooldown());
    }

    private IEnumerator SmokeGrenadeCooldown()
    {

        float _cooldown = 0;
        smokeGrenadeIcon.color = Color.gray;

        while (_cooldown < 20)
        {
            yield return new WaitForSeconds(1);
            _cooldown += 1;
            smokeGrenadeCooldownBar.fillAmount = 1 - (_cooldown / 20);
        }

        _canUseSmokeGrenade = true;
        smokeGrenadeIcon.color = Color.white;
    }

    void OnTriggerEnter(Collider other)
    {

        if (other.transform.tag == "Item" && entity.IsOwner)
        {
            if (_isDead == true)
            {
                return;
            }

            PickupItemEvent _event = PickupItemEvent.Create();
            _event.Player = ConnectionManager.Instance.localEntityController.entity;
            _event.ItemID = other.GetComponent<ItemEntity>().m_itemID;
            _event.ItemEntity = other.GetComponent<ItemEntity>().entity;
            _event.Send();
            other.GetComponent<ItemEntity>().LocalPickup();
            ConnectionManager.Instance.localEntityController.controlledEntity.GetState<IHiderState>().IsSheriff = true;

            if (BoltNetwork.IsServer == false)
            {
                Destroy(other.gameObject);
            }
        }
    }
}
