/*
 * Builds the on-screen feed of game notifications. Each Bolt event handled in OnEvent is routed to
 * one of four ShowNewNotification overloads. These choose a prefab from the type string and the
 * current StageManager stage, spawn it under the first slot, and fill it through the matching
 * UINotification.SetValues. UpdateNotifications then appends the entry, drops the oldest entry
 * past three, and reassigns slots so the newest sits in positions[0]. Entries also leave the list
 * on their own when their ten-second timer ends.
 */
using System.Collections.Generic;
using UnityEngine;
using JustActNatural.Core;
using Photon.Bolt;
using TMPro;

public class UINotificationManager : GlobalEventListener
{
    /// <summary>
    /// Slot transforms, with index 0 for the newest entry. UpdateNotifications indexes up to
    /// Count-1, and the cap keeps that at most 2, so all three slots must be assigned.
    /// </summary>
    public Transform[] positions = new Transform[3];

    /// <summary>
    /// Ordered oldest first. UINotification also removes its own object from this list when it
    /// expires.
    /// </summary>
    public List<GameObject> currentDisplayNotifications = new List<GameObject>();

    public GameObject seekerNotificationPrefab;
    public GameObject diamondGrabNotification;
    public GameObject finishRaceNotification;
    public GameObject assassinsNotification;
    public GameObject nobleStabbedNotification;
    public GameObject kingStabbedNotification;
    public GameObject jailBreakNotification;
    public GameObject scavengersHitNotification;
    public GameObject cloutChaserNotification;
    public GameObject headHuntersNotification;
    public GameObject seekerKillSheriffNotification;
    public GameObject gooseEatBreadNotification;

    public GameObject seekerItemNotificationPrefab;

    public void ShowNewNotification(string notificationType, string playerName, int _playerIconID, int _points)
    {
        GameObject newNotificationObj = null;
        // For "hider" the prefab depends on the stage: DiamondGrab, DeathRace and Scavengers each
        // have their own.
        if (notificationType == "hider")
        {
            switch (StageManager.Instance.stageType)
            {
                case StageManager.StageType.DiamondGrab:
                    newNotificationObj = Instantiate(diamondGrabNotification, positions[0].transform);
                    break;
                case StageManager.StageType.DeathRace:
                    newNotificationObj = Instantiate(finishRaceNotification, positions[0].transform);
                    break;
                case StageManager.StageType.Scavengers:
                    newNotificationObj = Instantiate(scavengersHitNotification, positions[0].transform);
                    break;

            }
            // Shows the icon looked up by index, the player's name and the points through the
            // three-value SetValues.
            newNotificationObj.GetComponent<UINotification>().SetValues(Singleton<DataManager>.Instance.FindIcon(_playerIconID), playerName, _points, this);
        }
        else if(notificationType == "seeker")
        {
            newNotificationObj = Instantiate(seekerNotificationPrefab, positions[0].transform);
            newNotificationObj.GetComponent<UINotification>().SetValues(Singleton<DataManager>.Instance.FindIcon(_playerIconID), playerName, _points, this);
        }
        
        // Every entry goes through UpdateNotifications, so the three-entry cap and the slot order
        // hold for all overloads.
        UpdateNotifications(newNotificationObj);
    }

    public void ShowNewNotification(string notificationType, string targetPlayerName, int _targetIconID, string _killerName, int _killerIconID, int _points)
    {
        GameObject newNotificationObj = null;
        // Here the prefab is chosen from the stage type alone. Assassins keeps the points passed
        // in.
        if (StageManager.Instance.stageType == StageManager.StageType.Assassins)
        {
            newNotificationObj = Instantiate(assassinsNotification, positions[0].transform);
        }
        else if(StageManager.Instance.stageType == StageManager.StageType.BrebVsGoose)
        {
            newNotificationObj = Instantiate(gooseEatBreadNotification, positions[0].transform);
            // On BrebVsGoose the caller's points are replaced by PointsGooseKill from the saved
            // game settings.
            _points = Singleton<DataManager>.Instance.GetPlayerSavedData.GameSettings.PointsGooseKill;
        }

        // Fills both the target's and the killer's icon and name.
        newNotificationObj.GetComponent<UINotification>().SetValues(Singleton<DataManager>.Instance.FindIcon(_targetIconID), targetPlayerName, Singleton<DataManager>.Instance.FindIcon(_killerIconID), _killerName, _points, this);

        UpdateNotifications(newNotificationObj);
    }

    public void ShowNewNotification(string notificationType, int _killerIconID, string _killerName)
    {
        GameObject newNotificationObj = null;
        // Each case shows the killer's icon and name with 0 points, so a prefab with a points
        // label reads "+0".
        switch (notificationType)
        {
            case "nobleStab":
                newNotificationObj = Instantiate(nobleStabbedNotification, positions[0].transform);
                newNotificationObj.GetComponent<UINotification>().SetValues(Singleton<DataManager>.Instance.FindIcon(_killerIconID), _killerName, 0, this);
                break;
            case "kingStab":
                newNotificationObj = Instantiate(kingStabbedNotification, positions[0].transform);
                newNotificationObj.GetComponent<UINotification>().SetValues(Singleton<DataManager>.Instance.FindIcon(_killerIconID), _killerName, 0, this);
                break;
            case "clout chasers hider":
                newNotificationObj = Instantiate(cloutChaserNotification, positions[0].transform);
                newNotificationObj.GetComponent<UINotification>().SetValues(Singleton<DataManager>.Instance.FindIcon(_killerIconID), _killerName, 0, this);
                break;
            case "headHunterHatPickup":
                newNotificationObj = Instantiate(headHuntersNotification, positions[0].transform);
                newNotificationObj.GetComponent<UINotification>().SetValues(Singleton<DataManager>.Instance.FindIcon(_killerIconID), _killerName, 0, this);
                break;
        }

        UpdateNotifications(newNotificationObj);
    }

