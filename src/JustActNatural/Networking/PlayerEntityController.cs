/*
 * Networked player entity: when it attaches, it reads its id and name from the attach token and
 * registers itself in ConnectionManager.players. The owning peer then writes its saved profile
 * into the replicated state. The PlayerReady and PlayerIsDead callbacks turn state changes into
 * server-side events, and detaching unregisters the player and may end the match.
 */
using Photon.Bolt;
using System.Collections;
using System.Linq;
using JustActNatural.UI;
using UnityEngine;


namespace JustActNatural.Networking
{
    public class PlayerEntityController : EntityEventListener<IPlayerEntityState>
    {
        public Transform controlledEntityTransform;
        /// <summary>
        /// Only the owner follows this transform; while it is null the entity stays where it is.
        /// </summary>
        public BoltEntity controlledEntity;

        [Header("Private Variables")]
        private int _playerID;

        private string _playerName;

        //Use this so this doesn't fire when joining in midgame and while running the playerdeath event code to frist join the game (otherwise death event summons a disconnect event)
        public bool _joinedMidGame = false;

        /*--------------------------------------------------------
        -----------------     ATTACHED CALLBACK   ----------------
        ----------------------------------------------------------*/
        public override void Attached()
        {
            if (entity.AttachToken != null)
            {
                PlayerAttachToken pAT = entity.AttachToken as PlayerAttachToken;
                _playerID = pAT.id;
                _playerName = pAT.name;
                _joinedMidGame = pAT.joinedMidGame;
                // Dictionary.Add throws if a controller is already registered under the same id.
                ConnectionManager.Instance.players.Add(_playerID, this);
                if (UIGameManager.Instance != null)
                    UIGameManager.Instance.StartCoroutine(UIGameManager.Instance.PlayerConnected(pAT.name));
            }

            // Only the owner writes state; other peers receive these values, and the PlayerName
            // callback below refreshes their cached name.
            if (entity.IsOwner)
            {
                state.PlayerName = _playerName;
                state.PlayerID = _playerID;
                state.PlayerReady = false;
                state.PremiumMember = Singleton<DataManager>.Instance.data.isPremiumBuild;

                state.PlayerIconIndex = Singleton<DataManager>.Instance.GetPlayerSavedData.PlayerSettings.IconIndex; 
                state.PlayerAvatarShirtIndex = Singleton<DataManager>.Instance.GetPlayerSavedData.PlayerSettings.ShirtID; 
                state.PlayerAvatarHairIndex = Singleton<DataManager>.Instance.GetPlayerSavedData.PlayerSettings.HatID; 
                
                // A player without the zombie head waits and then looks for one on other players'
                // states.
                state.HasZombieHead = AchievementManager.Instance.CheckForZombie();
                ConnectionManager.Instance.localEntityController = this;
                if (!AchievementManager.Instance.CheckForZombie())
                {
                    StartCoroutine("ZombieCheckDelay");
                }
            }

            // Registered on every peer, but the ready and death handlers only act on the server.
            state.AddCallback("PlayerReady", OnPlayerReady);
            state.AddCallback("PlayerName", () => _playerName = state.PlayerName);
            state.AddCallback("PlayerIsDead", OnPlayerDead);
            state.SetTransforms(state.PlayerTransform, transform);
            //Update the death spectator list (to include this player) only if the game UI has been loaded
            if (SpectatorController.Instance != null)
            {
                SpectatorController.Instance.UpdateDeadPlayers();
            }
        }

        IEnumerator ZombieCheckDelay()
        {
            yield return new WaitForSeconds(4);
            // FirstOrDefault yields null when no player state has HasZombieHead, which the if
            // treats as false; the local state counts too, but the owner only starts this check
            // after finding no zombie head.
            if (BoltNetwork.Entities.Where(x => x.StateIs<IPlayerEntityState>()).FirstOrDefault(x => x.GetState<IPlayerEntityState>().HasZombieHead))
            {
                AchievementManager.UnlockAchievement("ACH_Infected");
            }
        }

        private void FixedUpdate()
        {
            if (entity.IsOwner && controlledEntityTransform != null)
                transform.position = controlledEntityTransform.position;
        }

        private void OnPlayerReady()
        {
            // Ignores readiness being cleared and players who joined mid-game, so only initial
            // joiners trigger the load event.
            if (!state.PlayerReady) return;
            if (state.JoinedMidGame) return;
            if (BoltNetwork.IsServer)
            {
                PlayerLoadedEvent.Create().Send();
            }
        }

        private void OnPlayerDead()
        {
            if (!state.PlayerIsDead || state.PlayerIsSeeker) return;
            // The first death report after a mid-game join only clears the flag; later deaths are
            // sent normally.
            if (_joinedMidGame) { _joinedMidGame = false; return; }

            if (BoltNetwork.IsServer)
            {
                //Create PlayerDeathEvent
                PlayerDeathEvent thisEvent = PlayerDeathEvent.Create(GlobalTargets.OnlyServer);
                thisEvent.PlayerEntity = entity; //Assign to the parameter
                if (state.NotKilledBySeeker)
                    thisEvent.NotKilledBySeeker = true;
                // The event targets only the server, so it is raised and handled locally.
                thisEvent.Send(); //Server sends it to itself
            }
        }

        public override void Detached()
        {
            // Runs on every peer, so each one keeps its own players dictionary in step.
            if (ConnectionManager.Instance.players.ContainsKey(_playerID))
                ConnectionManager.Instance.players.Remove(_playerID);

            //display a UI message whenever a new player joins or disconnects (after game UI has loaded)
            if (UIGameManager.Instance != null)
                UIGameManager.Instance.StartCoroutine(UIGameManager.Instance.PlayerDisconnected(_playerName));

            // Checked after this player is removed: for example, two players with one leaving
            // leaves a Count of 1, which sends everyone back to the lobby unless the main menu is
            // already loaded.
            if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name != "U_MainMenu" && ConnectionManager.Instance.players.Count == 1)
            {
                NetworkGameManager.Instance.ReturnToLobbyEarly();
            }
        }
    }
}
