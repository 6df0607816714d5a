/*
 * Gives a hider in the jail-and-nobles mode two prompted actions on the pickup key: opening the
 * jail through the manager while standing in its trigger, and stabbing a noble, which sends a
 * networked event and starts a cooldown. The trigger callbacks keep the current jail and noble
 * colliders, and Update reads them each frame. While jailed and not escaping, the player is pulled
 * back to the jail spawn after straying more than 5 units. When the manager raises its jail-opened
 * event, a jailed player gets 10 seconds of invisibility and extra speed, and leaving through the
 * jail exit in that window clears the jailed flag.
 */
using UnityEngine;
using Photon.Bolt;
using TMPro;
using UnityEngine.UI;
using JustActNatural.Networking;
using System.Collections;
using JustActNatural.Core;
using UnityEngine.Rendering.PostProcessing;
using InPlainSight.Entity;

public class HiderKillTheKingAction : HiderGameAction
{
    public bool isInJail = false, isEscapingJail = false;
    public GameObject graphics, parentHolder;
    public PostProcessVolume cameraVol;
    public PostProcessProfile invisibleProf;

    private Collider _nobleCollision;
    private Collider _jailCollision;
    private KillTheKingManager _manager;
    /// <summary>
    /// _stabDelay runs from 0 to 100 and the cooldown bar shows it as a fraction of 100; it starts
    /// at 100, so the first stab is available at once.
    /// </summary>
    private float _stabDelay = 100, _returnSpeed;
    [SerializeField] private Image _stabCooldownBar, _stabKnifeIcon;
    private bool _isInvisible;

    protected override void Start()
    {
        base.Start();
        _manager = StageManager.Instance as KillTheKingManager;
        // The base speed is read before any boost so FreeFromJail can add 5 to it and later
        // restore it exactly.
        _returnSpeed = GetComponentInParent<PlayerMovementController>().playerMaxHorizontalSpeed;

        // This is a static event, so the handler is removed again in OnDestroy.
        KillTheKingManager.LocalJailOpenedEvent += JailOpened;
    }

    protected override void Update()
    {
        _stabCooldownBar.fillAmount =  _stabDelay / 100;
        if (_jailCollision != null && !isInJail && _manager.canOpenJail)
        {
            actionPromptUI.gameObject.SetActive(true);
            actionPromptUI.text = InputKeyManager.IKM.PickupItem.ToString() + " to open jail";
            if (Input.GetKeyDown(InputKeyManager.IKM.PickupItem) && !playerInputManager.inputIsFrozen && entity.IsOwner)
            {
                _manager.OpenJail();
                actionPromptUI.gameObject.SetActive(false);
            }
        }

        if (_nobleCollision != null && !isInJail && !_isInvisible && _stabDelay >= 100)
        {
            actionPromptUI.gameObject.SetActive(true);
            actionPromptUI.text = InputKeyManager.IKM.PickupItem.ToString() + " to stabby stab";
            if (Input.GetKeyDown(InputKeyManager.IKM.PickupItem) && !playerInputManager.inputIsFrozen && entity.IsOwner)
            {
                // The delay resets to 0, and CancelInvoke stops any StabCooldown repeat already
                // running so two do not stack. At 1 per 0.1 s it takes about 10 seconds to climb
                // back to 100.
                _stabDelay = 0;
                StabNobleEvent _event = StabNobleEvent.Create();
                _event.TargetNoble = _nobleCollision.GetComponent<NPCEntityController>().entity;
                _event.Stabber = ConnectionManager.Instance.localEntityController.entity;
                _event.IsKing = _nobleCollision.GetComponent<NobleNPCBehavior>().isKing;
                _event.Send();
                CancelInvoke();
                InvokeRepeating("StabCooldown", 0, 0.1f);
            }
        }


        //CHECK DISTANCE OF JAIL
        if (isInJail && !isEscapingJail && Vector3.Distance(_manager.jailSpawnLocation.position, parentHolder.transform.position) > 5)
        {
            // The movement controller is switched off while the position is written and switched
            // back on right after, so the move to the jail spawn is done with it disabled.
            parentHolder.GetComponent<PlayerMovementController>().enabled = false;
            Debug.Log("DISTANCE TOO FAR");
            parentHolder.transform.position = _manager.jailSpawnLocation.position;
            parentHolder.GetComponent<PlayerMovementController>().enabled = true;
        }
    }

    private void JailOpened()
    {
        if (isInJail)
        {
            StartCoroutine(FreeFromJail());
        }
    }

    IEnumerator FreeFromJail()
    {
        isEscapingJail = true;
        cameraVol.profile = invisibleProf;
        // Speed becomes the base speed plus 5 for the 10-second escape, for example 6 becomes 11.
        GetComponentInParent<PlayerMovementController>().playerMaxHorizontalSpeed = _returnSpeed + 5;
        state.StatusEffect = "Invisible";
        // The jail bounds are hidden so the player can walk out, and they come back when the 10
        // seconds end.
        _manager.jailBounds.SetActive(false);
        _isInvisible = true;

        GetComponentInParent<PlayerItemAction>().ClothesSwapUse(true);

        yield return new WaitForSeconds(10);

        _isInvisible = false;
        GetComponentInParent<PlayerMovementController>().playerMaxHorizontalSpeed= _returnSpeed;
        _manager.jailBounds.SetActive(true);
        cameraVol.profile = StageManager.Instance.stageProfile;
        state.StatusEffect = "";
        isEscapingJail = false;
    }

    private void StabCooldown()
    {
        if (_stabDelay < 100)
        {
            _stabKnifeIcon.color = Color.gray;
            _stabDelay = _stabDelay + 1;
        }
        else
        {
            _stabKnifeIcon.color = Color.white;
            // Once the cooldown is full, the ready animation plays and CancelInvoke stops every
            // invoke on this component, including this repeat.
            _stabKnifeIcon.GetComponent<Animator>().Play("KillTheKingStabReady", 0, -1);
            CancelInvoke();
        }
    }
   
    void OnTriggerEnter(Collider other)
    {

        // Only the owning client tracks these colliders, so prompts and events come from that
        // client alone.
        if (!entity.IsOwner)
        {
            return;
        }
        if (other.transform.tag == "Jail")
        {
            _jailCollision = other;
            return;
        }
        if (other.transform.tag == "Noble")
        {
            _nobleCollision = other;
        }           
    }

    void OnTriggerExit(Collider other)
    {

        if (!entity.IsOwner)
        {
            return;
        }
        if (other.transform.tag == "Jail")
        {
            _jailCollision = null;
            actionPromptUI.gameObject.SetActive(false);
        }

        // A JailExit counts only during the escape window; clearing isInJail also ends the
        // distance check in Update.
        if (other.transform.tag == "JailExit" && isEscapingJail)
        {
            ConnectionManager.Instance.localEntityController.state.PlayerIsDead = false;
            isInJail = false;
        }

        if (other.transform.tag == "Noble")
        {
            _nobleCollision = null;
            actionPromptUI.gameObject.SetActive(false);
        }
    }

    private void OnDestroy()
    {
        KillTheKingManager.LocalJailOpenedEvent -= JailOpened;
    }
}
