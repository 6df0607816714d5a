/*
 * Moves the title-screen camera between a title pose and a lobby pose, and runs the intro on first
 * launch. If Bolt is already running, Start sends the camera straight to the lobby pose. Otherwise
 * it plays the intro animation and starts the lobby UI sequence 4.1 seconds later. Update then
 * eases the camera toward the current state's pose each frame.
 */
using System.Collections;
using System.Collections.Generic;
using JustActNatural.Core;
using JustActNatural.Networking.Lobby;
using JustActNatural.UI;
using Photon.Bolt;
using UnityEngine;

namespace JustActNatural
{
    public class TitleScreenCameraManager : MonoBehaviour
    {
        [SerializeField]
        private Camera mainCam;

        public Transform lobbyCamPos;
        public Transform lobbyCamViewPos;

        public Transform titleCamPos;
        public Transform titleCamView;

        public AnimationClip _startclip;

        public Animation _cameraAnimator;


        public UILobbyManager uILobbyManager;

        public bool ReturningToLobby;

        enum CamState
        {
            Sequence,
            Title,
            Lobby
        }

        /// <summary>
        /// Starts as Sequence, the first enum member, which Update ignores, so the Animation
        /// component alone drives the camera until a view is entered.
        /// </summary>
        private CamState currentState;

        // Start is called before the first frame update
        IEnumerator Start()
        {
            if (BoltNetwork.IsRunning)
            {
                EnterLobbyView();
            }
            else
            {
                StageManager.Instance.DisableBlurEffect();

                _cameraAnimator.Play();

                yield return new WaitForSeconds(4.1f);

                uILobbyManager.DoStartSqeuence();
            }
        }

        private void Update()
        {
            if (currentState == CamState.Title)
            {
                // A factor of 5 × deltaTime closes a share of the remaining distance each frame,
                // about 8% at 60 fps, so the move slows as it nears the target.
                mainCam.transform.position =
                    Vector3.Lerp(mainCam.transform.position, titleCamPos.position, 5f * Time.deltaTime);

                mainCam.transform.LookAt(titleCamView);
            }
            else if (currentState == CamState.Lobby)
            {
                mainCam.transform.position =
                    Vector3.Lerp(mainCam.transform.position, lobbyCamPos.position, 5f * Time.deltaTime);

                mainCam.transform.LookAt(lobbyCamViewPos);
            }
        }

        public void EnterLobbyView()
        {
            currentState = CamState.Lobby;
        }

        public void EnterTitleView()
        {
            currentState = CamState.Title;
        }
    }
}
