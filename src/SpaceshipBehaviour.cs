/*
 * Runs a shared laser button. When the local player stands in its trigger, they get a prompt, and
 * pressing the pickup key sends a networked SpaceshipLaserEvent. Each client that receives the
 * event handles it in OnEvent: it fires the beam, blinds the local player's screen if they are the
 * seeker, and greys out the button. A once-per-second CooldownTick starts with the local round,
 * counts _cooldownTimer down, and recharges the laser when the timer reaches zero. The timer gates
 * the prompt in Update and the recharge in CooldownTick, and _rechargeOnce limits the recharge to
 * once per shot.
 */
using InPlainSight.Entity;
using JustActNatural.Networking;
using Photon.Bolt;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SpaceshipBehaviour : GlobalEventListener
{
    public GameObject blindedScreen;
    public GameObject laserBeam;
    public GameObject laser;
    public GameObject laserButton;
    public GameObject buttonInteractionArrow;
    public Material buttonReadyMat;
    public Material buttonNotReadyMat;
    public AudioClip laserPowerUp;
    public AudioClip laserPowerDown;
    public AudioClip laserFire;

    /// <summary>
    /// Holds only the player entity this client owns, and stays null while no such player is inside
    /// the trigger.
    /// </summary>
    private HiderEntity _playerRef;

    /// <summary>
    /// Lowered by one on each CooldownTick, and the key is accepted again at zero or below. OnEvent
    /// sets it to 50, so with one tick per second the laser recharges about 50 seconds after a shot
    /// is received.
    /// </summary>
    private int _cooldownTimer = 0;

    /// <summary>
    /// False from a shot until RechargeLaser runs, so the recharge sound and animation play once
    /// rather than on every tick at zero.
    /// </summary>
    private bool _rechargeOnce = true;

    private void Awake()
    {
        NetworkGameManager.LocalRoundStartEvent += StartCountdown;
    }

    private void Update()
    {
        if (_playerRef != null && !_playerRef.isDead && _cooldownTimer <= 0)
        {
            _playerRef.actionPrompt.GetComponent<TMPro.TextMeshProUGUI>().text = InputKeyManager.IKM.PickupItem.ToString() + " to Fire Laser";
            _playerRef.actionPrompt.SetActive(true);
            if (Input.GetKeyDown(InputKeyManager.IKM.PickupItem))
            {
                Debug.Log("Laser Button here 3");
                PressButton();
                // Set at once so that key presses in the next frames fail the check above and
                // cannot send more events before OnEvent runs.
                _cooldownTimer = 100;
                _playerRef.actionPrompt.SetActive(false);
            }
        }
    }

    public void PressButton()
    {
        SpaceshipLaserEvent SLEvent = SpaceshipLaserEvent.Create();
        SLEvent.Send();
    }

    public override void OnEvent(SpaceshipLaserEvent evnt)
    {
        SoundManager.Instance.Play(laserFire);

        laserBeam.SetActive(true);

        // Only a client whose local player is the seeker shows the blinding overlay; hiders see
        // just the beam.
        if (ConnectionManager.Instance.localEntityController.state.PlayerIsSeeker)
        {
            blindedScreen.SetActive(true);
        }

        Debug.Log("Laser Button here 4");

        StartCoroutine(DisableBlindedScreen());

        buttonInteractionArrow.SetActive(false);

        _rechargeOnce = false;

        laserButton.GetComponent<Renderer>().material = buttonNotReadyMat;

        // Replaces the 100 set in Update, so every client that receives the shot waits the same 50
        // ticks.
        _cooldownTimer = 50;

        if (_playerRef != null)
        {
            _playerRef.actionPrompt.SetActive(false);
        }
    }

    IEnumerator DisableBlindedScreen()
    {
        yield return new WaitForSeconds(5f);
        laserBeam.SetActive(false);
        blindedScreen.SetActive(false);
        SoundManager.Instance.Play(laserPowerDown);
        laser.GetComponent<Animator>().SetTrigger("Fire");

    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Player")
        {
            Debug.Log("Laser Button here 1");
            // Only the locally owned player is tracked, so each client prompts just its own
            // player; the first one to enter is kept.
            if (other.GetComponent<BoltEntity>().IsOwner)
            {
                Debug.Log("Laser Button here 2");
                if (_playerRef == null)
                {
                    _playerRef = other.GetComponent<HiderEntity>();
                }
            }
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.tag == "Player")
        {
            if (other.GetComponent<BoltEntity>().IsOwner)
            {
                _playerRef.actionPrompt.SetActive(false);
                _playerRef = null;
            }
        }
    }

    void CooldownTick()
    {
        Debug.Log("Laser Cooldown:" + _cooldownTimer);
        if (_cooldownTimer > 0)
        {
            _cooldownTimer--;
        }
        else
        {
            if (!_rechargeOnce)
            {
                RechargeLaser();
            }
        }
    }

    void RechargeLaser()
    {
        SoundManager.Instance.Play(laserPowerUp);
        _rechargeOnce = true;
        laser.GetComponent<Animator>().SetTrigger("Recharge");
        buttonInteractionArrow.SetActive(true);
        laserButton.GetComponent<Renderer>().material = buttonReadyMat;
    }

    void StartCountdown()
    {
        // Clears any earlier repeating call on this component so a new round runs one tick loop;
        // ticks begin after one second and repeat every second.
        CancelInvoke();
        InvokeRepeating("CooldownTick", 1, 1);
    }

    void OnDestroy()
    {
        NetworkGameManager.LocalRoundStartEvent -= StartCountdown;
    }

}
