/*
 * Runs the stage built around a king and nobles. The server spawns these targets and tops up
 * ordinary NPCs on a timer, while every peer tracks shots on NPCs, the jail cage and the round's
 * scoring. The number of targets and the seeker's allowance of NPC shots both grow with player
 * count. The server ends the round when shots reach that allowance or when AllNoblesKilled is
 * called. Opening the jail goes through a networked FreeJailEvent, which animates the cage, blocks
 * reopening for 10 seconds and raises a static local event.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using JustActNatural.Networking;
using TMPro;
using Photon.Bolt;
using UnityEngine;
using UnityEngine.AI;

namespace JustActNatural.Core
{
    public class KillTheKingManager : StageManager
    {
        // Public variables
        public int numOfNobles = 2;
        public List<GameObject> targetsHealthDisplays = new List<GameObject>();

        public Transform jailSpawnLocation;
        public Animator jailCageAnimator;
        public bool canOpenJail = true;

        public TextMeshProUGUI maxNPCsDisplay;
        public TextMeshProUGUI npcsLeftDisplay;
        public GameObject seekerNPClimitUIDisplay;

        public GameObject jailBounds;

        public AudioClip jailBreakSFX;

        /// <summary>
        /// The seeker's allowance of NPC shots: 10 by default, 15 from 4 players and 20 from 7.
        /// </summary>
        int _maxNPCsShot = 10;
        private int _npcsShot = 0;
        /// <summary>
        /// Next health-display slot for a noble; slot 0 is reserved for the king.
        /// </summary>
        int _nobleIndex = 1;

        public delegate void LocalJailEvent();

        public static event LocalJailEvent LocalJailOpenedEvent;

        protected override void Awake()
        {
            base.Awake();
            stageType = StageType.KillTheKing;



            // With 4 to 6 players there are 3 targets and 15 shots; with 7 or more, 4 targets and
            // 20. targetsHealthDisplays must hold at least numOfNobles entries for the loop below.
            if (ConnectionManager.Instance.players.Count >= 4)
            {
                numOfNobles++;
                _maxNPCsShot += 5;
            }
            if (ConnectionManager.Instance.players.Count >= 7)
            {
                numOfNobles++;
                _maxNPCsShot += 5;
            }

            for (int i = 0; i < numOfNobles; i++)
            {
                targetsHealthDisplays[i].SetActive(true);
            }

            if (BoltNetwork.IsServer)
            {
                SpawnNobles();
            }

            if (BoltNetwork.IsServer)
            {
                // First top-up comes after 10 seconds, then every 6 seconds, on the server only.
                InvokeRepeating("SpawnAdditionalNPCs", 10f, 6);
            }
        }

        void SpawnNobles()
        {
            for (int i = 0; i < numOfNobles; i++)
            {
                Vector3 point = Vector3.zero;
                // Same sampling as the base GetRandomNavMeshPoint: retry around this object until
                // a point lies within 0.1 of area mask 1.
                Vector3 randNode = transform.position + Random.insideUnitSphere * spawnDistanceRange;
                if (NavMesh.SamplePosition(randNode, out NavMeshHit hit, 0.1f, 1))
                {
                    point = hit.position;
                }
                else
                {
                    while (!NavMesh.SamplePosition(randNode, out hit, 0.1f, 1))
                    {
                        randNode = transform.position + Random.insideUnitSphere * spawnDistanceRange;
                    }
                    point = hit.position;
                }


                // Instantiate King Entity
                if (i == 0)
                {
                    // Spawn King - Always a King!
                    BoltNetwork.Instantiate(BoltPrefabs.P_Entity_King, point, Quaternion.identity);
                }
                else
                {
                    // Spawn Nobles
                    // For second & third targets that will always be a noble to add diversity to the game
                    BoltNetwork.Instantiate(BoltPrefabs.P_Entity_Noble, point, Quaternion.identity);
                }
            }
        }

        /// <summary>
        /// Returns the display index for a target. The king gets 0; nobles get consecutive slots
        /// from 1, so the first noble gets 1 and the second gets 2.
        /// </summary>
        public int ActivateNobleHealthDisplay(bool _isKing)
        {
            if (_isKing)
            {
                targetsHealthDisplays[0].SetActive(true);
                return 0;
            }

            targetsHealthDisplays[_nobleIndex].SetActive(true);
            _nobleIndex++;
            return _nobleIndex - 1;
        }

        public void OpenJail()
        {
            // Cleared locally at once, so any check of canOpenJail fails from here on, before the
            // event handler runs.
            canOpenJail = false;
            FreeJailEvent.Create().Send();
        }

        public override void OnEvent(FreeJailEvent evnt)
        {
            // Play Sound
            SoundManager.Instance.Play(jailBreakSFX, false);
            jailCageAnimator.SetBool("Open", true);
            canOpenJail = false;
            StartCoroutine(JailOpenDelay());
            LocalJailOpenedEvent();
        }

        public override void OnEvent(ShootEvent evnt)
        {
            Debug.Log("KK Shoot event 0");
            // Only shots with IsPlayer false and a non-null target count toward the limit. Each
            // peer keeps its own count.
            if (!evnt.IsPlayer){
                if (evnt.Target != null)
                {
                    Debug.Log("KK Shoot event 2");
                    _npcsShot++;

                    if (ConnectionManager.Instance.localEntityController.state.PlayerIsSeeker)
                    {
                        Debug.Log("KK Shoot event 3");
                        // Shows the shots left; with a limit of 15 and 4 shots taken, it shows 11.
                        npcsLeftDisplay.text = (_maxNPCsShot - _npcsShot).ToString();
                    }

                    // Only the server sends the end event, so it goes out once.
                    if (_npcsShot >= _maxNPCsShot && BoltNetwork.IsServer)
                    {
                        RoundEndEvent.Create(GlobalTargets.Everyone).Send();
                    }
                }
            }
        }

        /// <summary>
        /// Keeps the cage open and blocks reopening for 10 seconds after each jail break.
        /// </summary>
        IEnumerator JailOpenDelay()
        {
            yield return new WaitForSeconds(10f);
            jailCageAnimator.SetBool("Open", false);
            canOpenJail = true;
        }

        public void AllNoblesKilled()
        {
            if (BoltNetwork.IsServer)
            {
                RoundEndEvent.Create(GlobalTargets.Everyone).Send();
            }
        }

        public override void OnEvent(RoundEndEvent evnt)
        {
            CancelInvoke();
            // Seekers score PointsWinKillTheKing when the round ends because all players are dead
            // or time is up. Non-seekers score it on any other ending.
            if (evnt.EndedByAllPlayersDead || evnt.EndedByTimeUp)
            {
                if (ConnectionManager.Instance.localEntityController.state.PlayerIsSeeker)
                {
                    ConnectionManager.Instance.localEntityController.state.PlayerScore += (DataManager.Instance.GetPlayerSavedData.GameSettings.PointsWinKillTheKing);
                }
            }
            else
            {
                if (!ConnectionManager.Instance.localEntityController.state.PlayerIsSeeker)
                {
                    ConnectionManager.Instance.localEntityController.state.PlayerScore += (DataManager.Instance.GetPlayerSavedData.GameSettings.PointsWinKillTheKing);
                }
            }
        }

        public override void OnEvent(RoundStartEvent evnt)
        {
            if (ConnectionManager.Instance.localEntityController.state.PlayerIsSeeker)
            {
                seekerNPClimitUIDisplay.SetActive(true);
                npcsLeftDisplay.text = _maxNPCsShot.ToString();
                maxNPCsDisplay.text = "/" + _maxNPCsShot.ToString();
            }
        }
        
        void SpawnAdditionalNPCs()
        {
            // Removes numOfNobles from the count of NPC-state entities before comparing it with
            // totalNPCs. Example: with totalNPCs 20, 18 entities and 3 targets give 15, so 5 are
            // spawned.
            var currentNpcsInTheScene = BoltNetwork.Entities.Count(x => x.StateIs<INpcState>());
            currentNpcsInTheScene -= numOfNobles;
            var npcsToBeSpawned = 0;

            if (currentNpcsInTheScene < totalNPCs)
            {
                npcsToBeSpawned = totalNPCs - currentNpcsInTheScene;
            }

            Debug.Log("Spawning more NPCs" + currentNpcsInTheScene.ToString() + "|" + npcsToBeSpawned.ToString());
            for (int i = 0; i < npcsToBeSpawned; i++)
            {
                SpawnNPCMidMatch();
            }
        }
    }
}
