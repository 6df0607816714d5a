using UnityEngine;

using JustActNatural.Core;
using JustActNatural.Networking;

namespace InPlainSight.Entity
{
    public class PlayerMovementController : MonoBehaviour {

        public InputManager playerInputManager;
        public PlayerCameraController playerCameraController;
        public CharacterController playerCC;
        public Transform playerCamera;
        public NetworkHideSeekAnimator networkPlayerAnim;
        public AudioClip[] walkingSfxs;
        public float playerRotation;
        public float playerAcceleration;
        public float playerDecceleration;
        public float playerMaxHorizontalSpeed;
        public float Gravity = 20f;
        public float GroundedGravity = 7f;
        public float MaxFallSpeed = 40f;
        public bool isFreeformCamera = false;
        public bool assassinVisionEnabled = false;
        [HideInInspector] public bool isSetup = false;

        [Header("Private Variables")]
        private float m_targetHorizontalSpeed;
        private float m_horizontalSpeed;
        private float m_verticalSpeed;
        private bool m_isGrounded;

        public GameObject cameraPrefab;
        public bool teleporting = false;

        private bool walkSoundPlaying = false;

        //----------------------------------------------------------------//

        public void Awake()
        {
            // Detached from the player so the camera rig is no longer moved or rotated by this
            // transform; its position is fed back each frame through SetPosition at the end of
            // Update.
            cameraPrefab.transform.parent = null;
            if (StageManager.Instance.stageType == StageManager.StageType.Scavengers) {
                // Scavengers overrides the inspector value, so changing the speed in the editor
                // has no effect on that stage.
                playerMaxHorizontalSpeed = 2.7f; // base speed 2.7f
            }
        }

        private void Update() {

            // While teleporting nothing moves the controller, so a teleport that sets the position
            // is not undone by a Move call this frame.
            if (teleporting)
                return;

            UpdateHorizontalSpeed();
            UpdateVerticalSpeed();

            Vector3 playerMovementVector;
            //We're going to work it out differently for the Scavs stage because the camera's fixed
            //There's only X and Y movement, not X and Z
            if (StageManager.Instance.stageType == StageManager.StageType.Scavengers) {
                // Scavengers uses world axes because the camera is fixed; other stages move
                // relative to where the camera faces.
                playerMovementVector = m_horizontalSpeed * GetMovementDirectionFixedCam() + m_verticalSpeed * Vector3.up;
            } else {
                playerMovementVector = m_horizontalSpeed * GetMovementDirection() + m_verticalSpeed * Vector3.up;
            }

            if (!isFreeformCamera) {
                // Vertical speed is -GroundedGravity when grounded and goes negative when falling,
                // so in practice only horizontal speed under 1 switches to idle.
                if (m_horizontalSpeed < 1 && m_verticalSpeed < 1) {
                    networkPlayerAnim.SetBool("isWalking", false);
                    // CancelInvoke stops every pending Invoke on this component, not only the
                    // footstep loop.
                    CancelInvoke();
                    walkSoundPlaying = false;
                }
                else {
                    networkPlayerAnim.SetBool("isWalking", true);
                    if (!walkSoundPlaying) {
                        // The flag keeps InvokeRepeating from being stacked each frame, which
                        // would multiply footsteps; with a 0.4 s period about 2.5 steps play per
                        // second.
                        InvokeRepeating("FootstepSound", 0, 0.4f);
                        walkSoundPlaying = true;
                    }
                }
            }

            playerCC.Move(playerMovementVector * Time.deltaTime);
            if (StageManager.Instance.stageType == StageManager.StageType.Assassins && !assassinVisionEnabled) {
                // With assassin vision off on the Assassins stage the body follows the camera's
                // facing instead of the movement direction.
                OrientRotationToCamera(playerCameraController.transform.rotation.eulerAngles);
            } else {
                // Y is dropped so gravity does not tilt the body toward the ground.
                OrientRotationToMovement(playerMovementVector.SetY(0));
            }
            // Runs after Move so the camera follows the position reached this frame.
            playerCameraController.SetPosition(transform.position);

        }

        private void OnDisable() {
            // Reset together with CancelInvoke so footsteps restart when the component is enabled
            // again.
            walkSoundPlaying = false;
            CancelInvoke();
        }

        private void FootstepSound() {
            Singleton<SoundManager>.Instance.PlayRandomSound(walkingSfxs);
        }

        //----------------------------------------------------------------//

