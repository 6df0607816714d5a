/*
 * Reads the saved progress counters and asks AchievementManager to unlock each achievement whose
 * threshold is met. The checks are separate ifs, so 60 kills requests both the 15- and 50-kill
 * achievements in one call.
 */
using JustActNatural.Core;
using Photon.Bolt;
using UnityEngine;
using UnityEngine.SceneManagement;

public class SteamAchievementHandler : MonoBehaviour
{
    public void UpdateAchievements()
    {
       
            // Needs InitialiseFileHandler or Load to have run first, since GetPlayerData is null
            // until then.
            if (Singleton<DataPersistenceManager>.Instance.GetPlayerData.PlayerProgress.TotalGamesWon >= 10)
            {
                AchievementManager.UnlockAchievement("ACH_10Wins");
            }

            if (Singleton<DataPersistenceManager>.Instance.GetPlayerData.PlayerProgress.TotalGamesWon >= 25)
            {
                AchievementManager.UnlockAchievement("ACH_25Wins");
            }

            // Games-played tiers are 10, 50 and 150, each checked on its own.
            if (Singleton<DataPersistenceManager>.Instance.GetPlayerData.PlayerProgress.TotalGamesPlayed >= 10)
            {
                AchievementManager.UnlockAchievement("ACH_JANFAN");
            }

            if (Singleton<DataPersistenceManager>.Instance.GetPlayerData.PlayerProgress.TotalGamesPlayed >= 50)
            {
                AchievementManager.UnlockAchievement("ACH_BIGJANFAN");
            }

            if (Singleton<DataPersistenceManager>.Instance.GetPlayerData.PlayerProgress.TotalGamesPlayed >= 150)
            {
                AchievementManager.UnlockAchievement("ACH_JANFANFOREVER");
            }

            // Unlocks once the Clout Chasers points add up to 150 across games.
            if (Singleton<DataPersistenceManager>.Instance.GetPlayerData.PlayerProgress.TotalPointsOnCloutChasers >= 150)
            {
                AchievementManager.UnlockAchievement("ACH_CloutChaser");
            }

            if (Singleton<DataPersistenceManager>.Instance.GetPlayerData.PlayerProgress.TotalKills >= 15)
            {
                AchievementManager.UnlockAchievement("ACH_15KILLS");
            }

            if (Singleton<DataPersistenceManager>.Instance.GetPlayerData.PlayerProgress.TotalKills >= 50)
            {
                AchievementManager.UnlockAchievement("ACH_50Kills");
            }

            if (Singleton<DataPersistenceManager>.Instance.GetPlayerData.PlayerProgress.TotalKills >= 100)
            {
                AchievementManager.UnlockAchievement("ACH_100Kills");
            }
    }
}
