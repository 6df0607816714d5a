/*
 * Drives the player camera from InputManager's mouse deltas, which accumulate each frame into
 * pitch and yaw. Yaw turns the camera rig and clamped pitch tilts the pivot. Callers place the rig
 * with SetPosition, which eases toward the target or, while the shake timer from StartScreenShake
 * runs, jitters around it. Each frame it also locks or confines the cursor depending on the scene
 * and open menus. It destroys itself when the next round starts.
 */
using System;
using Photon.Bolt;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace InPlainSight.Entity
{
	public class PlayerCameraController : GlobalEventListener
	{
		public Camera playerCamera;

		public InputManager playerInputManager;

		public Transform cameraRig;

		public Transform cameraPivot;

		public float MinPitchAngle;

		public float MaxPitchAngle;

		[Header("Private Variables")]
		private Quaternion m_pivotTargetLocalRotation;

		private Quaternion m_rigTargetLocalRotation;

		private Vector2 m_rotationVector;

		private float shakeMagnitude = 0.1f;

		public float shakeDuration;

		private float cameraRotationSensitivity;

		private int inverseMultiplier = 1;

		/// <summary>
		/// Destroying the object also runs OnDestroy, which removes the sensitivity subscription.
		/// </summary>
		public override void OnEvent(GoToNextRoundEvent evnt)
		{
			UnityEngine.Object.Destroy(base.gameObject);
		}

		private void Start()
		{
			playerCamera.depthTextureMode = DepthTextureMode.None;
			// The event is static, so the handler is removed in OnDestroy to keep a destroyed
			// controller from being called.
			InputKeyManager.OnCameraSensitivityChange += UpdateCameraSensitivity;
			cameraRotationSensitivity = InputKeyManager.IKM.hiderCamSensitivity;
		}

		private void OnDestroy()
		{
			InputKeyManager.OnCameraSensitivityChange -= UpdateCameraSensitivity;
		}

		private void Update()
		{
			UpdateCameraRotation();
			SetRotation(m_rotationVector);
			// shakeDuration counts down in seconds; SetPosition reads it to choose between shaking
			// and smoothing.
			if (shakeDuration > 0f)
			{
				shakeDuration -= Time.deltaTime;
			}
			if (base.enabled)
			{
				if (SceneManager.GetActiveScene().name != "U_Lobby")
				{
					// While the options menu or next-game picker is open, the cursor is not
					// relocked.
					if ((JustActNatural.UI.UIGameManager.Instance != null && JustActNatural.UI.UIGameManager.Instance.inGameOptionsMenu.activeInHierarchy) || (JustActNatural.UI.UIGameManager.Instance != null && JustActNatural.UI.UIGameManager.Instance.pickNextGameDisplay.gameObject.activeInHierarchy))
					{
						return;
					}
					UIMouseManager.SetMouseState(UIMouseManager.MOUSESTATE.Locked);
				}
				else
				{
					Cursor.lockState = CursorLockMode.Confined;
					Cursor.visible = true;
				}
			}
		}

		public void SetPosition(Vector3 position)
		{
			if (shakeDuration <= 0f)
			{
				// Each frame this covers 10 × deltaTime of the remaining gap, about 17% at 60 fps,
				// so the rig eases in rather than snapping.
				cameraRig.position = Vector3.Lerp(cameraRig.position, position, 10f * Time.deltaTime);
				return;
			}
			// During a shake there is no smoothing; the rig sits at the target offset by a random
			// point within 0.1 units.
			cameraRig.position = position + UnityEngine.Random.insideUnitSphere * shakeMagnitude;
		}

		public void StartScreenShake(float duration)
		{
			shakeDuration = duration;
		}

		private void SetRotation(Vector2 rotation)
		{
			// Yaw goes on the rig and pitch on the pivot, so tilting never changes the horizontal
			// heading.
			m_rigTargetLocalRotation = Quaternion.Euler(0f, rotation.y, 0f);
			m_pivotTargetLocalRotation = Quaternion.Euler(rotation.x, 0f, 0f);
			cameraPivot.localRotation = m_pivotTargetLocalRotation;
			cameraRig.localRotation = m_rigTargetLocalRotation;
		}

		private void UpdateCameraRotation()
		{
			Vector2 cameraInput = playerInputManager.CameraInput;
			if (InputKeyManager.IKM.invertedSeekerControlsOn)
			{
				inverseMultiplier = -1;
			}
			else
			{
				inverseMultiplier = 1;
			}
			// m_rotationVector keeps pitch in x and yaw in y, the reverse of the mouse input's
			// axis order.
			float yaw = m_rotationVector.y;
			yaw += cameraInput.x * cameraRotationSensitivity;
			// The float remainder keeps the angle between -360 and 360 while keeping its sign, so
			// it cannot grow without bound as the player spins.
			yaw %= 360f;
			float pitch = m_rotationVector.x;
			// Moving the mouse up lowers the pitch angle, which in Unity tilts the view upward;
			// inverseMultiplier of -1 reverses this.
			pitch -= cameraInput.y * cameraRotationSensitivity * inverseMultiplier;
			pitch %= 360f;
			pitch = UtilExtensions.ClampAngle(pitch, MinPitchAngle, MaxPitchAngle);
			m_rotationVector = new Vector2(pitch, yaw);
		}

		private void UpdateCameraSensitivity()
		{
			Debug.Log("Update sensitivity - read on hider cam controller");
			cameraRotationSensitivity = InputKeyManager.IKM.hiderCamSensitivity;
		}
	}
}
