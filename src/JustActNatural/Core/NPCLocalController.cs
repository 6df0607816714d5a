/*
 * Gives each NPC its local look and idle wandering. Start picks a random hair and shirt from the
 * stage lists, enables the matching child models, then pauses. Movement alternates between two
 * steps. Pause stops the NavMeshAgent and schedules FindNewPosition 0.1 to 5 seconds later.
 * FindNewPosition sends the agent to a point from StageManager.Instance. Update calls Pause again
 * once the agent is within 0.4 of its goal. StageManager.Instance must be set before Start runs.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.AI;
using JustActNatural.Networking;

namespace JustActNatural.Core
{
    public class NPCLocalController : MonoBehaviour
    {
        public NavMeshAgent npcAgent;

        public Animator npcAnimator;
        [Header("Private Variables")]
        private bool _isFrozen;
        public ParticleSystem npcWalkParticleSystem;
        public List<Transform> playerHairTypes = new List<Transform>();
        public List<Transform> playerShirtTypes = new List<Transform>();


        // Use this for initialization
        public void Start()
        {
            //Setup
            int _hair = Random.Range(0, StageManager.Instance.stageHair.Count);
            int _shirt = Random.Range(0, StageManager.Instance.stageShirts.Count);
            // BuildNPCSkin matches by name with Single. Exactly one entry in each of
            // playerShirtTypes and playerHairTypes must share the chosen item's name, or it
            // throws.
            BuildNPCSkin(_hair, _shirt);
            Pause();
        }

        /// <summary>
        /// Create custom NPCs.
        /// </summary>
        /// <param name="hair"></param>
        /// <param name="shirt"></param>
        private void BuildNPCSkin(int hair, int shirt)
        {
            //Enable the one in the array if found
            playerShirtTypes.Single(_a => _a.name == StageManager.Instance.stageShirts[shirt].name).gameObject.SetActive(true);

            //Check for human model
            if (playerShirtTypes.Single(_a => _a.name == StageManager.Instance.stageShirts[shirt].name).TryGetComponent(out PlayerModelBase _model))
            {
                //Disable model if found
                _model.hoomanModel.SetActive(false);
            }

            //Enable the right hair.
            playerHairTypes.Single(_a => _a.name == StageManager.Instance.stageHair[hair].name).gameObject.SetActive(true);
        }

        private void Update()
        {
            if (_isFrozen)
                return;

            // Pause clears the path, so hasPath stops Pause from being called again every frame
            // while the agent waits.
            if (npcAgent.hasPath && npcAgent.remainingDistance <= 0.4f)
            {
                Pause();
            }
        }

        private void LateUpdate()
        {
            // Turns only while moving, which avoids LookRotation on a zero vector. A factor of 10
            // times deltaTime turns about a sixth of the remaining angle per frame at 60 fps.
            if (npcAgent.velocity.sqrMagnitude > Mathf.Epsilon)
            {
                transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(npcAgent.velocity.normalized), 10f * Time.deltaTime);
            }
        }

        private void FindNewPosition()
        {
            npcAgent.destination = StageManager.Instance.GetRandomNavMeshPoint();
            npcAgent.isStopped = false;
            npcWalkParticleSystem.Play();
            npcAnimator.SetBool("isWalking", true);
        }

        /// <summary>
        /// Waits 0.1 to 5 seconds, then picks a new target.
        /// </summary>
        private void Pause()
        {
            npcAgent.isStopped = true;
            // Clearing the path makes hasPath false, which keeps Update from scheduling another
            // FindNewPosition.
            npcAgent.ResetPath();
            npcWalkParticleSystem.Stop();
            npcAnimator.SetBool("isWalking", false);
            var _freezeTime = Random.Range(0.1f, 5f);
            Invoke("FindNewPosition", _freezeTime);
        }
    }
}
