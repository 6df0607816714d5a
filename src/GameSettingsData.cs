/*
 * Holds the host-adjustable match settings, mostly points per event with negative values as
 * penalties, saved inside PlayerSaveData; the goose stage adds ExtraNpcs to its NPC count.
 */
using UnityEngine;

[System.Serializable]
public class GameSettingsData
{
    public int ExtraNpcs = 0;
    public bool assassinsPermadeath = false;
    public bool PointsAdjustToPlayerCount = true;
    public int PointsGrabDiamond = 3;
    public int PointsLostShotNPC = -3;
    public int PointsShotPlayer = 4;
    public int PointsDRFirstPlace = 10;
    public int PointsAssassinKill = 4;
    public int PointsScavengersCollectFruit = 2;
    public int PointsScavengersWin = 5;
    public int PointsWinKillTheKing = 10;
    public int PointsSurvivorBonus = 1;
    public int PointsBreadSurvivorBonus = 5;
    public int PointsGooseKill = 4;
    public int PointsSheriffHeadHunters = 1;
    public int PointsHeadHuntersHiderKill = 2;
    public bool seekerInHeadhunters = true;
}
