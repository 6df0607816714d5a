using UnityEngine;
using Photon.Bolt;
using System;
using InPlainSight.Entity;
using JustActNatural.Core;

//Any event specific to networked rounds should be here
namespace JustActNatural.Networking
{
  public class EntityListener : GlobalEventListener
  {

    //Array of behaviours that are turned on at the start of the round and off at the end
    public Behaviour[] behavioursToToggle;
    public GameObject[] objectsToTurnOff;

    private void Start()
    {
      NetworkGameManager.LocalRoundStartEvent += OnLocalRoundStart;
    }

    public override void OnEvent(RoundEndEvent evnt)
    {
      // Turns off this player's round behaviours and objects when any round end event arrives.
      foreach (Behaviour _behaviour in behavioursToToggle)
        _behaviour.enabled = false;

      foreach (GameObject _go in objectsToTurnOff)
        _go.SetActive(false);

      //Add a point if the player survives the round - even if they weren't shot
      if (GetComponent<PlayerMovementController>() != null)
      {
        GetComponent<HiderEntity>().SurvivorBonus();
      }

      if (StageManager.Instance.stageType == StageManager.StageType.BrebVsGoose)
      {
        // Requires more than four players in the dictionary.
        if (GetComponent<HiderEntity>().state.IsGoose == false && ConnectionManager.Instance.players.Count > 4)
        {
          AchievementManager.UnlockAchievement("ACH_NotDeadBread");
        }
      }
    }

    public override void OnEvent(TimerUpdateEvent evnt)
    {
      // Any timer update marks the match as started, for entities that missed the round start
      // event.
      GetComponent<EntitySetup>().DebugSetMatchStarted();
    }

    public void OnLocalRoundStart()
    {
      foreach (Behaviour _behaviour in behavioursToToggle)
        _behaviour.enabled = true;
    }

    public override void Disconnected(BoltConnection connection)
    {
      // Unsubscribed on disconnect too, so a stale listener does not toggle behaviours.
      NetworkGameManager.LocalRoundStartEvent -= OnLocalRoundStart;
    }

    private void OnDestroy()
    {
      NetworkGameManager.LocalRoundStartEvent -= OnLocalRoundStart;
    }
  }
}
