/*
 * Runs the Headhunters stage, where a single hat item (item ID 3) makes its holder sheriff. The
 * server keeps a hat count in _totalHats: it goes up when a hat spawns and down on each pickup
 * event. Timed checks re-spawn a hat when neither a hat nor a sheriff exists. If a pickup leaves
 * more than one sheriff, every sheriff but the first is told to step down. Each peer handles the
 * demotion of its own entity. Seekers get a periodic hint zone near the hat or the sheriff, and
 * the server tops up NPCs to the stage target.
 */
using InPlainSight.Entity;
using JustActNatural.Networking;
using JustActNatural.Core;
using UnityEngine;
using Photon.Bolt;
using System.Linq;
using System.Collections;
using System.Collections.Generic;

public class HeadhuntersManager : StageManager
{
    public GameObject seekerHintZone;
    /// <summary>
    /// Counted only on the server. Every PickupItemEvent lowers it, whatever item was picked up.
    /// </summary>
    int _totalHats = 0;
    protected override void Awake()
    {
        base.Awake();
        stageType = StageType.HeadHunters;

        if (BoltNetwork.IsServer)
        {
            // Both checks start after 10 seconds and repeat every 5 and 6 seconds. They are
            // invoked by method name, so renaming either method stops them without a compile
            // error.
            InvokeRepeating("CheckSheriffStatus", 10, 5);
            InvokeRepeating("SpawnAdditionalNPCs", 10, 6);
        }
    }

    private void Start()
    {
        if(BoltNetwork.IsServer)
        {
            var token = new TokenItemSpawn();
            token.itemID = 3;
            // Spawned once at stage start at a random NavMesh point, so the count begins at 1.
            BoltNetwork.Instantiate(BoltPrefabs.P_Entity_Item, token, GetRandomNavMeshPoint(), Quaternion.identity);
            _totalHats++;
            Debug.LogError("HATS: " + _totalHats.ToString());
        }
    }

    public override void OnEvent(RoundStartEvent evnt)
    {
        DisableBlurEffect();

        if (ConnectionManager.Instance.localEntityController.state.PlayerIsSeeker)
        {
            // Only the local seeker schedules hints: the first after 7 seconds, then one every 15.
            InvokeRepeating("SeekerHint", 7, 15);
        }
    }

    private void SpawnAdditionalNPCs()
    {
        // Counts every networked entity with NPC state. For example, a target of 20 with 17
        // present spawns 3, and a count at or above the target spawns none.
        var npcs = BoltNetwork.Entities.Count(x => x.StateIs<INpcState>());
        int spawnAmount = 0;

        if (npcs < totalNPCs)
        {
            spawnAmount = totalNPCs - npcs; 
        }

        for (int i = 0; i < spawnAmount; i++)
        {
            SpawnNPCMidMatch();
        }
    }

    private void SeekerHint()
    {
        // Finds the hat by its spawned object name, so a renamed prefab or a second item of the
        // same prefab changes which object is found.
        var hatEntity = GameObject.Find("P_Entity_Item(Clone)");

        if(hatEntity != null)
        {
            // Only the x and z parts of a random point inside a 10-unit sphere are used, so the
            // zone lands within 10 units sideways at the target's own height.
            var randVector = Random.insideUnitSphere * 10;
            var tarVector = new Vector3(hatEntity.transform.position.x + randVector.x, hatEntity.transform.position.y, hatEntity.transform.position.z + randVector.z);

            seekerHintZone.transform.position = tarVector;

            seekerHintZone.SetActive(true);

            StartCoroutine(SeekerHintVanish());
        }

        else
        {
            // With no hat in the scene, each sheriff found moves the same zone in turn. With
            // several sheriffs, the zone ends at the last one, and each move starts its own
            // 3-second hide.
            var hiders = BoltNetwork.Entities.Where(x => x.StateIs<IHiderState>());

            foreach (var hider in hiders)
            {
                if (hider.GetState<IHiderState>().IsSheriff)
                {
                    hatEntity = hider.transform.gameObject;

                    var randVector = Random.insideUnitSphere * 10;
                    var tarVector = new Vector3(hatEntity.transform.position.x + randVector.x, hatEntity.transform.position.y, hatEntity.transform.position.z + randVector.z);

                    seekerHintZone.transform.position = tarVector;

                    seekerHintZone.SetActive(true);

                    StartCoroutine(SeekerHintVanish());
                }
            }
        }
    }

