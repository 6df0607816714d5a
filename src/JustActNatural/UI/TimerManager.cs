/*
 * Counts a round down once per second and shows the remaining time in the HUD. The server
 * broadcasts the remaining time every five seconds, and clients overwrite their own count with it,
 * starting their tick if needed. A RoundStartEvent sets the round length. The tick stops at zero,
 * where the server sends RoundEndEvent, or when that event arrives.
 */
using Photon;
using Photon.Bolt;
using UnityEngine;
using UnityEngine.SceneManagement;
using JustActNatural.Networking;

namespace JustActNatural.UI
{
    public class TimerManager : GlobalEventListener
    {
    int _roundTimer;
    bool _isTicking;
    /// <summary>
    /// Round length from the last RoundStartEvent, used to measure elapsed time for the achievement
    /// check.
    /// </summary>
    int _startingTime;

    void Awake()
    {
        NetworkGameManager.LocalRoundStartEvent += StartCountdown;
    }

    void CountdownTick()
    {
        if (_roundTimer > 0)
        {
            _roundTimer--;
            UIGameManager.Instance.timerUI.text = _roundTimer.ToString() + "s";

            // This is checked after the decrement and fires only on multiples of five, so a client
            // starting from 60 resyncs at 55, 50 and so on.
            if (_roundTimer % 5 == 0)
            {
                if (BoltNetwork.IsServer)
                {
                    TimerUpdateEvent timeEvent = TimerUpdateEvent.Create(GlobalTargets.Everyone);
                    timeEvent.CurrentRoundTime = _roundTimer;
                    timeEvent.Send();
                }
            }

            // Runs after the decrement, so the big countdown shows 10 down to 0.
            if (_roundTimer < 11)
            {
                UIGameManager.Instance.finalCountdownUI.gameObject.SetActive(true);
                UIGameManager.Instance.finalCountdownUI.text = _roundTimer.ToString();
                UIGameManager.Instance.finalCountdownUI.GetComponent<Animator>().Play("Anim_UI_FinalSecondsCountdown", -1, 0f);
                SoundManager.Instance.Play("FinalCountdownTick");

            }

            // The flag clears once elapsed time passes 30 seconds; a 120-second round clears it at
            // 89 left.
            if ((_startingTime - _roundTimer) > 30 && AchievementManager.Instance.lessThan30Sec)
                AchievementManager.Instance.lessThan30Sec = false;

        }
        else
        {
            //Time has run out, the round ends
            if (BoltNetwork.IsServer)
            {
                RoundEndEvent end = RoundEndEvent.Create(GlobalTargets.Everyone);
                end.EndedByTimeUp = true;
                end.Send();
            }

            // Stops the repeating tick started in StartCountdown.
            CancelInvoke();
        }
    }

    public override void OnEvent(TimerUpdateEvent evnt)
    {
        if (BoltNetwork.IsClient)
        {
            _roundTimer = evnt.CurrentRoundTime;
            UIGameManager.Instance.timerUI.text = _roundTimer.ToString() + "s";
            // Only the first sync on an idle client starts the tick; later syncs just correct the
            // count.
            if (!_isTicking)
                StartCountdown();
            if(UIGameManager.Instance.waitingForPlayersPopup.activeInHierarchy)
                UIGameManager.Instance.waitingForPlayersPopup.SetActive(false);
        }
    }


    public override void OnEvent(RoundStartEvent evnt)
    {
        CancelInvoke();
        _roundTimer = evnt.RoundLength;
        _startingTime = evnt.RoundLength;
        UIGameManager.Instance.timerUI.text = _roundTimer.ToString() + "s";
    }

    public override void OnEvent(RoundEndEvent evnt)
    {
        CancelInvoke();
        _isTicking = false;
    }

    void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        if (scene.name == "U_MainMenu" && BoltNetwork.IsServer)
        {
            BoltNetwork.Destroy(this.gameObject);
        }
    }

    void StartCountdown()
    {
        CancelInvoke();
        // The first tick comes one second after this call, and the CancelInvoke above keeps only
        // one tick running.
        InvokeRepeating("CountdownTick", 1f, 1f);
        _isTicking = true;
    }

    void OnDestroy()
    {
        // Unsubscribes from the static event so it no longer calls into this destroyed object.
        NetworkGameManager.LocalRoundStartEvent -= StartCountdown;
    }

    }
}
