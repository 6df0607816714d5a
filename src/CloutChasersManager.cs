/*
 * Sets up the Clout Chasers stage: after the base setup the server spawns three celebrity entities
 * at random NavMesh points near this manager. GetCelebDestination hands out a destination object
 * that is neither listed in _occupiedDestinations nor the caller's current one.
 */
using System.Collections.Generic;
using Photon.Bolt;
using UnityEngine;
using UnityEngine.AI;
using JustActNatural.Core;
using JustActNatural.Networking;

public class CloutChasersManager : StageManager
{
    public List<GameObject> celebDestinations = new List<GameObject>();
    public List<GameObject> _occupiedDestinations = new List<GameObject>();
    public static int notificationCounter = 0;
    private int numOfCelebSkins = 5;


    protected override void Awake()
    {
        base.Awake();


        stageType = StageType.CloutChasers;


        if (BoltNetwork.IsServer)
        {

            int totalCelebs = 3;
            SpawnCelebs(totalCelebs);
        }
    }

    void SpawnCelebs(int amount)
    {
        for (int i = 0; i < amount; i++)
        {
            Vector3 ranPoint = Vector3.zero;
            NavMeshHit hit;
            // Picks a point inside a sphere of radius spawnDistanceRange around this object and
            // snaps it to the NavMesh within 0.1 units, area mask 1.
            Vector3 ran = transform.position + Random.insideUnitSphere * spawnDistanceRange;

            if (NavMesh.SamplePosition(ran, out hit, 0.1f, 1))
            {
                ranPoint = hit.position;
            }
            else
            {
                // Re-rolls until a sample hits the NavMesh, so the spawn point is always a NavMesh
                // position.
                do
                {
                    ran = transform.position + Random.insideUnitSphere * spawnDistanceRange;
                } while (NavMesh.SamplePosition(ran, out hit, 0.1f, 1) == false);
                ranPoint = hit.position;
            }

            var token = new NPCAttachToken();

            // The first two celebrities get hair 0 and 1; the rest draw from 2 to 6, since the int
            // Random.Range excludes its upper bound of 2 + 5.
            if (i < 2)
            {
                token.hairID = i;
            }
            else
            {
                token.hairID = Random.Range(2, 2 + numOfCelebSkins);
            }

            token.shirtID = Random.Range(0, stageShirts.Count);
            token.mouthID = Random.Range(0, 4);

            BoltEntity entity = BoltNetwork.Instantiate(BoltPrefabs.P_Entity_Celebrity, token, ranPoint, Quaternion.identity);
        }
    }


    public GameObject GetCelebDestination(GameObject _currentDest)
    {
        Debug.Log("Celeb grab desinationcalled");
        int index = Random.Range(0, celebDestinations.Count);
        // Re-rolls until the pick is neither occupied nor the destination passed in.
        while (_occupiedDestinations.Contains(celebDestinations[index]) || celebDestinations[index] == _currentDest)
        {

            index = Random.Range(0, celebDestinations.Count);
        }

        return celebDestinations[index];
    }


}