    private IEnumerator SeekerHintVanish()
    {
        yield return new WaitForSeconds(3);
        seekerHintZone.SetActive(false);
    }

    private void CheckSheriffStatus()
    {
        Debug.LogError("Checking sheriff status");
        var hiders = BoltNetwork.Entities.Where(x => x.StateIs<IHiderState>());

        bool sheriff = false;
        foreach (BoltEntity entity in hiders)
        {
            if (entity.GetState<IHiderState>().IsSheriff)
            {
                Debug.LogError("Foudn a sheriff in safety check");
                sheriff = true;
            }
        }

        // A new hat is spawned only when no hider is sheriff and the count shows no hat.
        if(!sheriff)
        {
            if (_totalHats < 1)
            {
                Debug.LogError("FORCE SPAWNING NEW HAT: ");
                var token = new TokenItemSpawn();
                token.itemID = 3;
                BoltNetwork.Instantiate(BoltPrefabs.P_Entity_Item, token, GetRandomNavMeshPoint(), Quaternion.identity);
                _totalHats++;
                Debug.LogError("HATS: " + _totalHats.ToString());
            }
        }
    }

    public override void OnEvent(PlayerHeadHuntersDeathEvent evnt)
    {
    }

    public override void OnEvent(HeadHuntersWarpEvent evnt)
    {
        if(BoltNetwork.IsServer)
        {
            Debug.LogError("HATS: " + _totalHats.ToString());
            Debug.LogError("NEW HAT SPAWN EVENT RECV");
            // Uses the same count guard as the timed check, so a warp event cannot add a second
            // hat while one is counted.
            if (_totalHats < 1)
            {
                var token = new TokenItemSpawn();
                token.itemID = 3;
                BoltNetwork.Instantiate(BoltPrefabs.P_Entity_Item, token, GetRandomNavMeshPoint(), Quaternion.identity);
                Debug.LogError("SPAWNING NEW HAT");
                _totalHats++;
                Debug.LogError("HATS: " + _totalHats.ToString());
            }
        }
    }

    public override void OnEvent(PickupItemEvent evnt)
    {
        if(BoltNetwork.IsServer)
        {
            Debug.LogError("HATS: " + _totalHats.ToString());
            _totalHats--;
            Debug.LogError("HATS: " + _totalHats.ToString());
            // The picked-up entity is destroyed on the server, and that removes it for everyone.
            BoltNetwork.Destroy(evnt.ItemEntity.gameObject);

            var allPlayersReady = BoltNetwork.Entities.Where(x => x.StateIs<IPlayerEntityState>()).All(x => x.GetState<IPlayerEntityState>().PlayerReady);
            // The query is lazy and is evaluated again by Count and by Skip. The first sheriff in
            // entity order keeps the role, and each extra one gets its own event.
            var sheriffs = BoltNetwork.Entities.Where(x => x.StateIs<IHiderState>()).Where(x => x.GetState<IHiderState>().IsSheriff);
            if (sheriffs.Count() >= 2)
            {
                Debug.LogError("FOUND 2 SHERIFS");
                foreach (var sheriff in sheriffs.Skip(1))
                {
                    var sheriffEvent = SheriffChangeStateEvent.Create();
                    sheriffEvent.Target = sheriff;
                    sheriffEvent.Send();
                }
            }
        }
    }

    /// <summary>
    /// Received on every peer. Only the peer that controls the target entity acts on it.
    /// </summary>
    public override void OnEvent(SheriffChangeStateEvent evnt)
    {
        // IF LOCAL PLAYER IS SET AS SHERIFF
        // (SHERIFF PLAYERS WILL CHANGE THEMSELVES WHEN GAINING THE HAT)
        if (evnt.Target == ConnectionManager.Instance.localEntityController.controlledEntity)
        {
            // Set the local player to NOT Sheriff (remove crown, change HP farmable to FALSE, etc etc)
            ConnectionManager.Instance.localEntityController.controlledEntity.GetComponent<HiderEntity>().SetSherifState(false);
        }
    }
}
