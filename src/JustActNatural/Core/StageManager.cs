/*
 * Base class for the per-stage managers. Awake publishes the instance through the static Instance
 * field. On the server it spawns totalNPCs plus the saved ExtraNpcs setting as networked NPCs, and
 * on every peer it fetches the Blur settings from the stage's post-processing profile. Spawn
 * points come from GetRandomNavMeshPoint, which subclasses may override. NPC looks are random
 * hair, shirt and mouth indices carried in an attach token. RoundStartEvent turns the blur off,
 * and RoundEndEvent sets a flag after which mid-match spawns are skipped.
 */
using System.Collections.Generic;
using JustActNatural.Networking;
using Photon.Bolt;
using SCPE;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Rendering.PostProcessing;

namespace JustActNatural.Core
{
    /// <summary>
    /// This base class must be attached to a GameObject
    /// Derived class should override all its functions for various stages in each scene
    /// Or you may simply use this base class for a scene with static features
    /// </summary>
    public class StageManager : GlobalEventListener
    {
        /// <summary>
        /// The most recently awakened manager. It is set first thing in Awake, so other components
        /// should read it only after that.
        /// </summary>
        public static StageManager Instance;

        public enum StageType {
            DiamondGrab,
            DeathRace,
            KillTheKing,
            Assassins,
            CloutChasers,
            Scavengers,
            HeadHunters,
            BrebVsGoose,
            Vampire
        }

        [HideInInspector]
        public StageType stageType;
        [HideInInspector]
        public List<BoltEntity> npcs = new List<BoltEntity>();

        public GameModeData gameMode;
        public PostProcessProfile stageProfile;

        public float spawnDistanceRange = 30f;
        public float npcMovementRange = 10f;
        [SerializeField]
        private bool _showGizmos;

        //items
        public List<Item> hiderItems = new List<Item>();
        public List<Item> seekerItems = new List<Item>();
        public List<ClothesItem> stageHair = new List<ClothesItem>();
        public List<ClothesItem> stageShirts = new List<ClothesItem>();



        public int totalNPCs;
        public BoxCollider seekerMovementBounds;
        public bool DRSeekerRotateAround;
        public bool seekerInMiddle;
        public Transform seekerRotationPoint;
        public float seekerRotationDistance;
        
        /// <summary>
        /// Set by RoundEndEvent and never cleared here. Only SpawnNPCMidMatch checks it.
        /// </summary>
        bool _roundEnded;
        
        [Header("Private Variables")] 
        protected Blur _blur;

        public void EnableBlurEffect()
        {
            // Relies on _blur having been found in Awake. 3 is the blurred level and 0 turns the
            // blur off.
            _blur.amount.value = 3f;
        }
        
        public void DisableBlurEffect()
        {
            _blur.amount.value = 0;
        }
        protected virtual void Awake()
        {
            Instance = this;

            if (BoltNetwork.IsServer)
            {
                // Subclasses that raise totalNPCs must do so before calling base.Awake, because
                // this is where the count for the initial spawn loop is fixed.
                totalNPCs += DataManager.Instance.GetPlayerSavedData.GameSettings.ExtraNpcs;
                for (int _i = 0; _i < totalNPCs; _i++)
                {
                    SpawnNPC();
                }
            }
            // Runs on every peer, unlike the spawning above.
            stageProfile.TryGetSettings(out _blur);
        }

        protected virtual void SpawnNPC()
        {
            Vector3 point = GetRandomNavMeshPoint();
            var token = new NPCAttachToken();
            // The server draws the indices and sends them with the entity. mouthID is 0 to 3,
            // because Range with ints excludes the upper bound.
            token.hairID = Random.Range(0, stageHair.Count);
            token.shirtID = Random.Range(0, stageShirts.Count);
            token.mouthID = Random.Range(0, 4);
            var npc = BoltNetwork.Instantiate(BoltPrefabs.P_Entity_NPC, token,  point, Quaternion.identity);
            // Only the initial NPCs are added to npcs; mid-match spawns are not tracked in this
            // list.
            npcs.Add(npc);
        }

        protected virtual void SpawnNPCMidMatch()
        {
            if (_roundEnded)
            {
                return;
            }
            Vector3 point = GetRandomNavMeshPoint();
            var token = new NPCAttachToken();
            token.hairID = Random.Range(0, stageHair.Count);
            token.shirtID = Random.Range(0, stageShirts.Count);
            token.mouthID = Random.Range(0, 4);
            // Same token setup as SpawnNPC, but SpawnMidMatch is called on the new NPC's
            // controller and the entity is not added to npcs.
            var npc = BoltNetwork.Instantiate(BoltPrefabs.P_Entity_NPC, token, point, Quaternion.identity)
                .GetComponent<NPCEntityController>();
            npc.SpawnMidMatch();
        }

        /// <summary>
        /// Samples a random point within spawnDistanceRange, snapped onto the mesh.
        /// </summary>
        public virtual Vector3 GetRandomNavMeshPoint()
        {

            Vector3 point = Vector3.zero;
            Vector3 randNode = transform.position + Random.insideUnitSphere * spawnDistanceRange;
            // Area mask 1 limits sampling to bit 0 of the NavMesh areas. The 0.1 distance accepts
            // only samples already almost on the mesh.
            if (NavMesh.SamplePosition(randNode, out NavMeshHit hit, 0.1f, 1))
            {
                point = hit.position;
                return point;
            }

            // Retries with no limit until a sample falls within 0.1 of the mesh, then returns the
            // snapped sample.
            while (!NavMesh.SamplePosition(randNode, out hit, 0.1f, 1))
            {
                randNode = transform.position + Random.insideUnitSphere * spawnDistanceRange;
            }
            point = hit.position;

            return point;
        }

        private void OnDrawGizmos()
        {
            if (_showGizmos)
            {
                // The gizmos need seekerRotationPoint; without it nothing is drawn even when
                // _showGizmos is on.
                if (seekerRotationPoint != null)
                {
                    Gizmos.color = Color.red;
                    Gizmos.DrawSphere(seekerRotationPoint.position, 1f);
                    seekerRotationPoint.position.DrawWireDisk(seekerRotationDistance, Color.red);
                }
            }
        }
        
        public override void OnEvent(RoundStartEvent evnt)
        {
           // Clears the blur on every peer when the round starts.
           DisableBlurEffect();
        }

        public override void OnEvent(RoundEndEvent evnt)
        {
            _roundEnded = true;
        }
    }
}
