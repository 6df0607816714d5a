/*
 * Runs the local bread player in a goose-chase stage. It sets the parent movement controller's top
 * speed, scores item pickups, warns when geese honk nearby, and handles death with a timed
 * respawn. Start subscribes CheckGooseNearby to the static GooseHonk.LocalGooseHonk event and
 * GooseCountBalance to BrebBrebGooseManager.gooseCountUpdated, and OnDisable removes both. The
 * _isDead flag is set by Die and cleared at the end of RespawnDelay. While it is set, pickups,
 * speed changes and warnings are blocked. After the countdown the player is moved to a respawn
 * point, the sibling goose action on the same HiderEntity is enabled, and this object is
 * deactivated, so the player returns as a goose.
 */
using UnityEngine;
using JustActNatural.Networking;
using JustActNatural.Core;
using TMPro;
using Photon.Bolt;
using Photon.Bolt.Utils;
using InPlainSight.Entity;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Rendering.PostProcessing;

public class BreadAction : HiderGameAction
{
    /// <summary>
    /// Copied into PlayerMovementController.playerMaxHorizontalSpeed in Start, and raised by
    /// GooseCountBalance up to 11.
    /// </summary>
    public float breadMovementSpeed = 8;

    [SerializeField] private GameObject _pointsGainedDisplay;



    [SerializeField] private GameObject _gooseWarningDisplay;
   [SerializeField] private GameObject _gooseWarningRedScreen;

    public Transform parentPosition;

    public PostProcessVolume cameraVol;
    public PostProcessProfile deadProf;

    bool _isDead = false;

    public GameObject respawnTimerDisplay;
    public TextMeshProUGUI respawnCountdownText;


    /// <summary>
    /// Geese whose latest honk came from within 14 units. The warning UI stays on while this list
    /// is non-empty.
    /// </summary>
    List<GameObject> _nearbyGeese = new List<GameObject>();

    BrebBrebGooseManager _stageManager;


    /// <summary>
    /// Counts honks heard from nearby geese, across all geese combined. The sound plays when the
    /// count exceeds 4, which is the 6th nearby honk. After the reset the count becomes 1, so later
    /// sounds come every 5th nearby honk.
    /// </summary>
    int _gooseHonkCounter = 0;
    protected override void Start()
    {
        _stageManager = StageManager.Instance as BrebBrebGooseManager;

        GooseHonk.LocalGooseHonk += CheckGooseNearby;

        BrebBrebGooseManager.gooseCountUpdated += GooseCountBalance;
        GetComponentInParent<PlayerMovementController>().playerMaxHorizontalSpeed = breadMovementSpeed;

    }

  

    void OnTriggerEnter(Collider other)
    {
        // Only the owning entity collects items, and only while it is alive.
        if (other.transform.tag == "Item" && entity.IsOwner && !_isDead)
        {
            // Sends the pickup to the network, then applies it locally at once: the item's local
            // pickup, a floating points display and +1 score.
            var evnt = PickupItemEvent.Create();
            evnt.Player = ConnectionManager.Instance.localEntityController.entity;
            evnt.ItemID = other.GetComponent<InPlainSight.Entity.ItemEntity>().m_itemID;
            evnt.ItemEntity = other.GetComponent<InPlainSight.Entity.ItemEntity>().entity;
            evnt.Send();


            other.GetComponent<InPlainSight.Entity.ItemEntity>().LocalPickup();
            Vector3 displayPos = new Vector3(transform.position.x, transform.position.y + 3, transform.position.z);

            Instantiate(_pointsGainedDisplay, displayPos, Quaternion.identity);

            ConnectionManager.Instance.localEntityController.state.PlayerScore += 1;

            // Clients destroy the item object themselves; on the server it is left in place here.
            if (!BoltNetwork.IsServer)
            {
                Destroy(other.gameObject);

            }

            

        }
    }

