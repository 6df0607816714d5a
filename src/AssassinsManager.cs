/*
 * Runs the Assassins stage on top of StageManager: the server raises the NPC quota for bigger
 * lobbies, tops the NPC population back up on a timer, and spawns coin items during a round under
 * a cap of ten. The coin count is a local counter raised by SpawnCoin and lowered by pickup
 * events, so it only tracks the server's items. RoundEndEvent cancels every repeating invoke on
 * this component, which stops both the NPC top-ups and the coin spawning.
 */
using System.Linq;
using Photon.Bolt;
using UnityEngine;
using UnityEngine.AI;
using JustActNatural.Core;
using JustActNatural.Networking;

public class AssassinsManager : StageManager
{
    private int _currentItems = 0;
    protected override void Awake()
    {
         // Runs before base.Awake, so the base setup sees the raised quota; with five or more
         // players totalNPCs grows by five.
         if (BoltNetwork.IsServer && ConnectionManager.Instance.players.Count > 4)
        {
            // Make the stage different if there are too many players. Makes it a challenge
            totalNPCs = totalNPCs + 5;
        }

        stageType = StageType.Assassins;
        base.Awake();
        
        // The first top-up runs 10 seconds after Awake, then one runs every 6 seconds, on the
        // server only.
        if(BoltNetwork.IsServer)
            InvokeRepeating("SpawnAdditionalNPCs", 10 , 6f);
    }

    protected override void SpawnNPC()
    {
        Vector3 ranPoint = GetRandomNavMeshPoint();

        NPCAttachToken token = new NPCAttachToken();
        token.hairID = Random.Range(0, stageHair.Count);
        token.shirtID = Random.Range(0, stageShirts.Count);
        token.mouthID = Random.Range(0, 4);
        
        BoltEntity entity =  BoltNetwork.Instantiate(BoltPrefabs.P_Entity_NPC_Assassins, token, ranPoint, Quaternion.identity);
    }

    public override void OnEvent(RoundStartEvent evnt)
    {
        base.OnEvent(evnt);
        if (BoltNetwork.IsServer)
            InvokeRepeating("SpawnCoin", 1, 5);
    }

    public override void OnEvent(RoundEndEvent evnt)
    {
        CancelInvoke();
    }

    private void SpawnAdditionalNPCs()
    {
        // Counts every networked entity with an INpcState, so NPCs from any source count toward
        // the quota.
        int currentNpcs = BoltNetwork.Entities.Count(x => x.StateIs<INpcState>());

        int diff = 0;

        // At or above the quota diff stays 0; with a quota of 15 and 12 alive, three NPCs are
        // spawned.
        if (currentNpcs < totalNPCs)
            diff = totalNPCs - currentNpcs;

        for (int i = 0; i < diff; i++)
        {
            SpawnNPCMidMatch();
        }
    }

    void SpawnCoin()
    {
        if(_currentItems < 10)
        {
           TokenItemSpawn itemToken = new TokenItemSpawn();
           itemToken.itemID = 1;

            BoltNetwork.Instantiate(BoltPrefabs.P_Entity_Item, itemToken, GetRandomNavMeshPoint(), Quaternion.identity);
            _currentItems++;

        }    
    }

    public override void OnEvent(PickupItemEvent evnt)
    {
        if (BoltNetwork.IsServer)
        {
            // Frees one slot under the ten-coin cap for each pickup handled on the server.
            _currentItems--;
            BoltNetwork.Destroy(evnt.ItemEntity);

        }

    }
}
