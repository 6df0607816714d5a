/*
 * Asset describing an unlockable item and the rule that unlocks it. IsUnlocked checks
 * UnlockedDefault first, then either the linked achievement or one counter from the saved player
 * progress against TargetValue. GetCurrentProgress returns that same counter, so the two switches
 * must map each condition to the same field. Both methods read DataManager's saved data on every
 * call.
 */
using UnityEngine;
using DG.Tweening;
using JustActNatural.Core;
using HeathenEngineering.SteamworksIntegration;

[ManageableData]
public class UnlockableData : ScriptableObject
{
    public Sprite DisplayIcon;
    public int ItemID;

    /// <summary>
    /// Shown as a two-line text box in the Inspector.
    /// </summary>
    [Multiline(2)]
    public string Guide;
    public UnlockType Unlockable;
    public UnlockAccess Access;
    public UnlockCondition Condition;
    /// <summary>
    /// When true, IsUnlocked returns true without reading progress or achievements.
    /// </summary>
    public bool UnlockedDefault;
    /// <summary>
    /// Consulted only when Condition is Achievement.
    /// </summary>
    public AchievementObject AchievementData;
    /// <summary>
    /// Inclusive threshold for counter conditions: with GamesWon and a TargetValue of 10, ten wins
    /// unlock the item and nine do not.
    /// </summary>
    public int TargetValue;
    public string UnlockableName;
    public string UnlockableDescription;

    public bool IsUnlocked()
    {
        if(UnlockedDefault)
            return true;

        // Progress is read only after the default check, so default unlocks never touch the saved
        // data.
        PlayerProgressData playerData = DataManager.Instance.GetPlayerSavedData.PlayerProgress;

        // Achievement conditions use the achievement's own state and ignore TargetValue.
        if (Condition == UnlockCondition.Achievement)
        {
            if (AchievementData.IsAchieved)
                return true;
            else
                return false;
        }
        else
        {
            // A counter below TargetValue breaks out of the switch to the final return false, and
            // a condition not listed returns false directly.
            switch(Condition)
            {
                case UnlockCondition.GamesWon:
                    if(playerData.TotalGamesWon >= TargetValue)
                        return true;
                    break;
                case UnlockCondition.GamesPlayed:
                    if(playerData.TotalGamesPlayed >= TargetValue)
                        return true;
                    break;
                case UnlockCondition.GamesHosted:
                    if(playerData.TotalGamesHosted >= TargetValue)
                        return true;
                    break;  
                case UnlockCondition.Experience:
                    if(playerData.TotalEXP >= TargetValue)
                        return true;
                    break;
                case UnlockCondition.Kills:
                    if(playerData.TotalKills >= TargetValue)
                        return true;
                    break;
                case UnlockCondition.ScavengersPoints:
                    if(playerData.TotalPointsOnScavengers >= TargetValue)
                        return true;
                    break;
                case UnlockCondition.AssassinsKills:
                    if(playerData.TotalAssassinsKills >= TargetValue)
                        return true;
                    break;
                case UnlockCondition.PointsOnICB:
                    if(playerData.TotalPointsOnICB >= TargetValue)
                        return true;
                    break;
                case UnlockCondition.PointsOnSpaceShip:
                    if(playerData.TotalPointsOnSpaceShip >= TargetValue)
                        return true;
                    break;
                case UnlockCondition.PointsOnSushi:
                    if(playerData.TotalPointsOnSushiCity >= TargetValue)
                        return true;
                    break;
                case UnlockCondition.PointsOnStink:
                    if(playerData.TotalPointsOnStinkCity >= TargetValue)
                        return true;
                    break;
                case UnlockCondition.CloutChasersPoints:
                    if(playerData.TotalPointsOnCloutChasers >= TargetValue)
                        return true;
                    break;
                case UnlockCondition.GooseOnTheLoosePoints:
                    if(playerData.TotalPointsGooseOnTheLoose >= TargetValue)
                        return true;
                    break;
                default:
                    return false;
            }
        }

        // Reached only when a counter case misses its target.
        return false;
    }

    /// <summary>
    /// Returns the counter that IsUnlocked compares with TargetValue. It ignores UnlockedDefault,
    /// so an item unlocked by default can still report 0 or any lower count.
    /// </summary>
    public int GetCurrentProgress()
    {
        PlayerProgressData playerData = DataManager.Instance.GetPlayerSavedData.PlayerProgress;
        // Achievement has no case here, so it falls to default and reports 0, as does any other
        // condition not listed.
        switch(Condition)
        {
            case UnlockCondition.GamesWon:
                return playerData.TotalGamesWon;
                
            case UnlockCondition.GamesPlayed:
                return playerData.TotalGamesPlayed;
                
            case UnlockCondition.GamesHosted:
                return playerData.TotalGamesHosted;
                
            case UnlockCondition.Experience:
                return playerData.TotalEXP;
                
            case UnlockCondition.Kills:
                return playerData.TotalKills;
                
            case UnlockCondition.ScavengersPoints:
                return playerData.TotalPointsOnScavengers;
                
            case UnlockCondition.AssassinsKills:
                return playerData.TotalAssassinsKills;
                
            case UnlockCondition.PointsOnICB:
                return playerData.TotalPointsOnICB;
                
            case UnlockCondition.PointsOnSpaceShip:
                return playerData.TotalPointsOnSpaceShip;
                
            case UnlockCondition.PointsOnSushi:
                return playerData.TotalPointsOnSushiCity;
                
            case UnlockCondition.PointsOnStink:
                return playerData.TotalPointsOnStinkCity;
                
            case UnlockCondition.CloutChasersPoints:
                return playerData.TotalPointsOnCloutChasers;
                
            case UnlockCondition.GooseOnTheLoosePoints:
                return playerData.TotalPointsGooseOnTheLoose;
                
            default:
                return 0;
        }
    }
}
