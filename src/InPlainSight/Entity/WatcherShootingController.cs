/*
 * Drives the seeker's mouse-aimed sniper camera, with zoom, screen shake, shooting and scoring.
 * Update turns mouse input into pitch and yaw for the camera and gun, and handles clicks and zoom
 * keys. Shoot may only fire while scoped and with ammo. It raycasts from the camera, applies score
 * and kill effects to NPC or player hits, and sends a ShootEvent. ToggleZoom swaps field of view,
 * overlays and graphics, and OnDisable unscopes, so disabling the component never leaves the
 * seeker zoomed.
 */
using System.Collections;

using UnityEngine;


using Photon.Bolt;

using JustActNatural.Core;
using JustActNatural.Networking;

namespace InPlainSight.Entity {
    public class WatcherShootingController : MonoBehaviour {

        #region Variables

        #region Editor Variables

        public Camera playerCam;
        public AudioClip shootSfx;
        public AudioClip zoomSFX;
        public Transform sniperBody;
        public bool isScoped;
        public bool isSecondSeeker;
        public WatcherAmmoManager ammoManager;
        public GameObject needToZoomDisplay;
        public Animator animator;
        public GameObject zoomOverlay;
        public SeekerEntity entity;
        [SerializeField]
        public GameObject smokeBurstPS, fireBeam;
        [SerializeField]
        private LineRenderer aimBeam;
        public bool isSniperVisionEnabled;
        #endregion

        #region Private Variables
        public float shakeDuration = 0f;
        private Vector3 shakeStartVector;
        float shakeMagnitude = 0.4f;

        private float xRotation = 23f;
        private float yRotation = -105f;
        GameObject previouslyHitPlayer;
        private GameObject _fireBeamInstance;
        private GameObject lastHitTarget;

        float sensitivity;
        float zoomedSensitivity;
        int inverseMultiplier = 1;
        #endregion

        #endregion

        #region MonoBehaviour Functions

        private void Start()
        {
            // The camera's starting local position is the rest point that the screen shake returns
            // to.
            shakeStartVector = playerCam.transform.localPosition;
            playerCam.depthTextureMode = DepthTextureMode.None;
            // These set flags on the local player's networked state as soon as this seeker
            // controller starts.
            ConnectionManager.Instance.localEntityController.state.PlayerIsSeeker = true;
            ConnectionManager.Instance.localEntityController.state.PlayerIsDead = true;
            InputKeyManager.OnCameraSensitivityChange += UpdateCameraSensitivity;
            sensitivity = InputKeyManager.IKM.seekerCamSensitivity;
            // While scoped, sensitivity is a quarter of the setting: a setting of 200 gives 50.
            zoomedSensitivity = InputKeyManager.IKM.seekerCamSensitivity / 4;
        }   //void Start()

        #endregion

        #region Update Functions

