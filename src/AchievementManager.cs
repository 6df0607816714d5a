/*
 * Tracks per-round and per-session gameplay counters, unlocks Steam achievements when they cross
 * thresholds, and adds to saved lifetime progress totals. Gameplay code calls the public methods
 * as events happen, and each method bumps a counter and may call UnlockAchievement. Per-round
 * counters are zeroed by the NetworkGameManager round-start event. Loading the main menu scene
 * either grants the in-plain-sight achievement or resets the session fields. Progress totals are
 * skipped in developer mode, and at each Bolt RoundEndEvent the local player's score gain is added
 * to map and mode totals.
 */
using HeathenEngineering.SteamworksIntegration;
using System;
using System.Linq;
using JustActNatural.Core;
using JustActNatural.Networking;
using Photon.Bolt;
using UnityEngine;
using UnityEngine.SceneManagement;

public class AchievementManager : GlobalEventListener
{
    /// <summary>
    /// Assigned in Awake, so the most recently awoken instance is the one reached through it.
    /// </summary>
    public static AchievementManager Instance;
    public bool inPlainSightCheck;
    public int numberOfRounds;
    /// <summary>
    /// Zeroed in OnLocalRoundStart, so these count within one round; numberOfRounds and
    /// _masterOfDisguiseCounter are reset only when the main menu loads.
    /// </summary>
    private int _masterThiefCounter;
    private int _outForBloodCounter;
    private int _eyesBackHeadCounter;
    private int _npcsKilled;
    public int _masterOfDisguiseCounter;
    private int _stayCoolCounter;
    /// <summary>
    /// Set back to true at each round start; nothing in this class sets it false, so
    /// FastestSeekerCheck relies on outside code to clear it.
    /// </summary>
    public bool lessThan30Sec = true;

    /// <summary>
    /// Finds the achievement whose Id equals name in the Steam settings list and unlocks it once;
    /// an unknown id or an already achieved entry does nothing.
    /// </summary>
    public static void UnlockAchievement(string name)
    {
        AchievementObject thisAchivement;

        // Any exception from the lookup makes the call a silent no-op instead of breaking gameplay
        // code.
        try
        {
            thisAchivement = SteamSettings.Achievements.FirstOrDefault(p => p.Id == name);
        }
        catch (Exception)
        {
            return;
        }

        if (thisAchivement != null)
        {
            if (thisAchivement.IsAchieved)
                return;
            else
            {
                // Store follows Unlock so the unlocked state is committed to Steam, not only set
                // locally.
                thisAchivement.Unlock();
                thisAchivement.Store();
                Debug.Log("Achievement Unlocked!" + name);
            }
        }
    }

    private void Awake()
    {
        SceneManager.sceneLoaded += OnSceneLoaded;
        Instance = this;
    }

    private void Start()
    {
        NetworkGameManager.LocalRoundStartEvent += OnLocalRoundStart;
    }

