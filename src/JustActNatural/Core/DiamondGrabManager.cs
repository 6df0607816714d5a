/*
 * Drives the diamond stage on the server. A repeating timer picks a spawn zone, a child spawner in
 * that zone produces a diamond, and the zone stays marked occupied until that diamond is picked
 * up. FixedUpdate keeps a count of spawners holding an item, and ChooseSpawn stops once that count
 * reaches maxDiamonds or every zone is occupied. Pickup events show a notification on every peer,
 * but only the server frees the zone, forgets the entity and destroys it. At round end the server
 * stops the timer and destroys the tracked diamonds.
 */
using System.Collections.Generic;
using JustActNatural.Networking;
using JustActNatural.UI;
using Photon.Bolt;
using UnityEngine;

namespace JustActNatural.Core
{
    public class DiamondGrabManager : StageManager
    {
        public ItemSpawner[] diamondSpawns;
        public GameObject[] diamondSpawnZones;

        public int diamondSpawnDelay;
        public int maxDiamonds;

        int _currentItems = 0;

        /// <summary>
        /// Zones that currently hold a diamond. SpawnItem adds a zone here, and the pickup handler
        /// removes the zone of the spawner whose item was taken.
        /// </summary>
        List<GameObject> _occupiedSpawnZones = new List<GameObject>();
        List<BoltEntity> _itemEntites = new List<BoltEntity>();

        protected override void Awake()
        {
            base.Awake();
            stageType = StageType.DiamondGrab;
        }

        private void Start()
        {
            if (BoltNetwork.IsServer)
            {
                if (ConnectionManager.Instance.players.Count > 5)
                {
                    // With six or more players, diamonds arrive 2 seconds sooner; for example, a
                    // delay of 8 becomes 6. This runs before InvokeRepeating so that the shorter
                    // period takes effect.
                    diamondSpawnDelay -= 2;
                }
                InvokeRepeating("ChooseSpawn", 1f, diamondSpawnDelay);
            }
        }

        private void FixedUpdate()
        {
            if (BoltNetwork.IsServer)
            {
                // Recounts only on every tenth network frame, so ChooseSpawn may see a count up to
                // ten frames old.
                if (BoltNetwork.Frame % 10 != 0) return;
                _currentItems = 0;

                foreach (ItemSpawner spawn in diamondSpawns)
                {
                    if (spawn.activeItem != null)
                    {
                        _currentItems++;
                    }
                }
            }
        }

        private void ChooseSpawn()
        {
            if (_occupiedSpawnZones.Count == diamondSpawnZones.Length) return;

            int spawnIndex = Random.Range(0, diamondSpawnZones.Length);
            if (_currentItems >= maxDiamonds) return;

            // If the drawn zone is taken, this falls back to the lowest-index free zone. One
            // exists because the early return above rules out a full list, and zones are only
            // added when they are free.
            if (_occupiedSpawnZones.Contains(diamondSpawnZones[spawnIndex]))
            {
                for (int i = 0; i < diamondSpawnZones.Length; i++)
                {
                    if (!_occupiedSpawnZones.Contains(diamondSpawnZones[i]))
                    {
                        spawnIndex = i;
                        break;
                    }
                }
            }

            int childIndex = Random.Range(0, diamondSpawnZones[spawnIndex].transform.childCount);
            SpawnItem(diamondSpawnZones[spawnIndex].transform.GetChild(childIndex).GetComponent<ItemSpawner>(), spawnIndex, childIndex);
        }

        void SpawnItem(ItemSpawner selectedSpawner, int targetZone, int _childIndex)
        {
            if (!BoltNetwork.IsServer)
                return;

            // A busy spawner is swapped for its neighbour: the previous child, or the next one
            // when the index is 0. For example, busy child 3 tries child 2. If the neighbour is
            // busy too, nothing spawns this tick.
            if (selectedSpawner.isAvailable == false)
            {
                if (_childIndex != 0) _childIndex--;
                else _childIndex++;
                selectedSpawner = diamondSpawnZones[targetZone].transform.GetChild(_childIndex).GetComponent<ItemSpawner>();
                if (selectedSpawner.isAvailable == false) return;
            }

            var _diamondSpawned = selectedSpawner.SpawnItem();
            _itemEntites.Add(_diamondSpawned);
            _occupiedSpawnZones.Add(diamondSpawnZones[targetZone]);
        }

        public override void OnEvent(PickupItemEvent evnt)
        {
            UIGameManager.Instance.notificationManager.ShowNewNotification("hider", evnt.Player.GetState<IPlayerEntityState>().PlayerName, evnt.Player.GetState<IPlayerEntityState>().PlayerIconIndex, DataManager.Instance.GetPlayerSavedData.GameSettings.PointsGrabDiamond);

            if (BoltNetwork.IsServer && _itemEntites.Contains(evnt.ItemEntity))
            {
                foreach (ItemSpawner spawn in diamondSpawns)
                {

                    // Matches the picked entity to its spawner to find which zone to free. The
                    // zone comes from the spawner's myZone.
                    if (spawn.activeItem != null && spawn.activeItem == evnt.ItemEntity)
                    {
                        _occupiedSpawnZones.Remove(spawn.myZone);
                        _itemEntites.Remove(evnt.ItemEntity);

                        BoltNetwork.Destroy(evnt.ItemEntity.gameObject);
                    }
                }
            }
        }

        public override void OnEvent(RoundEndEvent evnt)
        {
            if (BoltNetwork.IsServer)
            {
                CancelInvoke();
                // Destroys every diamond still tracked. Picked-up diamonds were already removed
                // from the list when they were taken.
                foreach (BoltEntity diamond in _itemEntites)
                {
                    BoltNetwork.Destroy(diamond.gameObject);
                }
            }
        }
    }
}
