using System.Collections;
using System.Collections.Generic;
using System.Linq;
using InPlainSight.Entity;
using JustActNatural.Core;
using JustActNatural.UI;
using Photon.Bolt;
using TMPro;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.SceneManagement;

namespace JustActNatural.Networking
{
    ///<summary>
    ///NPC controller base class (wanders the map, can be frozen, gets shot, etc.)
    ///</summary
    public class NPCEntityController : EntityEventListener<INpcState>
    {
        //NPC Attributes
        public NavMeshAgent npcAgent;
        public Animator npcAnimator;
        public Outline npcOutline;
        public ParticleSystem npcWalkParticleSystem;
        public GameObject visualBody;
        public ScavengersHitBehavior scavHitBehavior;
        public GameObject cloudBurstPS;
        public GameObject ghostEffect;
        public GameObject scoreTextEffect;
        
        public AudioClip npcShotErrorSFX;
        
        //Allow Seeker NPC's to be setup differently
        public bool specialNPC;

        //Npcs are given choices to pick from
        //These are the clothes that they choose one of to display
        public List<Transform> playerHairTypes = new List<Transform>();
        public List<Transform> playerShirtTypes = new List<Transform>();
        
        public GameObject dashPS; //Dash particle system for Death Race

        [Header("Private Variables")]
        protected bool _isFrozen = false;
        protected bool _isQuitting = false; //Checks for application quitting so that on death particle effect doesn't throw an error
        [SerializeField] protected float pauseTimeMin = 1f; //Needed to override this for Death Race NPC Movement
        [SerializeField] protected float pauseTimemax = 5f;
        protected bool isPaused;

        //Needed to override this for Death Race NPC Movement
        private Vector3 _drDirectionBias = new Vector3(0, 0, 15);
        private bool _localShotOnce = false;
        private float returnSpeed;

        public override void Attached() {
            // Frozen until the first destination arrives or the local round starts, so Update does
            // nothing before that.
            _isFrozen = true;

            //Attach token can be passed (null check on scavengers npc's) to determine clothing that they wear
            //It's an index that corrolates to a list of clothes available
            if (entity.AttachToken != null && !specialNPC) {
               // Single throws if zero or several children match the stage's names.
               NPCAttachToken token = entity.AttachToken as NPCAttachToken;
               BuildNPCSkin(token.hairID, token.shirtID, token.mouthID);
            }
            
            //Subscribe to Kill event nad speed of NPC in the Attached object to return to that speed post Death Race
            SceneManager.sceneLoaded += KillOnTitleScreen;
            // Saved before Start can change the speed, so Pause restores the prefab speed after a
            // Death Race dash.
            returnSpeed = npcAgent.speed;

            // Every peer moves its agent when the replicated destination changes, so only the
            // owner has to pick destinations.
            state.AddCallback("TargetDestination", OnDestChanged);
            NetworkGameManager.LocalRoundStartEvent += OnLocalRoundStart;
            NetworkGameManager.LocalRoundEndEvent += OnLocalRoundEnd; //Subscribe to round end event
            PlayerItemAction.SniperVisionActivated += ActivateOutline;
            PlayerItemAction.SniperVisionEnd += DeactivateOutline;
        }


        //Startup checks
        //Turn off components if not on DeathRace
        private void Start() {
            if (StageManager.Instance.stageType == StageManager.StageType.DeathRace) {
                
                // Death Race uses shorter pauses, 1 to 3.5 seconds, than the default 1 to 5.
                pauseTimeMin = 1.0f;
                pauseTimemax = 3.5f;
                DeathRaceManager drm = StageManager.Instance as DeathRaceManager;

                // The cast assumes a DeathRace stage type always comes from a DeathRaceManager;
                // otherwise drm is null and this throws.
                _drDirectionBias = drm.NPCmovementBias;
            }
            else if(StageManager.Instance.stageType == StageManager.StageType.Scavengers) {
                npcAgent.speed = 2.5f;
                scavHitBehavior.enabled = true;
            }
            else {
                scavHitBehavior.enabled = false;
            }
        }