    /// <summary>
    /// On main menu load, the achievement is granted if the session stayed in plain sight for at
    /// least 3 rounds; otherwise the session fields are reset. Nothing in this class increments
    /// numberOfRounds or clears inPlainSightCheck.
    /// </summary>
    private void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        if (scene.name == "U_MainMenu")
        {
            if (inPlainSightCheck == true && numberOfRounds >= 3)
            {
                UnlockAchievement("NEW_ACHIEVEMENT_INPLAINSIGHT");
            }
            else
            {
                numberOfRounds = 0;
                _masterOfDisguiseCounter = 0;
                inPlainSightCheck = true;
            }
        }

    }

    private void OnLocalRoundStart()
    {
        _masterThiefCounter = 0;
        _outForBloodCounter = 0;
        _eyesBackHeadCounter = 0;
        _stayCoolCounter = 0;
        _npcsKilled = 0;
        lessThan30Sec = true;
    }

    /// <summary>
    /// The counter resets after an unlock, so 6 pickups in a round, for example counts 1 through 6,
    /// trigger the unlock attempt and restart counting at 0.
    /// </summary>
    public void PickupDiamond()
    {
        _masterThiefCounter++;

        if (_masterThiefCounter > 5)
        {
            UnlockAchievement("NEW_ACHIEVEMENT_MASTERTHIEF");
            _masterThiefCounter = 0;
        }
    }

    /// <summary>
    /// Kill counters are not reset here, so later kills in the same round keep calling
    /// UnlockAchievement, which returns early once the achievement is held.
    /// </summary>
    public void AssassinatePlayer(bool _isAssassinVisonEnabled)
    {
        if (Singleton<DataManager>.Instance.data.isDeveloperMode == false)
        {
            Singleton<DataManager>.Instance.GetPlayerSavedData.PlayerProgress.TotalAssassinsKills++;
        }

        // Counts only kills made with assassin vision; the third such kill in a round unlocks.
        if (_isAssassinVisonEnabled)
        {
            _eyesBackHeadCounter++;

            if (_eyesBackHeadCounter > 2)
            {
                UnlockAchievement("ACH_EYESBACKHEAD");
            }

        }

        _outForBloodCounter++;

        // The larger threshold is checked first: kills 3 to 6 try OUTFORBLOOD and kill 7 onward
        // tries ULTIMATEASSASSIN, by which point OUTFORBLOOD has already been attempted.
        if (_outForBloodCounter > 6)
        {
            UnlockAchievement("ACH_ULTIMATEASSASSIN");
        }
        else if (_outForBloodCounter > 2)
        {
            UnlockAchievement("NEW_ACHIEVEMENT_OUTFORBLOOD");
        }
    }

    /// <summary>
    /// A third freeze in a round unlocks and resets the counter, so every third freeze retries the
    /// unlock.
    /// </summary>
    public void PlayerFrozen()
    {
        _stayCoolCounter++;

        if (_stayCoolCounter > 2)
        {
            UnlockAchievement("ACH_STAYCOOL");
            _stayCoolCounter = 0;
        }
    }

    public bool CheckForZombie()
    {
        AchievementObject zombieAchievement;

        try
        {
            zombieAchievement = SteamSettings.Achievements.FirstOrDefault(p => p.Id == "ACH_Infected");
        }
        catch (Exception)
        {
            return false;
        }

        if (zombieAchievement != null)
        {
            if (zombieAchievement.IsAchieved)
            {
                return true;
            }
            else
            {
                return true;
            }
        }

        return true;
    }

    public void IncreasePublicMatchesHosts(int _pointsGained)
    {
        if (Singleton<DataManager>.Instance.data.isDeveloperMode == false)
        {
            Singleton<DataManager>.Instance.GetPlayerSavedData.PlayerProgress.TotalGamesHosted += _pointsGained;
        }
    }

    public void WonGame()
    {
        if (Singleton<DataManager>.Instance.data.isDeveloperMode == false)
        {
            Singleton<DataManager>.Instance.GetPlayerSavedData.PlayerProgress.TotalGamesWon ++;
        }
    }

    /// <summary>
    /// Requires the local player to be the seeker, at least 4 players connected, and lessThan30Sec
    /// still true.
    /// </summary>
    public void FastestSeekerCheck()
    {
        if (ConnectionManager.Instance.localEntityController.state.PlayerIsSeeker != true) { return; }
        if(ConnectionManager.Instance.players.Count < 4) { return; }
        if (lessThan30Sec != true) { return; }
        UnlockAchievement("ACH_FASTESTSEEKER");
    }

    /// <summary>
    /// The 18th NPC kill in a round, and every kill after it, attempts the unlock.
    /// </summary>
    public void IncrementNPCKillCount()
    {
        _npcsKilled++;

        if (_npcsKilled >= 18)
        {
            UnlockAchievement("ACH_AMIDOINGITRIGHT");
        }
    }

    /// <summary>
    /// Credits only positive round gains: for example, PlayerScore 12 and PlayerPrevScore 7 add 5
    /// to one map total and to the matching mode total.
    /// </summary>
    public override void OnEvent(RoundEndEvent evnt)
    {
        if (Singleton<DataManager>.Instance.data.isDeveloperMode == true) { return; }

        if (ConnectionManager.Instance.localEntityController.state.PlayerScore -
            ConnectionManager.Instance.localEntityController.state.PlayerPrevScore > 0)
        {
            // Map checks are substring matches tried in order, so only the first matching scene
            // name is credited.
            if (SceneManager.GetActiveScene().name.Contains("SushiCity"))
            {
                Singleton<DataManager>.Instance.GetPlayerSavedData.PlayerProgress.TotalPointsOnSushiCity +=
                    ConnectionManager.Instance.localEntityController.state.PlayerScore -
                    ConnectionManager.Instance.localEntityController.state.PlayerPrevScore;
            }
            else if (SceneManager.GetActiveScene().name.Contains("IceCreamBeach"))
            {
                Singleton<DataManager>.Instance.GetPlayerSavedData.PlayerProgress.TotalPointsOnICB +=
                    ConnectionManager.Instance.localEntityController.state.PlayerScore -
                    ConnectionManager.Instance.localEntityController.state.PlayerPrevScore;
            }
            else if (SceneManager.GetActiveScene().name.Contains("SpaceShip"))
            {
                Singleton<DataManager>.Instance.GetPlayerSavedData.PlayerProgress.TotalPointsOnSpaceShip +=
                    ConnectionManager.Instance.localEntityController.state.PlayerScore -
                    ConnectionManager.Instance.localEntityController.state.PlayerPrevScore;
            }
            else if (SceneManager.GetActiveScene().name.Contains("StinkCity"))
            {
                Singleton<DataManager>.Instance.GetPlayerSavedData.PlayerProgress.TotalPointsOnStinkCity +=
                    ConnectionManager.Instance.localEntityController.state.PlayerScore -
                    ConnectionManager.Instance.localEntityController.state.PlayerPrevScore;
            }

            // Mode totals are independent of the map chain above, so one gain can count toward
            // both a map and a mode.
            if (StageManager.Instance.stageType == StageManager.StageType.Scavengers)
            {
                Singleton<DataManager>.Instance.GetPlayerSavedData.PlayerProgress.TotalPointsOnScavengers +=
                    ConnectionManager.Instance.localEntityController.state.PlayerScore -
                    ConnectionManager.Instance.localEntityController.state.PlayerPrevScore;
            }

            if (StageManager.Instance.stageType == StageManager.StageType.CloutChasers)
            {
                Singleton<DataManager>.Instance.GetPlayerSavedData.PlayerProgress.TotalPointsOnCloutChasers +=
                    ConnectionManager.Instance.localEntityController.state.PlayerScore -
                    ConnectionManager.Instance.localEntityController.state.PlayerPrevScore;
                return;
            }

            if (StageManager.Instance.stageType == StageManager.StageType.BrebVsGoose)
            {
                Singleton<DataManager>.Instance.GetPlayerSavedData.PlayerProgress.TotalPointsGooseOnTheLoose +=
                    ConnectionManager.Instance.localEntityController.state.PlayerScore -
                    ConnectionManager.Instance.localEntityController.state.PlayerPrevScore;
            }
        }
    }

    /// <summary>
    /// Unsubscribes both static events so a destroyed instance is no longer called.
    /// </summary>
    private void OnDestroy()
    {
        NetworkGameManager.LocalRoundStartEvent -= OnLocalRoundStart;

        SceneManager.sceneLoaded -= OnSceneLoaded;
    }
}
