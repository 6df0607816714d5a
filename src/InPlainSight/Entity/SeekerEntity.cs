/*
 * Sets up a networked seeker player. On attach, it turns on the skin picked by the attach token's
 * shirt ID and passes that skin's rotation object, animator, sound, particles and beams to the
 * shooting controller. Only on the owning client, it then marks the local controller as the
 * seeker, disables movement and shooting, and moves the entity to its start position. It also
 * publishes the player name and starts the stage camera's opening sequence; OwnerSetup runs when
 * that sequence ends. The aim beam follows the synced IsScoped flag, which ToggleZoom writes.
 */
using System.Collections.Generic;
using UnityEngine;
using Photon.Bolt;
using UnityEngine.Rendering.PostProcessing;
using JustActNatural.Core;
using JustActNatural.Networking;

namespace InPlainSight.Entity
{

    public class SeekerEntity : EntityBehaviour<ISeekerState>
    {
        #region variables
        public EntitySetup playerSetup;
        public GameObject skin;
        public GameObject rotatingGraphics;
        public PlayerItemSelectMenu itemSelectMenu;
        public List<GameObject> seekerSkins = new List<GameObject>();
        public GameObject aimBeam;
        public PostProcessVolume cameraPPVolume;
        public WatcherHeadHuntersBehavior headHuntersBehavior;
        public string playerName;

        [HideInInspector]
        public Animator skinAnim;
        [HideInInspector]
        public string GetSeekerID;
        #endregion variables

        public override void Attached()
        {
            // The skin is built before the SetTransforms calls at the end, so AimTransform binds
            // to the skin's rotation object. Without a token, the inspector-assigned
            // rotatingGraphics is used instead.
            if (entity.AttachToken != null)
            {
                var setter = entity.AttachToken as TokenPlayerAttach;
                BuildSeekerSkin(setter.shirtID);
            }

            if (entity.IsOwner)
            {//only do this setup for the local entity
                ConnectionManager.Instance.localEntityController.state.PlayerIsSeeker = true;
                GetComponent<WatcherMovementController>().enabled = false;
                GetComponent<WatcherShootingController>().enabled = false;
                // The movement controller is disabled above but can still be called for its
                // starting position.
                transform.position = GetComponent<WatcherMovementController>().GetStartingPosition();
                ConnectionManager.Instance.localEntityController.controlledEntityTransform = transform;
                itemSelectMenu.gameObject.SetActive(true);

                state.PlayerName = DataManager.Instance.steamName;
                playerName = DataManager.Instance.steamName;

                // The handler is subscribed before the coroutine starts so the finish event cannot
                // be missed. OnDestroy removes it.
                StageCameraManager.onFinishOpeningSequence += OwnerSetup;
                StageCameraManager.Instance.SetSeekerDescription();
                StageCameraManager.Instance.StartCoroutine(StageCameraManager.Instance.StartOpeningSequence());

                if (StageManager.Instance.stageType == StageManager.StageType.HeadHunters)
                {
                    headHuntersBehavior.enabled = true;
                }
            }

            // This binding runs for owners and proxies alike, so every copy follows the synced
            // position and aim rotation.
            state.SetTransforms(state.Transform, transform);
            state.SetTransforms(state.AimTransform, rotatingGraphics.transform);
            state.AddCallback("PlayerName", OnNameSet);
            state.AddCallback("IsScoped", ShowAimBeam);
        }

        /// <summary>
        /// This runs once the opening sequence finishes. It enables the player setup for the owner
        /// and only then flags the local player as ready.
        /// </summary>
        void OwnerSetup()
        {
            playerSetup.enabled = true;
            playerSetup.IsOwnerSetup();

            ConnectionManager.Instance.localEntityController.state.PlayerReady = true;
        }/// OwnerSetup

        void BuildSeekerSkin(int _skinID)
        {
            // _skinID indexes the list directly, so shirt ID 2 turns on the third skin. An ID
            // outside the list throws.
            seekerSkins[_skinID].SetActive(true);
            rotatingGraphics = seekerSkins[_skinID].GetComponent<SeekerSkin>().rotationObject;
            GetComponent<WatcherShootingController>().sniperBody = rotatingGraphics.transform;
            skinAnim = seekerSkins[_skinID].GetComponent<SeekerSkin>().myAnim;

            GetSeekerID = seekerSkins[_skinID].GetComponent<SeekerSkin>().SeekerID;

            // Only the owner's skin animator is switched on.
            if (entity.IsOwner)
            {
                if (skinAnim != null)
                {
                    skinAnim.enabled = true;
                }
            }

            // Each optional skin asset overrides the shooting controller's value only when set;
            // otherwise the controller keeps its existing one.
            if (seekerSkins[_skinID].GetComponent<SeekerSkin>().shootSFX != null)
            {
                GetComponent<WatcherShootingController>().shootSfx = seekerSkins[_skinID].GetComponent<SeekerSkin>().shootSFX;
            }

            if (seekerSkins[_skinID].GetComponent<SeekerSkin>().smokeBurstPS != null)
            {
                GetComponent<WatcherShootingController>().smokeBurstPS = seekerSkins[_skinID].GetComponent<SeekerSkin>().smokeBurstPS;
            }

            if (seekerSkins[_skinID].GetComponent<SeekerSkin>().fireBeam != null)
            {
                Debug.Log("Fire Beam is not null");
                GetComponent<WatcherShootingController>().fireBeam = seekerSkins[_skinID].GetComponent<SeekerSkin>().fireBeam;
            }

            aimBeam = seekerSkins[_skinID].GetComponent<SeekerSkin>().aimBeam;
            // The skin is scaled up by 1.5 only when the skin is large and the stage places the
            // seeker in the middle.
            if (seekerSkins[_skinID].GetComponent<SeekerSkin>().isLarge && StageManager.Instance.seekerInMiddle)
            {
                skin.transform.localScale = new Vector3(1.5f, 1.5f, 1.5f);
            }
        }/// BuildSeekerSkin

        void Start()
        {
            cameraPPVolume.profile = StageManager.Instance.stageProfile;
        }/// Start

        void Update()
        {
            // Proxies re-apply the synced scope flag every frame, alongside the IsScoped callback.
            if (!entity.IsOwner)
            {
                aimBeam.SetActive(state.IsScoped);
            }
        }/// Update

        void OnNameSet()
        {
            playerName = state.PlayerName;
        }

        void ShowAimBeam()
        {
            aimBeam.SetActive(state.IsScoped);
        }

        public void ToggleZoom(bool isScoped)
        {
            // Writing IsScoped fires ShowAimBeam through the callback registered in Attached.
            state.IsScoped = isScoped;
        }

        void OnDestroy()
        {
            // The static event would otherwise keep calling into this destroyed instance.
            StageCameraManager.onFinishOpeningSequence -= OwnerSetup;
        }
    }
}