        private void Update() {
            float _sensitivity = isScoped ? zoomedSensitivity : sensitivity;

            if (InputKeyManager.IKM.invertedSeekerControlsOn) {
                inverseMultiplier = -1;    //if "Inverted" control option is on
            } else {
                inverseMultiplier = 1;
            }

            float mouseX = Input.GetAxis("Mouse X") * inverseMultiplier * _sensitivity * Time.deltaTime;
            float mouseY = Input.GetAxis("Mouse Y") * inverseMultiplier * _sensitivity * Time.deltaTime;

            if (enabled) {
                UIMouseManager.SetMouseState(UIMouseManager.MOUSESTATE.Locked);
            }

            xRotation -= mouseY;
            // mouseX already includes inverseMultiplier, so multiplying again cancels it; with
            // inversion on, only the pitch change flips sign.
            yRotation += mouseX * inverseMultiplier;
            // Pitch is limited to -26..56 and yaw to -171..-40 only for a seeker on the edge; a
            // middle or second seeker can look all the way around.
            if (!StageManager.Instance.seekerInMiddle && !isSecondSeeker) {
                xRotation = Mathf.Clamp(xRotation, -26, 56);
                yRotation = Mathf.Clamp(yRotation, -171, -40);
            }

            playerCam.transform.localRotation = Quaternion.Euler(xRotation, yRotation, 0f);

            //Screen Shake Code
            if(shakeDuration > 0) {
                // The random offset is added to the current position, so the camera drifts further
                // each frame until shakeDuration runs out and it snaps back to shakeStartVector.
                playerCam.transform.localPosition = playerCam.transform.localPosition + Random.insideUnitSphere * shakeMagnitude;
            } else {
                playerCam.transform.localPosition = shakeStartVector;
            }

            //Making the Watcher's gun point in the same direction as the camera
            sniperBody.transform.localRotation = Quaternion.Euler(-1 * xRotation, 180 + yRotation, 0f);

            //Shooting code
            if (Input.GetMouseButtonDown(0)) {
                // Clicking while unscoped does not fire; instead it replays the fade animation of
                // the "need to zoom" prompt from the start.
                if (isScoped) {
                    if (ammoManager.IsAmmoAvailable()) {
                        Shoot();
                    }
                } else {
                    needToZoomDisplay.SetActive(true);
                    needToZoomDisplay.GetComponent<Animator>().Play("NeedToZoomDisplayFade", -1, 0);
                }
            }

            if (Input.GetKeyDown(KeyCode.Space) && InputKeyManager.IKM.spaceToZoomEnabled) {
                ToggleZoom();
            }
            if (Input.GetMouseButtonDown(1)) {
                ToggleZoom();
            }

            if(shakeDuration > 0) {
                shakeDuration -= Time.deltaTime;
            }
        }   //void Update()

        #endregion

        /// <summary>
        /// Fades the movement sound first, because Update in WatcherMovementController skips Move
        /// while scoped, and the sound would otherwise keep playing.
        /// </summary>
        public void ToggleZoom()
        {
            GetComponent<WatcherMovementController>().StartMovementFade();
            isScoped = !isScoped;
            aimBeam.enabled = isScoped;
            zoomOverlay.SetActive(isScoped);
            Singleton<SoundManager>.Instance.Play(zoomSFX);
            entity.ToggleZoom(isScoped);
            if (isScoped)
            {
                animator.SetBool("ZoomIn", true);
                animator.Play("Zoom", -1, 0);
                // Clears this frame's input axes so that mouse movement made while zooming is not
                // applied to the narrow view.
                Input.ResetInputAxes();
                playerCam.fieldOfView = 10;
                // The seeker's graphics are hidden while scoped; WatcherMovementController shows
                // them again on the first unscoped frame.
                GetComponent<WatcherMovementController>().graphics.SetActive(false);
            }
            else
            {
                playerCam.fieldOfView = 67;
                zoomOverlay.SetActive(false);
            }
        }

