/*
 * Controls the local goose player: a five-second movement lock at round start, a dash that drains
 * and refills an energy bar, and eating bread players in reach. Start marks the local player as a
 * goose, swaps its clothes after a short wait, and subscribes ShowUI and StartDelay to the
 * round-start event. OnDestroy undoes the subscriptions and the goose flag. OnTriggerEnter and
 * OnTriggerExit keep _breadCollision pointing at the bread in reach. Update shows the eat prompt
 * for it and calls Eat on click, and Eat sends a ShootEvent naming that player's entity. The dash
 * state also moves the camera's field of view between 75 and 82.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

using JustActNatural.Core;
using JustActNatural.Networking;
using InPlainSight.Entity;
using Photon.Bolt;
using Photon.Bolt.Utils;


public class GooseAttack : HiderGameAction
{
    public delegate void GooseSpawnEvent(Vector3 _spawn);

    public float gooseWalkSpeed = 3.5f;

    [SerializeField] private GameObject cameraRig;
    [SerializeField] private GameObject eatSmokePS;

    public Transform parentPosition;
    float _eatCooldown = 3;
    float _nextEatTime = 3;

    public Image dashCooldownBar;
    public GameObject dashBar;

    public GameObject dashPS;

    bool _isDashing = false;

    /// <summary>
    /// Dash energy, from 0 to 500. It drains 7 per frame while dashing, so a full bar lasts 72
    /// frames and ends at -4. It refills 2 per frame otherwise, taking about 250 frames from empty.
    /// </summary>
    float _dash_recharge = 500;
    

    Collider _breadCollision;

    [SerializeField] private GameObject _pointsGainedDisplay;

    /// <summary>
    /// Public because BreadAction clears it when a respawned player becomes a goose. While it is
    /// true, Update keeps movement disabled and skips everything else.
    /// </summary>
    public bool _startMovementDelay = true;

    public GameObject startMovementDelayUI;

    public PlayerMovementController movementController;
    protected override void Start()
    {
        base.Start();
        ConnectionManager.Instance.localEntityController.state.PlayerIsGoose = true;
        StartCoroutine(Wait());
        NetworkGameManager.LocalRoundStartEvent += ShowUI;
        NetworkGameManager.LocalRoundStartEvent += StartDelay;
        GetComponentInParent<PlayerMovementController>().playerMaxHorizontalSpeed = gooseWalkSpeed;

    }

    public void ShowUI()
    {
        dashBar.SetActive(true);
    }

    void StartDelay()
    {
        movementController.enabled = false;

        startMovementDelayUI.SetActive(true);

        StartCoroutine("MovementDelay");
    }

    IEnumerator Wait()
    {
        yield return new WaitForSeconds(0.1f);

        // Applies hair 0 and the stage's last shirt locally, then sends the same choice to others
        // in a ClothesSwapEvent.
        GetComponentInParent<HiderEntity>().NewClothesSwap(0, StageManager.Instance.stageShirts.Count-1);
        var evnt = ClothesSwapEvent.Create();
        evnt.TargetPlayer = GetComponentInParent<HiderEntity>().entity;
        evnt.NewHair = 0;
        evnt.NewShirt = StageManager.Instance.stageShirts.Count - 1;
        evnt.Send();
    }

    IEnumerator MovementDelay()
    {
        _startMovementDelay = true;
        yield return new WaitForSeconds(5.0f);
        _startMovementDelay = false;
        startMovementDelayUI.SetActive(false);
        movementController.enabled = true;
    }

    protected override void Update()
    {

        // Movement is disabled again every frame during the delay, so it stays off until the flag
        // is cleared.
        if(_startMovementDelay)
        {
            movementController.enabled = false;

            return;
        }
        if (_isDashing)
        {
            // The field of view moves one degree per frame toward 82 while dashing, and back
            // toward 75 otherwise.
            if(playerCam.fieldOfView < 82)
            {
                playerCam.fieldOfView += 1;

            }

        }
        else
        {
            if (playerCam.fieldOfView > 75)
            {
                playerCam.fieldOfView -= 1;

            }

        }


        if ( _breadCollision != null)
        {
            actionPromptUI.gameObject.SetActive(true);
            actionPromptUI.text = "Click to EAT player";

            // A left click eats only when input is not frozen and this client owns the entity.
            if (Input.GetMouseButtonDown(0) && !playerInputManager.inputIsFrozen)
            {
                if (entity.IsOwner)
                {
                    Eat();

                }

            }
        }

        

        if (Input.GetKeyDown(InputKeyManager.IKM.PickupItem))
        {
            if (entity.IsOwner)
            {
                if(!_isDashing)
                {
                    // A dash can start with any positive energy, even a nearly empty bar.
                    if(_dash_recharge > 0)
                            Dash();

                }
              
            }
        }
        else if(entity.IsOwner && Input.GetKeyUp(InputKeyManager.IKM.PickupItem) && _isDashing)
        {
            // Releasing the key ends the dash and restores walk speed, unless the player is
            // frozen.
            if (state.StatusEffect != "Frozen")
            {
                GetComponentInParent<PlayerMovementController>().playerMaxHorizontalSpeed = gooseWalkSpeed;
                dashPS.SetActive(false);
                _isDashing = false;
            }
        }

        if (_isDashing)
        {
            // While frozen, energy neither drains nor refills, and the dash stays active.
            if (state.StatusEffect != "Frozen")
            {
                if (_dash_recharge > 0)
                {
                    dashCooldownBar.fillAmount = _dash_recharge / 500;
                    _dash_recharge -= 7;
                }
                else
                {
                    GetComponentInParent<PlayerMovementController>().playerMaxHorizontalSpeed = gooseWalkSpeed;
                    dashPS.SetActive(false);
                    _isDashing = false;
                }
            }

            
        }
        else
        {
            if(_dash_recharge < 500)
            {
                _dash_recharge += 2;
                dashCooldownBar.fillAmount = _dash_recharge / 500;
            }

        }
    }

    void Eat()
    {
        // Does nothing if the bread's object is no longer active in the hierarchy.
        if(!_breadCollision.gameObject.activeInHierarchy)
        {
            return;

        }

        SoundManager.Instance.Play("SFX_Bite");
        ShootEvent evnt = ShootEvent.Create();
        // Hides the bread's mesh and disables its collider locally at once; the ShootEvent carries
        // the kill to others.
        _breadCollision.GetComponent<MeshRenderer>().enabled = false;
        _breadCollision.GetComponent<BoxCollider>().enabled = false;

        Instantiate(eatSmokePS, _breadCollision.transform.position, Quaternion.identity);

        // The score gain and the floating "+N" text both use PointsGooseKill from the saved game
        // settings.
        ConnectionManager.Instance.localEntityController.state.PlayerScore += DataManager.Instance.GetPlayerSavedData.GameSettings.PointsGooseKill;

        Vector3 displayPos = new Vector3(transform.position.x, transform.position.y + 3, transform.position.z);

        var display = Instantiate(_pointsGainedDisplay, displayPos, Quaternion.identity);
        display.GetComponent<CustomPointsTextDisplay>().textDisplay.text = "+" + DataManager.Instance.GetPlayerSavedData.GameSettings.PointsGooseKill.ToString();

        evnt.IsPlayer = true;
        evnt.Shooter = ConnectionManager.Instance.localEntityController.entity;
        evnt.Target = _breadCollision.GetComponentInParent<HiderEntity>().entity;

        DataManager.Instance.GetPlayerSavedData.PlayerProgress.TotalBreadEaten += 1;
        evnt.Send();


        // Clearing the target and the prompt stops a second eat on the same contact until the
        // trigger is entered again.
        _breadCollision = null;
        actionPromptUI.gameObject.SetActive(false);
        _nextEatTime = Time.time + _eatCooldown;


    }

    public void Dash()
    {
        if(state.StatusEffect != "Frozen")
        {
            dashPS.SetActive(true);
          // With the default walk speed of 3.5, a dash runs at 7.5.
          float _newSpeed =  gooseWalkSpeed + 4;

            GetComponentInParent<PlayerMovementController>().playerMaxHorizontalSpeed = _newSpeed;

            _isDashing = true;

        }
        else
        {
            // Trying to dash while frozen sets the maximum speed to 0 and does not start a dash.
            GetComponentInParent<PlayerMovementController>().playerMaxHorizontalSpeed = 0;

        }
    }



    void OnTriggerEnter(Collider other)
    {
        if (!entity.IsOwner)
            return;
        if (other.transform.tag =="Bread")
        {
            // A Bread collider whose player is already marked as a goose is not a valid target.
            if(other.GetComponentInParent<HiderEntity>().state.IsGoose)
            {
                _breadCollision = null;
                return;
            }
            _breadCollision = other;

        }
    }

    void OnTriggerExit(Collider other)
    {
        if (!entity.IsOwner)
            return;
        if (other.transform.tag == "Bread")
        {
            // Leaving any Bread trigger clears the current target and hides the prompt.
            _breadCollision = null;

            actionPromptUI.gameObject.SetActive(false);
        }
    }

    void OnDestroy()
    {
        NetworkGameManager.LocalRoundStartEvent -= ShowUI;

        ConnectionManager.Instance.localEntityController.state.PlayerIsGoose = false;

        NetworkGameManager.LocalRoundStartEvent -= StartDelay;

    }
}