        protected void BuildNPCSkin(int hair, int shirt, int mouth) {
            var currentShirt = playerShirtTypes.Single(a => a.name == StageManager.Instance.stageShirts[shirt].name);
            currentShirt.gameObject.SetActive(true);
            //Turns off Hooman mesh and sets Outline component
            if (currentShirt.TryGetComponent<PlayerModelBase>(out var playerModel))
            {
                playerModel.hoomanModel.SetActive(false);
                npcOutline = currentShirt.GetComponent<Outline>();
            }
            playerHairTypes.Single(a => a.name == StageManager.Instance.stageHair[hair].name).gameObject
            .SetActive(true);
        }

        //NPC changes target and destination, restarts movement, paws particle system, and walk animation
        //Then chooses another destination
        protected virtual void OnDestChanged() {
            if (_isFrozen) {
                _isFrozen = false;
            }

            npcAgent.destination = state.TargetDestination;
            npcAgent.isStopped = false;

            // RandomWalk is the value written after the previous destination, so on average one
            // move in three dashes.
            if (StageManager.Instance.stageType == StageManager.StageType.DeathRace && state.RandomWalk == 1) {
                StartCoroutine("DashChance");
            }

            if (npcWalkParticleSystem != null) {
                npcWalkParticleSystem.Play();
            }
            
            npcAnimator.SetBool("isWalking", true);
            
            // Only the owner writes RandomWalk, and it is read on the next destination change;
            // values are 0 to 2.
            if (entity.IsOwner)
                state.RandomWalk = Random.Range(0, 3);
            
            // Started by name so it can also be stopped by name; isPaused stays true for 0.2
            // seconds so Update does not pause again at once.
            StartCoroutine("UnpauseDelay");
        }

        //Give it a moment before un-pausing movement
        private IEnumerator UnpauseDelay() {
            yield return new WaitForSeconds(.2f);
            isPaused = false;
        }

        //Unfreeze when local round starts
        protected void OnLocalRoundStart() {
            _isFrozen = false;
            if (entity.IsOwner) {
                FindNewPosition();
            }
        }

        //Should only be called on non server client
        public void SpawnMidMatch() {
            _isFrozen = false;
            if (entity.IsOwner) {
                FindNewPosition();
            }
        }

        //Happens on the remote NPC
        //Starts this clients LocalNPC (particle system, audio clip, etc.)
        //Then deletes self (local can't delete because of network sends)
        public void OnLocalShot(Transform shotBy, int pointsLost = -3) {
            if (specialNPC) return;
            // One shot per NPC is handled; later hits are ignored because the object is already
            // being removed.
            if (_localShotOnce) { return;}
            _localShotOnce = true;
            //Play NPC error
            pointsLost = Singleton<DataManager>.Instance.GetPlayerSavedData.GameSettings.PointsLostShotNPC;
            Singleton<SoundManager>.Instance.Play("SFX_CHAR_PlayerShot");
            Instantiate(cloudBurstPS, transform.position, Quaternion.identity);
            //Don't give points if King is active -  bandaid fix to stop points showing for shot
            if (StageManager.Instance.stageType != StageManager.StageType.KillTheKing) {
                var textObject = Instantiate(scoreTextEffect, transform.position, Quaternion.identity);
                textObject.GetComponent<UIPointsPopup>().textDisplay.text = pointsLost.ToString();
                textObject.GetComponent<UIPointsPopup>().SetIcon("X");
                textObject.GetComponent<UIPointsPopup>().iconSprite.color = Color.white;
                // The popup faces the shooter, then turns 180 degrees so the text is not mirrored.
                textObject.transform.LookAt(shotBy);
                textObject.transform.Rotate(0, 180, 0, Space.Self);
            }
            npcAnimator.SetTrigger("NPCShot");
            BoxCollider boxCollider = GetComponent<BoxCollider>();
            // The collider goes off at once so the NPC cannot be hit again during the one second
            // before it hides.
            boxCollider.enabled = false;
            Singleton<SoundManager>.Instance.Play(npcShotErrorSFX, false);
            Invoke("DeactivateSelf", 1f);
        }

