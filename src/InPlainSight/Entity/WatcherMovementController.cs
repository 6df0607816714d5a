/*
 * Moves a seeker around a fixed rotation point, or along a clamped z line in Death Race, from the
 * raw horizontal axis, and handles its movement sound and a one-time movement tutorial prompt.
 * Update calls Move only while WatcherShootingController is not scoped, so zooming freezes
 * movement. The tutorial state is kept in the "SeekerMoveTutorial" PlayerPrefs key, so once the
 * player moves, the prompt stays off in later sessions.
 */
using UnityEngine;
using JustActNatural.Core;
using JustActNatural.Networking;

namespace InPlainSight.Entity {
    public class WatcherMovementController : MonoBehaviour {

        #region Variables

        #region Entity Components
        public float moveSpeed = 30f;
        private float _angle = 290;
        public float debugYPos = 0.25f;
        private float movementRadius = 30;
        public InputManager playerInputManager;
        public AudioSource movementAudioSource;
        private float moveDirection;
        private CharacterController controller;
        private Vector2 previousInput;

        public bool isSecondSeeker;
        #endregion

        #region Graphics Array
        public GameObject graphics;
        private Transform graphicsPositionMarker;
        public WatcherShootingController shootingController;
        private Vector3 graphicsStartingPosition;
        public GameObject seekerMovementTutorialDisplay;
        #endregion

        #region Private Variables
        SeekerEntity _seekerEntity;
        private bool sfxPlayed = false;
        private int _showTutorial;
        #endregion

        #endregion

        #region MonoBehaviour Functions

        private void Awake() {
            graphicsStartingPosition = graphics.transform.localPosition;
        }

        private void Start() {
            _seekerEntity = GetComponent<SeekerEntity>();
            _showTutorial = PlayerPrefs.GetInt("SeekerMoveTutorial", 0);
            //if coming into the scene for the first time
            if (_showTutorial == 0) {
                // The prompt appears only after 15 seconds, and MoveTutorialDisplay reads the
                // preference again, so moving within that time keeps it hidden.
                Invoke("MoveTutorialDisplay", 15f);
            }
        }
        #endregion

        /// <summary>
        /// With the second seeker in the middle, the radius is 0 and the result is exactly the
        /// centre. Otherwise the offset is the sine and cosine of _angle plus debugYPos, all scaled
        /// by seekerRotationDistance; a radius of 30 gives a height offset of 0.25 * 30 = 7.5.
        /// </summary>
        public Vector3 GetStartingPosition() {
            Vector3 centre = StageManager.Instance.seekerRotationPoint.position;
            if (isSecondSeeker && StageManager.Instance.seekerInMiddle) {
                movementRadius = 0;
            }
            else {
                movementRadius = StageManager.Instance.seekerRotationDistance;
            }
            Vector3 offset = new Vector3(Mathf.Sin(_angle), debugYPos, Mathf.Cos(_angle)) * movementRadius;
            return centre + offset;
        }

        #region Update Functions

        private void Update() {

            if (!shootingController.isScoped) {
                // ToggleZoom hides the graphics when scoping, so they are turned back on every
                // unscoped frame.
                graphics.SetActive(true);
                Move();
            }
            
            // This runs after Move, so a second seeker in the middle stays pinned to the rotation
            // point whatever input was applied.
            if(isSecondSeeker && StageManager.Instance.seekerInMiddle) {
                transform.position = StageManager.Instance.seekerRotationPoint.position;
            }


        }   //void Update()

        private void Move()
        {
            float moveInputVal = Input.GetAxisRaw("Horizontal");
            if (moveInputVal == 0) {
                // sfxPlayed makes the fade start once per stop and the sound start once per
                // movement, not every frame.
                if (sfxPlayed) {
                    sfxPlayed = false;
                    StartMovementFade();
                }
                if (_seekerEntity.GetSeekerID == "Gojiru") {
                    _seekerEntity.skinAnim.SetTrigger("Stop");
                }
            }
            else {
                if (InputKeyManager.IKM.invertedSeekerControlsOn) {
                    moveInputVal *= -1;
                }
                if (_seekerEntity.GetSeekerID == "Gojiru") {
                    _seekerEntity.skinAnim.SetTrigger("Move");
                }
                if (!sfxPlayed) {
                    movementAudioSource.volume = Singleton<SoundManager>.Instance.sfxSource.volume;
                    // Stopping the SoundManager's coroutines also cancels a fade started by
                    // StartMovementFade, which would otherwise lower this source's volume while it
                    // plays.
                    Singleton<SoundManager>.Instance.StopAllCoroutines();
                    movementAudioSource.Play();
                    sfxPlayed = true;
                }
                if (_showTutorial == 0) {
                    PlayerPrefs.SetInt("SeekerMoveTutorial", 1);
                    seekerMovementTutorialDisplay.SetActive(false);
                    _showTutorial = 1;
                }
            }
            //For seeker movement in Death Race (moves left to right)
            if (StageManager.Instance.stageType == StageManager.StageType.DeathRace && !StageManager.Instance.DRSeekerRotateAround) {
                Vector3 pos = transform.position;
                pos += new Vector3(0, 0, moveInputVal * (moveSpeed * Time.deltaTime));
                pos.z = Mathf.Clamp(pos.z, StageManager.Instance.seekerMovementBounds.bounds.min.z, StageManager.Instance.seekerMovementBounds.bounds.max.z);
                transform.position = pos;
            } else {
                //this will now move the watcher around the map along a path
                transform.RotateAround(StageManager.Instance.seekerRotationPoint.transform.position, new Vector3(0, moveInputVal, 0), moveSpeed * Time.deltaTime);
            }
        }

        public void StartMovementFade()
        {
            Singleton<SoundManager>.Instance.StartCoroutine(Singleton<SoundManager>.Instance.StartFade(movementAudioSource, 0.5f, 0f));
        }

        private void MoveTutorialDisplay() {
            _showTutorial = PlayerPrefs.GetInt("SeekerMoveTutorial", 0);
            if (_showTutorial == 0)
                seekerMovementTutorialDisplay.SetActive(true);
        }

        #endregion

    }   //WatcherMovementController : MonoBehaviour
}   //namespace InPlainSight.Entity
