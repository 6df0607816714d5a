/*
 * Sets up a celebrity NPC. On attach it shows the celebrity model picked by the attach token's
 * hairID. When it needs to move, it asks the CloutChasersManager for a destination, snaps it to
 * the navmesh, and marks it occupied while releasing the previous one. Four seconds after Start,
 * the ring objects are shown to a local player who is not the seeker. Update pauses the agent once
 * it is within 2 units of the end of its path.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using JustActNatural.Networking;
using UnityEngine.AI;
using JustActNatural.Core;
public class CelebritySetup : NPCEntityController
{
    public List<GameObject> rings = new List<GameObject>();
    public List<GameObject> celebs = new List<GameObject>();
    private GameObject _currentlyOccupiedDestination;


    private CloutChasersManager _manager;


    public override void Attached()
    {
        base.Attached();

        if (entity.AttachToken != null)
        {
            NPCAttachToken npcAttachSettings = entity.AttachToken as NPCAttachToken;
           
            // hairID is used as an index into celebs, so it must be within that list's range.
            SetCelebritySkin(npcAttachSettings.hairID);

        }
        // Appends a random number from 0 to 99 to the name, which tells the celebrities apart in
        // the debug logs.
        gameObject.name += Random.Range(0,100).ToString();

        _manager = StageManager.Instance as CloutChasersManager;
    }

    private void Start()
    {
        StartCoroutine(WaitLoadTime());
    }
    private IEnumerator WaitLoadTime()
    {
        // Waits four seconds before reading the local player's seeker flag.
        yield return new WaitForSeconds(4);

        if (!ConnectionManager.Instance.localEntityController.state.PlayerIsSeeker)
        {
            foreach (GameObject ring in rings)
            {
                ring.SetActive(true);
            }
        }
    }

    private void SetCelebritySkin(int _skinID)
    {
        celebs[_skinID].SetActive(true);
    }

    protected override void FindNewPosition()
    {
        Debug.Log("Celeb Find New Position called:" + gameObject.name);

        // Only the owner chooses destinations; others receive the choice through
        // state.TargetDestination.
        if(entity.IsOwner)
            state.TargetDestination = GetTargetDestination();
    }

    private Vector3 GetTargetDestination()
    {
        Vector3 targetPosition = Vector3.zero;
        NavMeshHit hit;

        // Kept so the previous destination can be released once the new one is claimed.
        GameObject _oldDestination = _currentlyOccupiedDestination;
        _currentlyOccupiedDestination = _manager.GetCelebDestination(_currentlyOccupiedDestination);
        var position = _currentlyOccupiedDestination.transform.position;

        // Samples the nearest navmesh point within 10 units, using area mask 1.
        if (NavMesh.SamplePosition(position, out hit, 10f, 1))
        {
            targetPosition = hit.position;
        }
        else
        {
            Debug.Log("Celeb Couldnt find position for destination:" + _currentlyOccupiedDestination.name);


            // Keeps asking the manager for destinations until one lies within 10 units of the
            // navmesh. There is no retry limit. The sampled navmesh point is then used.
            while (!NavMesh.SamplePosition(position, out hit, 10f, 1))
            {
                
                _currentlyOccupiedDestination = _manager.GetCelebDestination(_currentlyOccupiedDestination);

                position = _currentlyOccupiedDestination.transform.position;
            }
            targetPosition = hit.position;

        }

        // The new destination is claimed before the old one is released.
        _manager._occupiedDestinations.Add(_currentlyOccupiedDestination);
        _manager._occupiedDestinations.Remove(_oldDestination);
        return targetPosition;

    }

    protected override void Update()
    {
        if (_isFrozen)
        {
            return;
        }

        // Pauses once within 2 units of the path end, instead of waiting for exact arrival, and
        // only if not already paused.
        if (npcAgent.hasPath && npcAgent.remainingDistance <= 2.0f && !isPaused)
        {
            Pause();
        }
    }




}
