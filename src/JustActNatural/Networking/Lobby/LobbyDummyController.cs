/*
 * Drives one lobby avatar that Photon Bolt replicates: it dresses the avatar, moves it on its
 * owner and keeps its clothes in step on every peer. When the entity attaches with a token, the
 * hair and shirt lists are rebuilt from the holder transforms' children and the first outfit is
 * applied. Later changes come through UpdateClothes, called by the local avatar-change event on
 * the owner and by state callbacks. UpdateClothes and BuildPlayerSkin share the current hair and
 * shirt indices and the crown flag. A crown hides the hair unless that hair item is marked to stay
 * visible with a crown.
 */
using System.Collections.Generic;
using UnityEngine;
using Photon.Bolt;
using ExitGames.Client.Photon;
using InPlainSight.Entity;

namespace JustActNatural.Networking.Lobby
{
    public class LobbyDummyController : EntityEventListener<IPlayerLobbyState>
    {
        /// <summary>
        /// Moved twice per owner tick, once for walking and once for gravity.
        /// </summary>
        [SerializeField] private CharacterController _controller;

        /// <summary>
        /// Both clothes lists are cleared and refilled from child order in Attached when a token is
        /// present, so a child's sibling index is its clothes ID.
        /// </summary>
        [SerializeField] private List<ClothesItem> _playerHairs = new List<ClothesItem>();
        [SerializeField] private List<ClothesItem> _playerShirts = new List<ClothesItem>();
        [SerializeField] private List<GameObject> _playerMouths = new List<GameObject>();
        /// <summary>
        /// Crown ID k selects element k - 1, since ID 0 means no crown.
        /// </summary>
        [SerializeField] private List<GameObject> crowns = new List<GameObject>();

        public InputManager playerInputManager;
        public NetworkLobbyAnimator networkPlayerAnim;
        public ParticleSystem walkingPS;

        public Transform hairHolderParent, shirtHolderParent;


        [SerializeField] private float _playerSpeed;
        [SerializeField] private float _rotateSpeed;

        /// <summary>
        /// Only the Y part is used; it gathers gravity across owner ticks.
        /// </summary>
        private Vector3 _playerVelocity;

        /// <summary>
        /// Set only by BuildPlayerSkin; UpdateClothes reads it to decide whether hair may show.
        /// </summary>
        private bool _hasCrown = false;

        /// <summary>
        /// Indices of the items now shown, so UpdateClothes knows which ones to hide before showing
        /// new ones.
        /// </summary>
        private int _currentHairID, _currentShirtID;

        public override void Attached()
        {
            if (entity.AttachToken != null)
            {
                if (entity.IsOwner)
                {
                    // Only the owner follows the local avatar picker; other peers learn of changes
                    // through the state callbacks below.
                    UIAvatarSelect.LocalAvatarChangeEvent += UpdateClothes;
                }

                _playerShirts.Clear();
                _playerHairs.Clear();

                foreach(Transform hair in hairHolderParent)
                {
                    _playerHairs.Add(hair.GetComponent<ClothesItem>());
                }

                foreach (Transform shirt in shirtHolderParent)
                {
                    _playerShirts.Add(shirt.GetComponent<ClothesItem>());
                }

                // The token's IDs give the outfit the avatar spawns with.
                var token = entity.AttachToken as TokenPlayerAttach;

                BuildPlayerSkin(token.hairID, token.shirtID, token.mouthID, token.crownID);
            }

            if (entity.IsOwner)
            {
                playerInputManager.gameObject.SetActive(true);
            }

            // Links the replicated transform to this object so its movement reaches the other
            // peers.
            state.SetTransforms(state.Transform, transform);
            // A change to either replicated index re-dresses this avatar through UpdateClothes.
            state.AddCallback("AvatarShirtIndex", UpdateClothes);
            state.AddCallback("AvatarHatIndex", UpdateClothes);
        }

