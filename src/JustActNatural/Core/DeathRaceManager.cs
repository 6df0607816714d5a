/*
 * Runs the race stage: it adds NPCs when more players are connected, spawns them around the
 * starting line, and turns each PlayerRaceFinishEvent into a finishing place and a score. One
 * place counter starts at 1 and moves up after each finish event. It sets the score for that
 * finisher and decides whether the local player earns the first-place achievement. On the server,
 * each finish also checks whether every player entity is marked dead, ends the round if so, and
 * refreshes the spectator's list.
 */
using System.Collections.Generic;
using System.Linq;
using Photon.Bolt;
using JustActNatural.Networking;
using UnityEngine;
using UnityEngine.AI;

namespace JustActNatural.Core
{
    public class DeathRaceManager : StageManager
    {
        public GameObject startingLine;

        public Vector3 NPCmovementBias = new Vector3(0, 0, 10);
        /// <summary>
        /// Place given to the next finisher. OnEvent reads it before incrementing it, so the first
        /// finish event sees 1.
        /// </summary>
        private int _currentPlace = 1;

        public static List<Transform> playerPositions = new List<Transform>();

        protected override void Awake()
        {
            // Added before base.Awake, so the server's spawn loop uses the raised count. With 7
            // players both checks pass and 10 NPCs are added.
            if (ConnectionManager.Instance.players.Count > 4)
            {
                totalNPCs += 5;
            }
            if (ConnectionManager.Instance.players.Count > 6)
            {
                totalNPCs += 5;
            }
            base.Awake();
            stageType = StageType.DeathRace;

            playerPositions.Sort();
        }

        private void FixedUpdate()
        {
            var sortedObjects = playerPositions.OrderBy(e => e.position.z).ToList();
        }

        public override void OnEvent(PlayerRaceFinishEvent evnt)
        {
            // The score is read for the current place before the counter moves on further down.
            var placementScore = GetPlacementScores();
            if (evnt.Player == ConnectionManager.Instance.localEntityController.entity)
            {
                ConnectionManager.Instance.localEntityController.controlledEntity.GetComponent<InPlainSight.Entity.HiderEntity>().deathRaceModeAction.FinishRace(placementScore);

                if (_currentPlace == 1)
                {
                    AchievementManager.UnlockAchievement("NEW_ACHIEVEMENT_FIRSTPLACE");
                }
            }

            UI.UIGameManager.Instance.notificationManager.ShowNewNotification("hider", evnt.Player.GetState<IPlayerEntityState>().PlayerName, evnt.Player.GetState<IPlayerEntityState>().PlayerIconIndex, placementScore);
            _currentPlace++;
            if (BoltNetwork.IsServer)
            {
                CheckAllPlayersFinished();
            }
        }

        public override Vector3 GetRandomNavMeshPoint()
        {
            Vector3 point = Vector3.zero;
            // Unlike the base version, this samples a sphere of radius 10 around the starting line
            // rather than around this object, so spawned and wandering NPCs stay near the start.
            Vector3 randNode = startingLine.transform.position + Random.insideUnitSphere * 10;
            if (NavMesh.SamplePosition(randNode, out NavMeshHit hit, 0.1f, 1))
            {
                point = hit.position;
                return point;
            }

            // Retries with no limit until a sample falls within 0.1 of area mask 1.
            while (!NavMesh.SamplePosition(randNode, out hit, 0.1f, 1))
            {
                randNode = startingLine.transform.position + Random.insideUnitSphere * 10;
            }
            point = hit.position;

            return point;
        }

        int GetPlacementScores()
        {
            // Place 1 earns PointsDRFirstPlace, and later places lose 3, 5, 6 and then 7 points.
            // With a setting of 10, fourth place gets 4 and fifth place onward gets 3.
            switch (_currentPlace)
            {
                case 1:
                    return DataManager.Instance.GetPlayerSavedData.GameSettings.PointsDRFirstPlace + 0;
                case 2:
                    return DataManager.Instance.GetPlayerSavedData.GameSettings.PointsDRFirstPlace - 3;
                case 3:
                    return DataManager.Instance.GetPlayerSavedData.GameSettings.PointsDRFirstPlace - 5;
                case 4:
                    return DataManager.Instance.GetPlayerSavedData.GameSettings.PointsDRFirstPlace - 6;
                default:
                    return DataManager.Instance.GetPlayerSavedData.GameSettings.PointsDRFirstPlace - 7;
            }
        }

        public int GetFinishPlace()
        {
            return _currentPlace;
        }

        private void CheckAllPlayersFinished()
        {
            // The round ends only when every entity carrying player state is flagged dead. The
            // spectator refresh runs either way.
            if (BoltNetwork.Entities.Where(x => x.StateIs<IPlayerEntityState>()).All(x => x.GetState<IPlayerEntityState>().PlayerIsDead))
            {
                RoundEndEvent.Create(GlobalTargets.Everyone).Send();
            }
            if (SpectatorController.Instance != null)
            {
                SpectatorController.Instance.UpdateDeadPlayers();
            }
        }
    }
}