    /// <summary>
    /// These prefabs show their own fixed content; SetValues(this) only stores the manager so the
    /// entry can remove itself later.
    /// </summary>
    public void ShowNewNotification(string notificationType)
    {
        GameObject newNotificationObj = null;
        switch (notificationType)
        {
            case "seeker_clothesClue":
                newNotificationObj = Instantiate(seekerItemNotificationPrefab, positions[0].transform);
                newNotificationObj.GetComponent<UINotification>().SetValues(this);
                break;
            case "jailBreak":
                newNotificationObj = Instantiate(jailBreakNotification, positions[0].transform);
                newNotificationObj.GetComponent<UINotification>().SetValues(this);
                break;
            case "SeekerKillSheriff":
                newNotificationObj = Instantiate(seekerKillSheriffNotification, positions[0].transform);
                newNotificationObj.GetComponent<UINotification>().SetValues(this);
                break;
        }

        UpdateNotifications(newNotificationObj);
    }

    /// <summary>
    /// Example: A, B and C are shown when D arrives. The list becomes A, B, C, D; A is destroyed
    /// and removed, leaving B, C, D. The loop then puts D in positions[0], C in positions[1] and B
    /// in positions[2].
    /// </summary>
    void UpdateNotifications(GameObject newNotification)
    {
        currentDisplayNotifications.Add(newNotification);
        if (currentDisplayNotifications.Count > 3)
        {
            // One removal is enough because each call adds exactly one entry.
            Destroy(currentDisplayNotifications[0].gameObject);
            currentDisplayNotifications.RemoveAt(0);
        }

        for (int i = 0; i < currentDisplayNotifications.Count; i++)
        {
            currentDisplayNotifications[i].GetComponent<UINotification>().SetDisplayPosition(positions[(currentDisplayNotifications.Count - 1) - i]);
        }
    }

    /// <summary>
    /// Runs only on the Assassins and BrebVsGoose stages. It passes PointsAssassinKill, which the
    /// BrebVsGoose branch of the six-argument overload then replaces.
    /// </summary>
    public override void OnEvent(AssassinEvent evnt)
    {
        if (StageManager.Instance.stageType == StageManager.StageType.Assassins || StageManager.Instance.stageType == StageManager.StageType.BrebVsGoose)
        {
            ShowNewNotification("hider", evnt.Target.GetState<IPlayerEntityState>().PlayerName, evnt.Target.GetState<IPlayerEntityState>().PlayerIconIndex,
                                        evnt.Killer.GetState<IPlayerEntityState>().PlayerName, evnt.Killer.GetState<IPlayerEntityState>().PlayerIconIndex, Singleton<DataManager>.Instance.GetPlayerSavedData.GameSettings.PointsAssassinKill);
        }
    }

    public override void OnEvent(NotificationEvent evnt)
    {
        // Every NotificationEvent is shown as a clout-chaser entry with the sender's icon and
        // name.
        ShowNewNotification("clout chasers hider", evnt.PlayerIconID, evnt.PlayerName);
    }

    public override void OnEvent(HeadHuntersHatNotification evnt)
    {
        ShowNewNotification("headHunterHatPickup", evnt.PlayerIcon, evnt.PlayerName);
    }

    public override void OnEvent(FreeJailEvent evnt)
    {
        // Nothing from the event is shown; the jail-break prefab's content is fixed.
        ShowNewNotification("jailBreak");
    }

    public override void OnEvent(StabNobleEvent evnt)
    {
        // IsKing selects the king or noble prefab; both show the stabber's icon and name.
        if (evnt.IsKing)
        {
            ShowNewNotification("kingStab", evnt.Stabber.GetState<IPlayerEntityState>().PlayerIconIndex, evnt.Stabber.GetState<IPlayerEntityState>().PlayerName);
        }
        else
        {
            ShowNewNotification("nobleStab", evnt.Stabber.GetState<IPlayerEntityState>().PlayerIconIndex, evnt.Stabber.GetState<IPlayerEntityState>().PlayerName);
        }
    }

   
    /// <summary>
    /// Nothing is shown for deaths flagged NotKilledBySeeker or for any death on Assassins. On
    /// Scavengers a seeker kill uses the scavengers "hider" prefab; on other stages it uses the
    /// seeker prefab. Both award PointsShotPlayer.
    /// </summary>
    public override void OnEvent(PlayerDeathEvent evnt)
    {
        if (!evnt.NotKilledBySeeker)
        {
            if (StageManager.Instance.stageType != StageManager.StageType.Assassins)
            {
                if (StageManager.Instance.stageType != StageManager.StageType.Scavengers)
                {
                    ShowNewNotification("seeker", evnt.PlayerEntity.GetState<IPlayerEntityState>().PlayerName, evnt.PlayerEntity.GetState<IPlayerEntityState>().PlayerIconIndex,
                                                Singleton<DataManager>.Instance.GetPlayerSavedData.GameSettings.PointsShotPlayer);
                }
                else
                {
                    ShowNewNotification("hider", evnt.PlayerEntity.GetState<IPlayerEntityState>().PlayerName, evnt.PlayerEntity.GetState<IPlayerEntityState>().PlayerIconIndex, Singleton<DataManager>.Instance.GetPlayerSavedData.GameSettings.PointsShotPlayer);
                }
            }
        }
    }
}
