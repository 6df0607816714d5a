/*
 * Adds a hold-to-dash boost and the finish-line sequence for the race mode. Start records the
 * normal top speed. Holding the pickup key raises PlayerMovementController's limit by
 * dashSpeedBoost, and releasing the key restores it. Update eases the camera's field of view
 * between 75 and 82. EnterFinishLine runs for the owner only: it shows the placing, marks the
 * player dead but not killed, sends PlayerRaceFinishEvent and stops movement, then after 1.5
 * seconds switches the player to spectating.
 */
using Photon.Bolt.Events;
using Photon.Bolt;
using TMPro;
using UnityEngine;
using JustActNatural.Core;
using JustActNatural.Networking;
using InPlainSight.Entity;
using System.Collections;

public class HiderDeathRaceAction : HiderGameAction
{
    [SerializeField]
    private BoltEntity _hiderEntity;
    [SerializeField]
    private PlayerItemAction _playerItemAction;
    public GameObject dashPS;
    public GameObject FinishUICanvas;
    public TextMeshProUGUI finishPlaceText;
    public GameObject finishConfettiPS;

    public float dashSpeedBoost;
    public Animator playerAnim;
    public AudioClip finishLineSFX;
    /// <summary>
    /// Top speed captured at Start; every dash adds to it and every release restores it, so later
    /// changes to the limit are overwritten by a dash.
    /// </summary>
    private float _returnSpeed;
    private bool _isDashing;

    private VertexGradient _textGradient;

    protected override void Start()
    {
        actionPromptUI.text = "Hold " + InputKeyManager.IKM.PickupItem.ToString() + " to Dash";
        actionPromptUI.gameObject.SetActive(true);

        _returnSpeed = GetComponentInParent<PlayerMovementController>().playerMaxHorizontalSpeed;
    }

    protected override void Update()
    {
        // Steps one degree per frame, so the ramp speed follows the frame rate.
        if(_isDashing && playerCam.fieldOfView < 82)
        {
            playerCam.fieldOfView += 1f;
        }
        else if (!_isDashing && playerCam.fieldOfView > 75)
        {
            playerCam.fieldOfView -= 1f;
        }

        if (Input.GetKeyDown(InputKeyManager.IKM.PickupItem))
        {
            // Non-owners return here, after the field-of-view step has already run.
            if (!entity.IsOwner) { return; }

            actionPromptUI.gameObject.SetActive(false);

            // Holding the key does not repeat the dash; only a key release ends it.
            if (!_isDashing)
            {
                Dash();
            }
        }
        else if (entity.IsOwner && Input.GetKeyUp(InputKeyManager.IKM.PickupItem) && _isDashing)
        {
            GetComponentInParent<PlayerMovementController>().playerMaxHorizontalSpeed = _returnSpeed;
            dashPS.SetActive(false);
            _isDashing = false;
        }
    }

    public void Dash()
    {
        // A frozen player gets no dash and _isDashing stays false, so the next key press tries
        // again.
        if (_playerItemAction.isFrozen == true) { return; }
        dashPS.SetActive(true);

        // For example, a top speed of 10 and a boost of 4 give a dash limit of 14.
        var _dashSpeed = _returnSpeed + dashSpeedBoost;
        GetComponentInParent<PlayerMovementController>().playerMaxHorizontalSpeed = _dashSpeed;

        _isDashing = true;
    }

    public void EnterFinishLine()
    {
        if (entity.IsOwner)
        {
            SoundManager.Instance.Play(finishLineSFX, false);

            playerAnim.SetTrigger("FinishRace");

            ShowPlacementDisplay();

            Instantiate(finishConfettiPS, transform.position, Quaternion.identity);

            // Marks the player as dead without counting it as a seeker kill.
            ConnectionManager.Instance.localEntityController.state.NotKilledBySeeker = true;
            ConnectionManager.Instance.localEntityController.state.PlayerIsDead = true;

            PlayerRaceFinishEvent playerFinish = PlayerRaceFinishEvent.Create();
            playerFinish.Player = ConnectionManager.Instance.localEntityController.entity;
            playerFinish.Send();

            // Movement stops at once, while the entity disable and spectator switch wait 1.5
            // seconds in DisableAfterFinish.
            GetComponentInParent<PlayerMovementController>().enabled = false;

            StartCoroutine(DisableAfterFinish());
        }
    }

    IEnumerator DisableAfterFinish()
    {
        yield return new WaitForSeconds(1.5f);

        GetComponentInParent<EntitySetup>().PlayerDeathDisable();
        SpectatorController.Instance.OwnerPlayerDeath();
        FinishUICanvas.SetActive(false);
    }

    private void ShowPlacementDisplay()
    {
        // Casts the stage manager to DeathRaceManager; any other manager type yields null here.
        int _finishPlacement = (StageManager.Instance as DeathRaceManager).GetFinishPlace();

        Debug.Log("Finish Display got here 2");

        // Each case sets all four gradient corners, so no corner keeps a value from an earlier
        // assignment to the field.
        switch (_finishPlacement)
        {
            case 1:
                finishPlaceText.text = "1st";

                _textGradient.topLeft = new Color(1, 0.9f, 0.8f);
                _textGradient.topRight = new Color(1, 0.9f, 0.8f);
                _textGradient.bottomLeft = new Color(1, 0.9f, 0f);
                _textGradient.bottomRight = new Color(1, 0.9f, 0f);
                break;
            case 2:
                finishPlaceText.text = "2nd";

                _textGradient.topLeft = Color.white;
                _textGradient.topRight = Color.white;
                _textGradient.bottomLeft = new Color(0.75f, 0.75f, 0.75f);
                _textGradient.bottomRight = new Color(0.75f, 0.75f, 0.75f);
                break;
            case 3:
                finishPlaceText.text = "3rd";

                _textGradient.topLeft = new Color(1, 0.7f, 0.5f);
                _textGradient.topRight = new Color(1, 0.7f, 0.5f);
                _textGradient.bottomLeft = new Color(0.44f, 0.28f, 0.23f);
                _textGradient.bottomRight = new Color(0.44f, 0.28f, 0.23f);
                break;
            // Places other than 1 to 3 get a "th" suffix, for example 4 becomes "4th", and reuse
            // the third-place colors.
            default:
                finishPlaceText.text = _finishPlacement.ToString() + "th";

                _textGradient.topLeft = new Color(1, 0.7f, 0.5f);
                _textGradient.topRight = new Color(1, 0.7f, 0.5f);
                _textGradient.bottomLeft = new Color(0.44f, 0.28f, 0.23f);
                _textGradient.bottomRight = new Color(0.44f, 0.28f, 0.23f);
                break;
        }

        finishPlaceText.colorGradient = _textGradient;

        FinishUICanvas.SetActive(true);
        Debug.Log("Finish Display got here 3");
    }

    /// <summary>
    /// Adds the given points to the local player's networked score.
    /// </summary>
    public void FinishRace(int _score)
    {
        ConnectionManager.Instance.localEntityController.state.PlayerScore += _score;
    }
}
