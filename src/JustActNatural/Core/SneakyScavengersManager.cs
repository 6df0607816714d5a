/*
 * Runs the fruit scavenging stage. Start binds one UI display to each connected player. On the
 * server, it tops NPCs back up to totalNPCs every 6 seconds after a 10-second delay. Each
 * ScavengersPickFruitEvent plays a sound and updates the picker's display on every peer. Only the
 * server counts picks per player entity and ends the round when one reaches winFruitAmount.
 */
using System.Collections.Generic;
using System.Linq;
using JustActNatural.Networking;
using Photon.Bolt;
using UnityEngine;
using UnityEngine.AI;

namespace JustActNatural.Core
{
    public class SneakyScavengersManager : StageManager
    {
        public enum FRUITTYPE
        {
            Orange,
            Apple,
            Banana,
            Pear
        }
        public List<UIScavengersPlayerDisplay> _playerDisplays = new List<UIScavengersPlayerDisplay>();

        public AudioClip fruitPickSFX;

        public Camera scavengersCam;

        private Dictionary<BoltEntity, int> _playerFruitCounts = new Dictionary<BoltEntity, int>();

        public int winFruitAmount = 4;

        protected override void Awake()
        {
            // Set before base.Awake here; the base Awake does not read stageType.
            stageType = StageType.Scavengers;
            base.Awake();
        }

        void Start()
        {
            int i = 0;
            // _playerDisplays needs at least as many entries as there are connected players.
            // Displays are filled in the dictionary's enumeration order.
            foreach (PlayerEntityController p in ConnectionManager.Instance.players.Values)
            {
                _playerDisplays[i].SetPlayerData(p.entity, p.state.PlayerName, p.state.PlayerIconIndex);
                _playerDisplays[i].gameObject.SetActive(true);
                i++;
            }

            if (BoltNetwork.IsServer)
            {
                InvokeRepeating("SpawnAdditionalNPCs", 10f, 6);
            }
        }

        public override void OnEvent(ScavengersPickFruitEvent evnt)
        {
            // Play Sound
            SoundManager.Instance.Play(fruitPickSFX, false);

            foreach (UIScavengersPlayerDisplay player in _playerDisplays)
            {
                if (evnt.Player == player.myPlayer)
                {
                    player.IncreaseFruitCount(evnt.FruitPicked);
                }
            }

            if (BoltNetwork.IsServer)
            {
                // Every pick counts, whatever the fruit type, so with the default winFruitAmount
                // any 4 picks win.
                if (_playerFruitCounts.ContainsKey(evnt.Player))
                {
                    _playerFruitCounts[evnt.Player]++;
                }
                else
                {
                    _playerFruitCounts[evnt.Player] = 1;
                }

                // Checked after each pick, so the pick that brings a count to winFruitAmount ends
                // the round.
                if (_playerFruitCounts[evnt.Player] >= winFruitAmount)
                {
                    RoundEndEvent.Create(GlobalTargets.Everyone).Send();
                }

            }
        }

        void SpawnAdditionalNPCs()
        {
            // Unlike the king stage, every NPC-state entity counts toward totalNPCs here.
            var currentNpcsInTheScene = BoltNetwork.Entities.Count(x => x.StateIs<INpcState>());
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