        //Local NPCs
        //Turn off visualBody so disapeaar; deletes self if Serer
        private void DeactivateSelf() {
            visualBody.SetActive(false);
            // Only the server destroys the networked object; clients just hide the body and wait
            // for the destroy to replicate.
            if (BoltNetwork.IsServer) { 
                BoltNetwork.Destroy(gameObject);
            }
        }


        //Attach outline component
        protected void ActivateOutline() {
            npcOutline.enabled = true;
        }

        //Disable when sniper vision ends
        protected void DeactivateOutline() {
            npcOutline.enabled = false;
        }

        //Bulk of the update that was extracted so that it's easier to change on DeathRaceNPC
        protected virtual void Update() {
            if (_isFrozen) {
                return;
            }

            // Within 0.4 units of the destination counts as arrived; isPaused stops Pause being
            // called every frame.
            if (npcAgent.hasPath && npcAgent.remainingDistance <= 0.4f && !isPaused) {
                Pause();
            }
            else if(!npcAgent.hasPath && !isPaused) {
                Pause();
            }
         }

        protected virtual void LateUpdate() {
            //Rotate NPC towards direction traveling
            if (npcAgent.velocity.sqrMagnitude > Mathf.Epsilon) {
                transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(npcAgent.velocity.normalized), 10f * Time.deltaTime);
            }
        }

        //Find the next destination
        protected virtual void FindNewPosition() {
            if (entity.IsOwner) {
                state.TargetDestination = GetTargetDestination();
            }
        }

        //Stops movement so NPC can idle in place for stutter step effect
        protected void Pause() {
            if (specialNPC) {
                Debug.Log("PAUSED CALLED!");
            }
            isPaused = true;
            npcAgent.isStopped = true;
            // Dropping the path makes hasPath false, which keeps the NPC in place until a new
            // destination arrives.
            npcAgent.ResetPath();
            npcWalkParticleSystem.Stop();
            Invoke("AnimStopDelay", .4f);
            //Specific to Death Race
            if (StageManager.Instance.stageType == StageManager.StageType.DeathRace) {
                if (dashPS.activeInHierarchy) {
                    dashPS.SetActive(false);
                }
                // The dash speed is undone by restoring returnSpeed below.
                StopCoroutine("DashChance");
                npcAgent.speed = returnSpeed;
            }
            
            // Only the owner schedules the next destination; others wait for the replicated
            // TargetDestination.
            if (entity.IsOwner) {
                //Random delay before finding new position/ destination
                float time = Random.Range(pauseTimeMin, pauseTimemax);
                Invoke("FindNewPosition", time);
            }
        }

        //So that only the local npc stops
        public void ForceStop() {
            Pause();
        }

        //Eliminates noodle NPC by having a slight delay before stopping walk anim
        private void AnimStopDelay() {
            npcAnimator.SetBool("isWalking", false);
        }


        //set quit state to determind Death Particle Effect - don't play it if game is quitting
        private void OnApplicationQuit() {
            _isQuitting = true;
        }

