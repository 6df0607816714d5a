/*
 * Career counters saved inside PlayerSaveData, all starting at zero; SteamAchievementHandler
 * checks games played, wins, kills and Clout Chasers points against thresholds.
 */
using UnityEngine;

[System.Serializable]
public class PlayerProgressData
{
    public bool DidProgressMigration = false;
    public int TotalEXP = 0;
    public int PrestigeLevel = 0;
    public int TotalGamesPlayed = 0;
    public int TotalGamesWon = 0;
    public int TotalKills = 0;
    public int TotalDeaths = 0;
    public int TotalShotsFired = 0;
    public int TotalGamesHosted = 0;
    public int TotalAssassinsKills = 0;
    public int TotalPointsOnCloutChasers = 0;
    public int TotalPointsOnScavengers = 0;
    public int TotalPointsGooseOnTheLoose = 0;
    public int TotalBreadEaten = 0;
    public int TotalPointsOnICB = 0;
    public int TotalPointsOnSushiCity = 0;
    public int TotalPointsOnSpaceShip = 0;
    public int TotalPointsOnStinkCity = 0;
}