        private void UpdateHorizontalSpeed()
        {

            //Getting user input to control player movement
            Vector2 _playerMovementNormalized = playerInputManager.MoveInput;

            // Only over-long input is shrunk; a half-pushed stick keeps its partial magnitude, so
            // 0.5 input gives half of playerMaxHorizontalSpeed.
            if(_playerMovementNormalized.sqrMagnitude > 1f)
            {
                _playerMovementNormalized.Normalize();
            }

            m_targetHorizontalSpeed = _playerMovementNormalized.magnitude * playerMaxHorizontalSpeed;

            // Speeding up uses playerAcceleration, slowing down playerDecceleration.
            float acceleration = m_targetHorizontalSpeed > m_horizontalSpeed ? playerAcceleration : playerDecceleration;
            // MoveTowards never passes the target, e.g. 0 toward 5 at 10 per second over 0.1 s
            // gives 1.
            m_horizontalSpeed = Mathf.MoveTowards(m_horizontalSpeed, m_targetHorizontalSpeed, acceleration * Time.deltaTime);

        }   //void UpdateHorizontalSpeed()

        //----------------------------------------------------------------//

        private void UpdateVerticalSpeed()
        {

            m_isGrounded = playerCC.isGrounded;
            if (m_isGrounded) {
                //When grounded, it should be a small, constant and negative value
                m_verticalSpeed = -GroundedGravity;
            } else {
                //Gravity should get us faster with time, speeding up falling speed
                m_verticalSpeed = Mathf.MoveTowards(m_verticalSpeed, -MaxFallSpeed, Gravity * Time.deltaTime);
            }

        }   //void UpdateVerticalSpeed()

        //----------------------------------------------------------------//

        private Vector3 GetMovementDirection()
        {
            //Getting forward direction
            var forward = playerCameraController.playerCamera.transform.forward.SetY(0).normalized;
            //Getting right direction
            var right = playerCameraController.playerCamera.transform.right.SetY(0).normalized;

            //Calculating the forward and right direction to match the player movement
            Vector3 movementDirection = (forward * playerInputManager.MoveInput.y + right * playerInputManager.MoveInput.x);

            // Clamping the diagonal stops a stick at (1,1) from giving about 1.41 times the speed.
            if(movementDirection.sqrMagnitude > 1f)
            {
                movementDirection.Normalize();
            }

            return movementDirection;

        }   //Vector3 GetMovementDirection()

        // Fixed camera, returns default axis.
        //----------------------------------------------------------------//

        private Vector3 GetMovementDirectionFixedCam() {
            //Getting forward direction
            var forward = Vector3.left.SetY(0).normalized;
            //Getting right direction
            var right = Vector3.forward.SetY(0).normalized;

            //Calculating the forward and right direction to match the player movement
            Vector3 movementDirection = (forward * playerInputManager.MoveInput.y + right * playerInputManager.MoveInput.x);

            if (movementDirection.sqrMagnitude > 1f) {
                movementDirection.Normalize();
            }

            return movementDirection;

        }

        //----------------------------------------------------------------//

        private bool OrientRotationToMovement(Vector3 movement)
        {

            // LookRotation needs a non-zero vector, so a standing player keeps its current facing.
            if(movement.sqrMagnitude > 0)
            {
                //We make desiredRotation a quranternion that looks along the movement vector, the direction the player is moving in
                Quaternion desiredRotation = Quaternion.LookRotation(movement, Vector3.up);

                //We want to keep the rotation fluid and smooth, instead of having an instant change
                //We'll be using Quranternion.Slerp, to smooth out the transition of the player to its new target rotation
                transform.rotation = Quaternion.Slerp(transform.rotation, desiredRotation, playerRotation * Time.deltaTime);

                return true;
            }
            else
            {
                return false;
            }

        }   //void OrientRotationToMovement(Vector3 movement)

        /// <summary>
        /// Though typed Vector2, callers pass full Euler angles; the implicit conversion drops z,
        /// keeping only pitch and yaw.
        /// </summary>
        private bool OrientRotationToCamera(Vector2 eulerAngles) {

            Quaternion desiredRotation = Quaternion.Euler(eulerAngles);
            transform.rotation = Quaternion.Slerp(transform.rotation, desiredRotation, playerRotation * Time.deltaTime);

            return true;

        }   //bool OrientRotationToCamera(Vector2 eulerAngles)

        //----------------------------------------------------------------//

    }   //PlayerMovementController : MonoBehaviour
}   //namespace InPlainSight.Entity