        //On death, spawns cloud and ghost
        //Null checks (OnApplicationQuit) check to see if game is quitting because the OnDestroy method will still call as objects are destroyed
        //Throws an error if not null checked and put into playmode editor
        protected virtual void OnDestroy()
        {
            NetworkGameManager.LocalRoundStartEvent -=
                OnLocalRoundStart;
            NetworkGameManager.LocalRoundEndEvent -=
                OnLocalRoundEnd; //Unsubscribe from round end event
            PlayerItemAction.SniperVisionActivated -= ActivateOutline;
            PlayerItemAction.SniperVisionEnd -= DeactivateOutline;
            SceneManager.sceneLoaded -= KillOnTitleScreen;
            // Skipped on quit so no new objects are created while the scene is torn down.
            if (!_isQuitting) {
                Instantiate(cloudBurstPS, npcAnimator.transform.position, Quaternion.identity);
                Instantiate(ghostEffect, npcAnimator.transform.position, Quaternion.identity);
            }
        }


        //StageType overrides the target destination
        //this is to make the NPCs travel towards and NPC wall - for deathrace
        private Vector3 GetTargetDestination() {
            Vector3 finalPosition = Vector3.zero;
            NavMeshHit hit;
            //Random movement vector and pause if get close to that destination

            Vector3 randDirection = Random.insideUnitSphere * StageManager.Instance.npcMovementRange;

            if (StageManager.Instance.stageType != StageManager.StageType.DeathRace) {
                randDirection += transform.position;
            }
            //Variable that keeps NPC's moving in the direction of the wall. The Movement Bias Direction we set on the stage is the basis.
            else {
                // Death Race adds the bias to the NPC's position, so with bias (0,0,15) the target
                // is centred 15 units ahead on z.
                randDirection += new Vector3(transform.position.x + _drDirectionBias.x, transform.position.y + _drDirectionBias.y, transform.position.z + _drDirectionBias.z);
            }
            
                
            // Searches within 10 units of the point, using area mask 1.
            if (NavMesh.SamplePosition(randDirection, out hit, 10, 1)) {
                finalPosition = hit.position;
            }
            else {
                // Retries until a point lies within 10 units of the NavMesh; there is no retry
                // limit.
                while (!NavMesh.SamplePosition(randDirection, out hit, 10, 1)) {
                    if (StageManager.Instance.stageType == StageManager.StageType.DeathRace) {
                        randDirection = Random.insideUnitSphere * StageManager.Instance.npcMovementRange;
                        randDirection += new Vector3(transform.position.x + _drDirectionBias.x, transform.position.y + _drDirectionBias.y, transform.position.z + _drDirectionBias.z);
                    }
                    else {
                        randDirection = transform.position + Random.insideUnitSphere * StageManager.Instance.npcMovementRange;
                    }
                }
                finalPosition = hit.position;
            }

            return finalPosition;
        }


        //Turns on Dash Particle
        //Change pause thresholds to delay between
        //Speed is boosted in state too - not current working on client side because BBH overrides nav mesh speed
        private IEnumerator DashChance() {
            yield return new WaitForSeconds(0.1f);
            dashPS.SetActive(true);
            // Adds 3 to the agent speed; Pause sets it back to returnSpeed.
            npcAgent.speed += 3;
        }

        //Update the direction NPC go
        //Specific to Death Race
        public void UpdateDeathRaceDirection(Vector3 _newDirection) {
            _drDirectionBias = _newDirection;
        }


        //Destroy on round end
        //Changes in Special implementation
        protected virtual void OnLocalRoundEnd() {
            // Server-owned attached entities are removed through Bolt so all peers drop them;
            // elsewhere only the local object is destroyed.
            if (BoltNetwork.IsServer && entity.IsAttached) {
                BoltNetwork.Destroy(entity);
            }
            else {
                Destroy(gameObject);
            }
        }


        //Back up destroy on title screen in the off chance that they're not eradicated by other means
        private void KillOnTitleScreen(Scene scene, LoadSceneMode mode) {
            // Matched by scene name, so renaming the title scene disables this fallback.
            if (scene.name == "U_MainMenu") {
                if (BoltNetwork.IsServer && entity.IsAttached) {
                    BoltNetwork.Destroy(entity);
                }
                else {
                    Destroy(gameObject);
                }
            }
        }
    }
}