        public override void SimulateOwner()
        {
            // Movement stops while the lobby chat field has focus, so typing does not walk the
            // avatar.
            if (!UILobbySessionRoom.Instance.chatInputField.isFocused)
            {
                Vector3 inputVect = new Vector3(playerInputManager.MoveInput.x, 0, playerInputManager.MoveInput.y);

                _controller.Move(inputVect * Time.deltaTime * _playerSpeed);


                Vector3 moveDirection = inputVect;

                // The turn limit grows with frame time; for example, a rotate speed of 10 at a
                // delta time of 0.02 turns at most 0.2 radians this tick.
                float step = _rotateSpeed * Time.deltaTime;

                Vector3 newDir = Vector3.RotateTowards(transform.forward, moveDirection, step, 0f);
                transform.rotation = Quaternion.LookRotation(newDir);

                // At 60 frames per second the Y velocity drops by about 0.16 each tick.
                _playerVelocity.y += -9.81f * Time.deltaTime;
                _controller.Move(_playerVelocity * Time.deltaTime);


                if (inputVect == Vector3.zero)
                {
                    networkPlayerAnim.SetBool("isWalking", false);
                }
                else
                {
                    networkPlayerAnim.SetBool("isWalking", true);
                }
            }
            else
            {
                networkPlayerAnim.SetBool("isWalking", false);
            }
           }

        /// <summary>
        /// Both lists must already be filled, and the stored indices must fall within them.
        /// </summary>
        private void UpdateClothes()
        {
            //We want to disable what we're currently wearing when we change anything
            _playerHairs[_currentHairID].gameObject.SetActive(false);
            _playerShirts[_currentShirtID].gameObject.SetActive(false);

            if (entity.IsOwner)
            {
                // While a crown is worn, the hair ID changes only when the chosen hair can be worn
                // with a crown.
                if (!_hasCrown || _playerHairs[UIAvatarSelect.currentAvatarHairIndex].keepHairWithCrown)
                { 
                    _currentHairID = UIAvatarSelect.currentAvatarHairIndex;
                }
                
                _currentShirtID = UIAvatarSelect.currentAvatarShirtIndex;


                // Writing the indices to state replicates them; remote peers then read them in the
                // else branch.
                state.AvatarShirtIndex = UIAvatarSelect.currentAvatarShirtIndex;
                if (!_hasCrown || _playerHairs[UIAvatarSelect.currentAvatarHairIndex].keepHairWithCrown)
                {
                    state.AvatarHatIndex = UIAvatarSelect.currentAvatarHairIndex;
                }


                // Also stores the choice on the local entity controller's state.
                Singleton<ConnectionManager>.Instance.localEntityController.state.PlayerAvatarHairIndex = UIAvatarSelect.currentAvatarHairIndex;
                Singleton<ConnectionManager>.Instance.localEntityController.state.PlayerAvatarShirtIndex = UIAvatarSelect.currentAvatarShirtIndex;
            }
            else
            {
                _currentShirtID = state.AvatarShirtIndex;
                _currentHairID = state.AvatarHatIndex;
            }

            // The same crown rule applied to whichever hair is now current.
            if (!_hasCrown || _playerHairs[_currentHairID].keepHairWithCrown)
            {
                _playerHairs[_currentHairID].gameObject.SetActive(true);
            }

            _playerShirts[_currentShirtID].gameObject.SetActive(true);
        }

        /// <summary>
        /// Example: with 3 crowns, crown ID 2 shows crowns[1]; ID 5 is out of range and falls back
        /// to crowns[2].
        /// </summary>
        public void BuildPlayerSkin(int hairID,int shirtID,int mouthID, int crownID)
        {
            //Lets check if we have a crown.
            if(crownID > 0)
            {
                //Because the index 0 is considered no crown
                if(crowns.Count >= crownID) //Make sure the list of crowns has more or equal the number crownID is
                {
                    crowns[crownID - 1].SetActive(true);
                }
                //else we are a crown that doesn't exist so just set the last crown active. debug purposes
                else
                {
                    crowns[crowns.Count - 1].SetActive(true);
                }
                _hasCrown = true;

                //This means the charactar has a crown and a hat on
                if (_playerHairs[hairID].keepHairWithCrown)
                {
                    _playerHairs[hairID].gameObject.SetActive(true);
                    // Mathf.Min gives the same crown picked above; it is raised 0.07 on its local
                    // Y so it sits above the kept hair.
                    crowns[Mathf.Min(crownID, crowns.Count) - 1].transform.localPosition += new Vector3(0f, 0.07f, 0f);
                }
                    
            }
            //no crown is set so activate hair
            else
            {
                _playerHairs[hairID].gameObject.SetActive(true);
            }
            _playerShirts[shirtID].gameObject.SetActive(true);

            // Stored even when the hair was not shown, so a later UpdateClothes hides the right
            // item.
            _currentHairID = hairID;
            _currentShirtID = shirtID;
        }

        private void OnDestroy()
        {
            // Removing a handler that was never added does nothing, so avatars that are not the
            // owner can run this too.
            UIAvatarSelect.LocalAvatarChangeEvent -= UpdateClothes;
        }
    }
}
