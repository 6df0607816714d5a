/*
 * Drives a NavMeshAgent around a looping list of waypoints. Start sets the first destination,
 * Update watches for arrival within 0.4 units, and Pause schedules the next destination after
 * waitTime.
 */
using System.Collections.Generic;
using UnityEngine.AI;
using UnityEngine;

//moves an NPC through its target points in order, waiting at each one before heading to the next
public class CustomPathAI : MonoBehaviour
{
    public NavMeshAgent npcAgent;
    public List<Transform> targetPoints = new List<Transform>();
    public float waitTime;
    private Transform _currentTargetPos;
    private int _currentTargetLocationIndex;

    void Start()
    {
        SetNextTarget();
    }

    void Update()
    {
        if(npcAgent.hasPath && npcAgent.remainingDistance <= 0.4f)
        {
            Pause();
        }
    }

    void SetNextTarget()
    {
        // The index starts at 0 and is advanced before use, so the first destination is
        // targetPoints[1]. With three points the order then runs 1, 2, 0, 1 and so on.
        if(_currentTargetLocationIndex < targetPoints.Count - 1)
        {
           _currentTargetLocationIndex++;
        }
        else
        {
            _currentTargetLocationIndex = 0;
        }
        npcAgent.destination = targetPoints[_currentTargetLocationIndex].position;
    }

    void Pause()
    {
        // Update calls Pause on every frame that the agent stays near the point, so this guard
        // keeps a single pending switch instead of one per frame.
        if (IsInvoking("SetNextTarget"))
        {
            return;
        }
        Invoke("SetNextTarget", waitTime);
    }
}
