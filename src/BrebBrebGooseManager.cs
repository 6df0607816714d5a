/*
 * Runs the bread-versus-goose stage: the server spawns a crowd of identical NPCs sized by the
 * saved ExtraNpcs setting, drips coins once the round starts, and picks respawn points away from
 * non-goose hiders. Awake never calls base.Awake, so it assigns StageManager.Instance and spawns
 * the NPCs itself. gooseCount only changes through UpdateGooseCount, which then notifies the
 * static gooseCountUpdated listeners. DoGooseCheck ends the round for every peer once every
 * HiderEntity in the scene is a goose.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using InPlainSight.Entity;
using JustActNatural.Core;
using JustActNatural.Networking;
using Photon.Bolt;
using UnityEngine;
using Random = UnityEngine.Random;

public class BrebBrebGooseManager : StageManager
{
    [SerializeField] private GameObject _gooseAttack;
    public delegate void BrebBrebGooseLocalEvent();
    public static event BrebBrebGooseLocalEvent gooseCountUpdated;
    private int _currentItems = 0;
    public int gooseCount = 1;


    protected override void Awake()
    {

        StageManager.Instance = this;
        
        if (BoltNetwork.IsServer)
        {
            // ExtraNpcs comes from the saved GameSettingsData and defaults to 0, so the base quota
            // is kept unless the player changed it.
            totalNPCs = totalNPCs + Singleton<DataManager>.Instance.GetPlayerSavedData.GameSettings.ExtraNpcs;

            for (int i = 0; i < totalNPCs; i++)
            {
                SpawnNPC();
            }
        }

        stageProfile.TryGetSettings(out _blur);

        stageType = StageType.BrebVsGoose;
    }

    protected override void SpawnNPC()
    {
        Vector3 ranPoint = GetRandomNavMeshPoint();

        NPCAttachToken token = new NPCAttachToken();
        // Every NPC here gets the same fixed hair, mouth and shirt, and is tracked in npcs.
        token.hairID = 0;
        token.mouthID = 0;
        token.shirtID = 3;

        BoltEntity entity = BoltNetwork.Instantiate(BoltPrefabs.P_Entity_NPC, token, ranPoint, Quaternion.identity);
        npcs.Add(entity);
    }

    public void UpdateGooseCount()
    {

        gooseCount++;

        // A static event with no subscribers is null, so it is only raised when something listens.
        if (gooseCountUpdated != null)
        {
            gooseCountUpdated();
        }
    }

    void SpawnCoin()
    {
        // The same ten-item cap as the other stages; the counter drops again in the pickup
        // handler.
        if (_currentItems < 10)
        {
            TokenItemSpawn itemToken = new TokenItemSpawn();
            itemToken.itemID = 1;

            BoltNetwork.Instantiate(BoltPrefabs.P_Entity_Item, itemToken, GetRandomNavMeshPoint(), Quaternion.identity);
            _currentItems++;

        }

    }

    public override void OnEvent(RoundStartEvent evnt)
    {
        DisableBlurEffect();

        if (BoltNetwork.IsServer)
        {
            // With more than five players a coin is tried every 2 seconds, otherwise every 3, with
            // the first after 1 second.
            if (ConnectionManager.Instance.players.Count > 5)
            {
                InvokeRepeating("SpawnCoin", 1, 2);
            }
            else
            {
                InvokeRepeating("SpawnCoin", 1, 3);
            }
        }
            
    }

    public Vector3 GetRespawnPointAwayFromBreadPlayers()
    {
        Vector3 point = StageManager.Instance.GetRandomNavMeshPoint();

        bool hasBreadPlayersNearby = true;
        // Caps the search at ten tries; if every try lands within 10 units of a bread player, the
        // tenth point is returned anyway.
        int safetyNet = 0;
        var allHiders = BoltNetwork.Entities.Where(x => x.StateIs<IHiderState>());


        while(hasBreadPlayersNearby && safetyNet < 10)
        {
            hasBreadPlayersNearby = false;

            // The loop always runs at least once, so the point picked before the loop is always
            // replaced.
            point = StageManager.Instance.GetRandomNavMeshPoint();

            safetyNet++;

            foreach (var hider in allHiders)
            {
                // if this is a bread player
                if(hider.GetState<IHiderState>().IsGoose == false)
                {
                    if(Vector3.Distance(hider.transform.position, point) < 10f)
                    {
                        Debug.Log("!Would have spawned near bread so trying again:" + safetyNet);
                        hasBreadPlayersNearby = true;
                    }
                
                }
            }
        }


        return point;
    }

    public override void OnEvent(PickupItemEvent evnt)
    {
        if (BoltNetwork.IsServer)
        {
            _currentItems--;
            if (evnt.ItemEntity != null)
            {
                BoltNetwork.Destroy(evnt.ItemEntity);
            }

        }

    }

    public void DoGooseCheck()
    {
        StartCoroutine(WaitedCheck());
    }

    /// <summary>
    /// Waits one second, then ends the round on every peer if every hider is a goose.
    /// </summary>
    IEnumerator WaitedCheck()
    {
        yield return new WaitForSeconds(1);
        // All returns true when no HiderEntity exists, so a scene with no hiders also ends the
        // round.
        if (FindObjectsOfType<HiderEntity>().All(x => x.state.IsGoose == true))
        {
            RoundEndEvent evnt = RoundEndEvent.Create(GlobalTargets.Everyone);
            evnt.Send();
        } 
    }

}