    /// <summary>
    /// If a goose spawns within 5 units, teleports to random navmesh points until one is at least 5
    /// units from it. There is no retry limit.
    /// </summary>
    void CheckSpawnedNearGoose(Vector3 _gooseSpawnPos)
    {
        if (Vector3.Distance(_gooseSpawnPos, transform.position) < 5.0f)
        {

            Vector3 newPosition = StageManager.Instance.GetRandomNavMeshPoint();

            transform.position = newPosition;

            while(Vector3.Distance(_gooseSpawnPos, transform.position) < 5.0f)
            {
                newPosition = StageManager.Instance.GetRandomNavMeshPoint();

                transform.position = newPosition;

            }


        }
    }
    void CheckGooseNearby(Vector3 _currentGoosePos, GameObject _goose)
    {
        // While dead the warning UI is forced off and the honk is ignored, so the nearby-geese
        // list is not updated.
        if(_isDead)
        {
            _gooseWarningDisplay.SetActive(false);
            _gooseWarningRedScreen.SetActive(false);
            return;
        }

        // Each honk updates only that one goose's membership. The warning reflects every goose
        // whose most recent honk was within 14 units.
        if(Vector3.Distance(_currentGoosePos, transform.position) < 14.0f)
        {
            if(_gooseHonkCounter > 4)
            {
                SoundManager.Instance.Play("SFX_GooseHonk");
                _gooseHonkCounter = 0;
            }
            _gooseHonkCounter++;
            if(!_nearbyGeese.Contains(_goose))
            {
                _nearbyGeese.Add(_goose);
            }

          
        }
        else
        {
            if(_nearbyGeese.Contains(_goose))
            {
                _nearbyGeese.Remove(_goose);
            }
        }

        if(_nearbyGeese.Count > 0)
        {
            _gooseWarningDisplay.SetActive(true);
            _gooseWarningRedScreen.SetActive(true);
        }
        else
        {
            _gooseWarningDisplay.SetActive(false);
            _gooseWarningRedScreen.SetActive(false);
        }


    }

    /// <summary>
    /// Each time the goose count changes and more than two geese exist, speed grows by 0.5 until it
    /// reaches 11. From the default 8 that takes six updates: 8.5, 9, 9.5, 10, 10.5, 11.
    /// </summary>
    void GooseCountBalance()
    {
        if (_isDead)
        {
            return;
        }
        if (_stageManager.gooseCount > 2)
        {
            if (breadMovementSpeed < 11.0f)
            {
                breadMovementSpeed += 0.5f;
              
                    GetComponentInParent<PlayerMovementController>().playerMaxHorizontalSpeed = breadMovementSpeed;
                

            }
               
        }
     
    }

    /// <summary>
    /// Starts the death sequence. RespawnDelay undoes the profile, status effect and respawning
    /// flag after ten seconds.
    /// </summary>
    public void Die()
    {
        _isDead = true;
        SoundManager.Instance.Play("SFX_Bite");
        cameraVol.profile = deadProf;
        state.StatusEffect = "Invisible";

        StartCoroutine("RespawnDelay");

        PlayerItemManager.Instance.playerIsRespawning = true;


    }

    private IEnumerator RespawnDelay()
    {
        respawnTimerDisplay.SetActive(true);
        // The counter is decremented before it is shown, so the text reads 9 down to 0, one second
        // each, ten seconds in total.
        int _timeLeft = 10;

        while(_timeLeft > 0)
        {
            _timeLeft -= 1;
            respawnCountdownText.text = _timeLeft.ToString();
            yield return new WaitForSeconds(1);
        }

        cameraVol.profile = StageManager.Instance.stageProfile;

        state.StatusEffect = "";
        ConnectionManager.Instance.localEntityController.state.PlayerIsDead = false;
        respawnTimerDisplay.SetActive(false);
        _isDead = false;

        PlayerItemManager.Instance.playerIsRespawning = false;
        // Moves the parent transform rather than this object.
        parentPosition.position = _stageManager.GetRespawnPointAwayFromBreadPlayers();

        // The respawned player gets the stage's first seeker item.
        PlayerItemManager.Instance.currentItem = StageManager.Instance.seekerItems[0];

        // Switches the player to the goose role: enables the goose action and its dash bar, and
        // clears its start delay so it can move immediately. It then disables this bread object
        // last, which runs OnDisable and unsubscribes the events.
        ConnectionManager.Instance.localEntityController.controlledEntity.GetComponent<HiderEntity>().gooseAction.gameObject.SetActive(true);
        ConnectionManager.Instance.localEntityController.controlledEntity.GetComponent<HiderEntity>().gooseAction.ShowUI();
        ConnectionManager.Instance.localEntityController.controlledEntity.GetComponent<HiderEntity>().gooseAction._startMovementDelay = false;
        ConnectionManager.Instance.localEntityController.controlledEntity.GetComponent<HiderEntity>().breadAction.gameObject.SetActive(false);
    }

    private void OnDisable()
    {
        _gooseWarningDisplay.SetActive(false);

        GooseHonk.LocalGooseHonk -= CheckGooseNearby;


        BrebBrebGooseManager.gooseCountUpdated -= GooseCountBalance;

    }
}
