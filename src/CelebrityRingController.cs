/*
 * Awards score over time to the local player while they stand inside this trigger volume. Trigger
 * enter and exit set an occupied flag and restart a countdown. Update runs the countdown only
 * while the ring is occupied, a round is active and the cached hider is alive. The active-round
 * flag is set by the local round-start event and cleared by RoundEndEvent. Each time the countdown
 * expires, ApplyPoints adds to the networked score, plays a sound and spawns a popup above the
 * player. It also advances a counter shared through CloutChasersManager, so that every third award
 * sends a NotificationEvent.
 */
using Photon.Bolt;
using InPlainSight.Entity;
using JustActNatural.Networking;
using JustActNatural.Core;
using UnityEngine;

public class CelebrityRingController : GlobalEventListener
{
    /// <summary>
    /// Added to the score on each award, and awards come every _timeBetweenPoints seconds rather
    /// than every second.
    /// </summary>
    [SerializeField] private int _pointsPerSecond;
    [SerializeField] private AudioClip _pointsGainedSFX;
    [SerializeField] private bool _isOuterRing;
    [SerializeField] private GameObject _pointsGainedDisplay;

    private Transform _occupyingTransform;
    /// <summary>
    /// Cached on the first qualifying entry only and never cleared, so later entries reuse the same
    /// hider.
    /// </summary>
    private HiderEntity _playerRef;

    private float _timer;
    /// <summary>
    /// Seconds the player must stay inside before each award.
    /// </summary>
    private int _timeBetweenPoints = 3;

    private bool _canGivePoints;
    private bool _isOccupied;

    private int _pointsEarnedThisRound;
    // Start is called before the first frame update
    void Start()
    {
        // Entering the ring overwrites this value, so it only matters before any entry.
        _timer = _pointsPerSecond;
        // Removed again in OnDestroy so the static event does not call into a destroyed ring.
        NetworkGameManager.LocalRoundStartEvent += StartGivingPoints;
    }


    private void OnTriggerEnter(Collider other)
    {
        // Only the entity this peer owns counts, so each client scores only its own player.
        if (other.tag == "Player" && other.GetComponent<BoltEntity>().IsOwner)
        {
            if (_playerRef == null)
            {
                _playerRef = other.GetComponent<HiderEntity>();
            }
            _isOccupied = true;
            _occupyingTransform = other.transform;
            // Restarting the countdown means a fresh entry waits a full interval before its first
            // award.
            _timer = _timeBetweenPoints;
        }

    }
    private void OnTriggerExit(Collider other)
    {
        if (other.tag == "Player" && other.GetComponent<BoltEntity>().IsOwner)
        {
            _isOccupied = false;
            // Leaving discards partial progress, so re-entering starts the interval over.
            _timer = _timeBetweenPoints;
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (_isOccupied && _canGivePoints && _playerRef != null && !_playerRef.isDead)
        {
            _timer -= Time.deltaTime;
            // With the 3 second interval, the first award lands on the frame after just over 3
            // seconds inside.
            if (_timer < 0)
            {
                ApplyPoints();
            }
        }
    }

    void StartGivingPoints()
    {
        _canGivePoints = true;
    }

    public override void OnEvent(RoundEndEvent evnt)
    {
        _canGivePoints = false;
    }

    void ApplyPoints()
    {
        // Reset first so the next award needs another full interval.
        _timer = _timeBetweenPoints;
        ConnectionManager.Instance.localEntityController.state.PlayerScore += _pointsPerSecond;
        _pointsEarnedThisRound += _pointsPerSecond;
        Singleton<SoundManager>.Instance.Play(_pointsGainedSFX, true);
        // Popup spawns 2.5 units above the player's position.
        Vector3 spawnPos = new Vector3(_occupyingTransform.position.x, _occupyingTransform.position.y + 2.5f, _occupyingTransform.position.z);
        Instantiate(_pointsGainedDisplay, spawnPos, _occupyingTransform.transform.rotation);

        // Shared across all rings: starting from 0, awards one and two raise it to 1 and 2, and
        // award three sends the notification and resets it to 0.
        if (CloutChasersManager.notificationCounter < 2)
        {
            CloutChasersManager.notificationCounter ++;

        }
        else
        {
            NotificationEvent _notification = NotificationEvent.Create();
            _notification.PlayerName = ConnectionManager.Instance.localEntityController.state.PlayerName;
            _notification.PlayerIconID = ConnectionManager.Instance.localEntityController.state.PlayerIconIndex;
            _notification.Send();
            CloutChasersManager.notificationCounter = 0;
        }
    }  
    

    private void OnDestroy()
    {
        NetworkGameManager.LocalRoundStartEvent -= StartGivingPoints;
    }
}
