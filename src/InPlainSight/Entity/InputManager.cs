/*
 * Converts the four movement keys into a smoothed analog axis and reads mouse deltas for the
 * camera each frame unless input is frozen. A held key moves its axis 0.1 per frame toward ±1. A
 * released axis decays 0.1 per frame and snaps to zero once within 0.15. MoveInput is built before
 * that decay, so it holds this frame's value.
 */
using JustActNatural.Networking;
using Photon.Bolt;
using UnityEngine;

namespace InPlainSight.Entity
{
	public class InputManager : MonoBehaviour
	{
		public bool inputIsFrozen;

		public Vector2 CameraInput;

		public Vector2 MoveInput;

		private float horiz;
		private float vert;
		private bool movingHoriz;
		private bool movingVert;

		private void Start()
		{
		}

		private void Update()
		{
			if (inputIsFrozen)
			{
				return;
			}
			GetInput();
			GetCameraInput();
			// Decay example: a released horiz of 0.5 becomes 0.4, 0.3, 0.2, 0.1, and then 0 once
			// it is no larger than 0.15.
			if (!movingHoriz)
			{
				if (Mathf.Abs(0f - horiz) > 0.15f)
				{
					if (horiz > 0f)
					{
						horiz -= 0.1f;
					}
					else if (horiz < 0f)
					{
						horiz += 0.1f;
					}
				}
				else
				{
					horiz = 0f;
				}
			}
			// This return is the last step of Update, so it only skips the vertical decay while a
			// vertical key is held.
			if (movingVert)
			{
				return;
			}
			if (Mathf.Abs(0f - vert) > 0.15f)
			{
				if (vert > 0f)
				{
					vert -= 0.1f;
				}
				else if (vert < 0f)
				{
					vert += 0.1f;
				}
			}
			else
			{
				vert = 0f;
			}
		}

		private void GetInput()
		{
			EmulateAxis();
			MoveInput = new Vector2(horiz, vert);
		}

		private void EmulateAxis()
		{
			// Left takes priority over right when both are held; with neither held, movingHoriz
			// clears and Update starts the decay.
			if (Input.GetKey(InputKeyManager.IKM.LeftMovement))
			{
				movingHoriz = true;
				if (horiz > -1f)
				{
					horiz -= 0.1f;
				}
			}
			else if (Input.GetKey(InputKeyManager.IKM.RightMovement))
			{
				movingHoriz = true;
				if (horiz < 1f)
				{
					horiz += 0.1f;
				}
			}
			else
			{
				movingHoriz = false;
			}
			if (Input.GetKey(InputKeyManager.IKM.ForwardMovement))
			{
				movingVert = true;
				if (vert < 1f)
				{
					vert += 0.1f;
				}
			}
			else
			{
				// Forward takes priority over backward; the early return only skips clearing
				// movingVert, which is the method's last step.
				if (Input.GetKey(InputKeyManager.IKM.BackwardMovement))
				{
					movingVert = true;
					if (vert > -1f)
					{
						vert -= 0.1f;
					}
					return;
				}
				movingVert = false;
			}
		}

		private void GetCameraInput()
		{
			CameraInput = new Vector2(Input.GetAxis("Mouse X"), Input.GetAxis("Mouse Y"));
		}
	}
}