        private void Shoot() {
            DataManager.Instance.GetPlayerSavedData.PlayerProgress.TotalShotsFired ++;
            Singleton<SoundManager>.Instance.Play(shootSfx);
            ammoManager.UseAmmo();
            StartScreenShake(0.15f);
            // Layers 9 and 8 combine to the mask 512 | 256 = 768, so with sniper vision on, the
            // ray can only hit those two layers.
            int bodyMask = 1 << 9;
            int npcMask = 1 << 8;
            int layerMask = bodyMask | npcMask;
            bool raycastHit = false;
            RaycastHit hit;
            //this is if sniper vision is enabled.  The seeker can see all players and NPCs
            if (isSniperVisionEnabled == false) {
                raycastHit = Physics.Raycast(playerCam.transform.position, playerCam.transform.forward, out hit);
            } else {
                raycastHit = Physics.Raycast(playerCam.transform.position, playerCam.transform.forward, out hit, Mathf.Infinity, layerMask);
            }

            if (raycastHit)
            {
                ShootEvent shoot = ShootEvent.Create();
                
                if(fireBeam != null) {
                    // Only one beam effect exists at a time: a new shot destroys the previous
                    // beam, and HideBeam removes it after one second.
                    if(_fireBeamInstance != null) {
                        Destroy(_fireBeamInstance);
                    }
                    _fireBeamInstance = Instantiate(fireBeam, aimBeam.transform.position, aimBeam.transform.rotation);
                    _fireBeamInstance.transform.parent = playerCam.transform;
                    StartCoroutine("HideBeam", _fireBeamInstance);
                }
                

                // The NPC branch adds PointsLostShotNPC to the score in every stage except Kill
                // the King.
                if (hit.transform.gameObject.tag == "NPC")
                {
                    shoot.Target = hit.transform.GetComponentInParent<NPCEntityController>().entity;
                    hit.transform.GetComponentInParent<NPCEntityController>().OnLocalShot(transform, -3);
                    //if the stage type is not Kill the King self, then decrement points for shooting NPC
                    if (StageManager.Instance.stageType != StageManager.StageType.KillTheKing) {
                        ConnectionManager.Instance.localEntityController.state.PlayerScore += DataManager.Instance.GetPlayerSavedData.GameSettings.PointsLostShotNPC;
                    }
                    
                } else if (hit.transform.tag == "Player" && (lastHitTarget != hit.transform.gameObject)) {
                    //if the stage type is not Kill the King, then
                    if (StageManager.Instance.stageType != StageManager.StageType.KillTheKing) {
                        //update to last hit target which prevents reward points from being granted if seeker
                        //hits the same player multiple times while Scoped
                        lastHitTarget = hit.transform.gameObject;
                        //if seeker rewards are adjusted with player count
                        if (DataManager.Instance.GetPlayerSavedData.GameSettings.PointsAdjustToPlayerCount == true) {
                            //then update to account for the 2 seekers
                            if(ConnectionManager.Instance.players.Count <= 4)
                                ConnectionManager.Instance.localEntityController.state.PlayerScore += DataManager.Instance.GetPlayerSavedData.GameSettings.PointsShotPlayer + 2;
                            else
                                ConnectionManager.Instance.localEntityController.state.PlayerScore += DataManager.Instance.GetPlayerSavedData.GameSettings.PointsShotPlayer ;
                        }
                        else //otherwise, just grant what is set in points options
                            ConnectionManager.Instance.localEntityController.state.PlayerScore += DataManager.Instance.GetPlayerSavedData.GameSettings.PointsShotPlayer;
                    }

                    WinnerRewardsManager.Instance.LocalUpdateBonus(MatchBonus.BONUSES.MostKills, 1);
                    DataManager.Instance.GetPlayerSavedData.PlayerProgress.TotalKills++;
                    shoot.IsPlayer = true;
                    shoot.Shooter = GetComponent<SeekerEntity>().entity;
                    shoot.Target = hit.transform.gameObject.GetComponent<HiderEntity>().entity;
                    //Actual death sequence is here
                    hit.transform.GetComponent<HiderEntity>().StartCoroutine(hit.transform.GetComponent<HiderEntity>().PlayerDeathSequence(GetComponent<SeekerEntity>().entity));
                    // Head Hunters clears lastHitTarget after each kill, so the same player can be
                    // rewarded again.
                    if(StageManager.Instance.stageType == StageManager.StageType.HeadHunters) {
                        lastHitTarget = null;
                    }

                } else
                    Instantiate(smokeBurstPS, hit.point, Quaternion.identity);

                // The event is sent for every hit, carrying the sound's name; on a miss nothing is
                // sent.
                shoot.SFX = shootSfx.name;
                shoot.Send();
            }
        }   //void Shoot()

        public void DisableShooting()
        {
            // Disabling the component calls OnDisable, which unscopes if needed.
            enabled = false;
        }   //void DisableShooting()

        public void StartScreenShake(float duration)
        {
            shakeDuration = duration;
        }

        void OnDisable() {
            if(isScoped)
            {
                ToggleZoom();
            }
        }

        void OnDestroy() {
            // Unsubscribing stops the static event from calling this destroyed object.
            InputKeyManager.OnCameraSensitivityChange -= UpdateCameraSensitivity;
        }

        void UpdateCameraSensitivity()
        {
            sensitivity = InputKeyManager.IKM.seekerCamSensitivity;
            zoomedSensitivity = InputKeyManager.IKM.seekerCamSensitivity / 4;
        }
        #region Delay Coroutines
        IEnumerator HideBeam(GameObject _beamInstance) {
            yield return new WaitForSeconds(1f);
            Destroy(_beamInstance);
        }
        #endregion

    }   //WatcherShootingController : MonoBehaviour
}   //InPlainSight.Entity
