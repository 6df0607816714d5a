/*
 * Warps NPCs between paired warp points and, on HeadHunters and Assassins stages, teleports them
 * to random navmesh spots. Clients are kept in step through the networked WarpLocation state. The
 * owner handles trigger warps and the server runs the periodic random teleports. Clients respond
 * to WarpLocation changes by moving to the new value. _canWarp blocks trigger warps during a move,
 * and for seven seconds after a trigger warp.
 */
using UnityEngine;
using Photon.Bolt;
using Photon.Bolt.Utils;
using JustActNatural.Networking;
using JustActNatural.Core;
using UnityEngine.AI;
using System.Collections;


public class NPCWarpController : EntityBehaviour<INpcState>
{
    /// <summary>
    /// A random teleport fires when Random.Range(0, warpChance) returns 0, which is a 1 in 5 chance
    /// per attempt at the default.
    /// </summary>
    public int warpChance = 5;



    bool _canWarp = true;

    void Start()
    {
        state.AddCallback("WarpLocation", OnClientWarp);

        if(BoltNetwork.IsServer)
        {

            if (StageManager.Instance.stageType == StageManager.StageType.HeadHunters || StageManager.Instance.stageType == StageManager.StageType.Assassins)
            {
                // The first attempt comes after 9 to 18 seconds, because the integer Random.Range
                // excludes 19. Later attempts come every 15 seconds.
                InvokeRepeating("RandomTeleport", Random.Range(9, 19), 15);
            }

        }
        
    }




    void OnClientWarp()
    {
        // The server has already moved the NPC itself, so only clients act on the callback.
        if (BoltNetwork.IsClient)
        {
          

            StartCoroutine(Warp(null));
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if(other.tag == "Warp" && entity.IsOwner)
        {
            if (!_canWarp)
            {
                return;
            }

            // Warps on 1 in 6 trigger entries, because the integer Random.Range excludes 6.
            if (Random.Range(0, 6) == 0)
            {
                StartCoroutine(Warp(other.GetComponent<StageWarp>()));
            }
         


        }
    }

    private void RandomTeleport()
    {
        if (Random.Range(0, warpChance) == 0)
        {
            // The NavMeshAgent is disabled while the transform is set directly, then re-enabled
            // and force-stopped at the new spot.
            GetComponent<NavMeshAgent>().enabled = false;
            _canWarp = false;


           
            if (BoltNetwork.IsServer)
            {
                    Vector3 _newPos = StageManager.Instance.GetRandomNavMeshPoint();
                    gameObject.transform.position = _newPos;

                    state.WarpLocation = _newPos;

              
            }


            GetComponent<NavMeshAgent>().enabled = true;

            GetComponent<NPCEntityController>().ForceStop();
            _canWarp = true;
        }
      
    }
    IEnumerator Warp(StageWarp _warp)
    {

        // On clients the warp argument is null and WarpLocation supplies the destination, so only
        // the server reads _warp.sisterObj.
        yield return new WaitForSeconds(0.3f);

        GetComponent<NavMeshAgent>().enabled = false;
        _canWarp = false;
        if (BoltNetwork.IsServer)
        {
            gameObject.transform.position = _warp.sisterObj.transform.position;
            state.WarpLocation = _warp.sisterObj.transform.position;
          
        }
        else 
        { 
            gameObject.transform.position = state.WarpLocation;

        }

        GetComponent<NavMeshAgent>().enabled = true;

        GetComponent<NPCEntityController>().ForceStop();


        // Seven-second lockout before another trigger warp.
        yield return new WaitForSeconds(7);
        _canWarp = true;
    }
}
