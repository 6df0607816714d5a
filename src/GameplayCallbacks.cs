/*
 * Reacts on the local peer to scene loads and gameplay events. When a match scene finishes
 * loading, it lowers the transition curtains. A player who joined mid-game becomes a spectator;
 * anyone else gets a Bolt player entity. That entity's prefab and appearance token depend on
 * whether the local PlayerID matches the spawn token's seeker or second seeker ID, and on the
 * stage type. Round end saves persistent data, and game end turns the final score into XP. Shoot
 * events play their sound and then resolve the hit per game mode, for a player or for an NPC.
 */
using UdpKit;
using UnityEngine;
using Photon.Bolt;
using UnityEngine.SceneManagement;
using InPlainSight.Entity;
using JustActNatural.Networking;
using JustActNatural.UI;
using JustActNatural.Core;

[BoltGlobalBehaviour]
public class GameplayCallbacks : GlobalEventListener
{
    //Callbacks made from a local player
    public override void SceneLoadLocalDone(string scene, IProtocolToken token)
    {
        //Return early if the scene is not a match
        if(scene == "U_MainMenu")
        {
            return;
        }

        // Curtains are raised by the Transition coroutine started in SceneLoadLocalBegin.
        if(UIGameManager.Instance.curtainsAreShowing)
        {
            UIGameManager.Instance.StartCoroutine(UIGameManager.Instance.HideCurtains());
        }

        //Spawn as a spectator for the player if joined mid game
        if (ConnectionManager.Instance.localEntityController._joinedMidGame)
        {
            // A mid-game joiner spawns no body: the player is flagged dead and ready on the
            // networked state. The local _joinedMidGame flag is cleared so that the next scene
            // load spawns normally.
            SpectatorController.Instance.StartCoroutine(SpectatorController.Instance.JoinAsSpectator());
            ConnectionManager.Instance.localEntityController.state.PlayerIsDead = true;
            ConnectionManager.Instance.matchStarted = false;
            ConnectionManager.Instance.localEntityController._joinedMidGame = false;
            ConnectionManager.Instance.localEntityController.state.JoinedMidGame = true;
            ConnectionManager.Instance.localEntityController.state.PlayerReady = true;
            return;
        }

        // Everyone except the goose-mode seeker starts at a random navmesh point lifted 0.65
        // units.
        Vector3 positionToSpawn = StageManager.Instance.GetRandomNavMeshPoint();
        positionToSpawn = new Vector3(positionToSpawn.x, positionToSpawn.y + .65f, positionToSpawn.z);

        // The load token must be a PlayerSpawnToken, because its seeker IDs are read below without
        // a null check.
        PlayerSpawnToken spawnToken = token as PlayerSpawnToken;

        if (ConnectionManager.Instance.localEntityController.state.PlayerID == spawnToken.seekerID)
        {
            // In BrebVsGoose the seeker spawns with the hider prefab, not the seeker prefab, using
            // a fixed look and a point chosen away from the bread players.
            if (StageManager.Instance.stageType == StageManager.StageType.BrebVsGoose)
            {
                positionToSpawn = ((BrebBrebGooseManager)StageManager.Instance).GetRespawnPointAwayFromBreadPlayers();
                positionToSpawn = new Vector3(positionToSpawn.x, positionToSpawn.y + .65f, positionToSpawn.z);

                TokenPlayerAttach brebToken = new TokenPlayerAttach();

                // Fixed appearance: mouth 0, hair 0, shirt 3.
                brebToken.mouthID = 0;
                brebToken.hairID = 0;
                brebToken.shirtID = 3;

                BoltNetwork.Instantiate(BoltPrefabs.P_Entity_Player_Hider, brebToken, positionToSpawn, Quaternion.identity);
            }
            else
            {
                TokenPlayerAttach seekerToken = new TokenPlayerAttach();

                // Seeker shirt comes from the player's saved seeker skin setting.
                seekerToken.shirtID = Singleton<DataManager>.Instance.GetPlayerSavedData.PlayerSettings.SeekerSkinIndex;

                BoltNetwork.Instantiate(BoltPrefabs.P_Entity_Player_Seeker, seekerToken, positionToSpawn, Quaternion.identity);
            }

        }
        else if (ConnectionManager.Instance.localEntityController.state.PlayerID == spawnToken.secondSeekerID)
        {
            TokenPlayerAttach seeker2Token = new TokenPlayerAttach();

            seeker2Token.shirtID = Singleton<DataManager>.Instance.GetPlayerSavedData.PlayerSettings.SeekerSkinIndex;

            //Instantiate as a seeker at center
            var secondSeeker = BoltNetwork.Instantiate(BoltPrefabs.P_Entity_Player_Seeker, seeker2Token, positionToSpawn, Quaternion.identity);
            // The second seeker uses the seeker prefab. Flags are set on the returned entity's
            // controllers right after instantiation.
            secondSeeker.GetComponent<WatcherMovementController>().isSecondSeeker = true; ;
            secondSeeker.GetComponent<WatcherShootingController>().isSecondSeeker = true; ;
        }
        else
        {
            TokenPlayerAttach hiderToken = new TokenPlayerAttach();

            // Integer Random.Range excludes its upper bound, so the mouth is 0 to 3.
            hiderToken.mouthID = Random.Range(0, 4);
            hiderToken.hairID = Random.Range(0, StageManager.Instance.stageHair.Count);
            if (StageManager.Instance.stageType == StageManager.StageType.BrebVsGoose)
            {
                // Goose mode drops the last shirt: with 5 shirts the result is 0 to 3.
                hiderToken.shirtID = Random.Range(0, StageManager.Instance.stageShirts.Count - 1);
            }
            else
            {
                hiderToken.shirtID = Random.Range(0, StageManager.Instance.stageShirts.Count);
            }

            BoltNetwork.Instantiate(BoltPrefabs.P_Entity_Player_Hider, hiderToken, positionToSpawn, Quaternion.identity);
        }
    }

    /// <summary>
    /// Skipped when no UI manager exists yet.
    /// </summary>
    public override void SceneLoadLocalBegin(string scene, IProtocolToken token)
    {
        //Animate Curtains on
        if (UIGameManager.Instance != null)
            UIGameManager.Instance.StartCoroutine(UIGameManager.Instance.Transition());
    }

    /*--------------------------------------------------------------*/
    public override void OnEvent(RoundEndEvent evnt)
    {
        // Persistent data is saved at every round end.
        Singleton<DataPersistenceManager>.Instance.Save();
    }

    public override void OnEvent(GameEndEvent evnt)
    {
        // Score becomes XP, clamped at zero (a score of -4 gives 0). Both score fields are then
        // zeroed for the next game.
        NetworkGameManager.Instance.totalXPEarned = ConnectionManager.Instance.localEntityController.state.PlayerScore;
        if (NetworkGameManager.Instance.totalXPEarned < 0)
            NetworkGameManager.Instance.totalXPEarned = 0;
        ConnectionManager.Instance.localEntityController.state.PlayerScore = 0;
        ConnectionManager.Instance.localEntityController.state.PlayerPrevScore = 0;
    }

    public override void OnEvent(ShootEvent evnt)
    {
        // The shot sound plays for every shoot event, whether a player or an NPC was hit.
        Singleton<SoundManager>.Instance.Play(evnt.SFX);

        //Player got shot
        if (evnt.IsPlayer)
        {
            //If game mode is BrebsVsGeese, turn the shot local player into a goose
            if(StageManager.Instance.stageType == StageManager.StageType.BrebVsGoose)
            {
                // Only the peer controlling the hit player sends the AssassinEvent and turns
                // itself into a goose, so this happens once per hit.
                if(evnt.Target == ConnectionManager.Instance.localEntityController.controlledEntity)
                {
                    AssassinEvent _assassinEvent = AssassinEvent.Create();
                    _assassinEvent.Killer = evnt.Shooter;
                    _assassinEvent.Target = ConnectionManager.Instance.localEntityController.entity;
                    _assassinEvent.Send();

                    ConnectionManager.Instance.localEntityController.controlledEntity.GetState<IHiderState>().IsGoose = true;
                    ConnectionManager.Instance.localEntityController.controlledEntity.GetComponent<HiderEntity>().breadAction.Die();
                }

                // The server runs the goose check, and every peer refreshes the goose count. The
                // return skips the normal death sequence in this mode.
                BrebBrebGooseManager _manager = FindObjectOfType<BrebBrebGooseManager>();

                if(BoltNetwork.IsServer)
                    _manager.DoGooseCheck();
                
                _manager.UpdateGooseCount();

                return;
            }

            //If game mode is Head Huntes, trigger sheriff ability
            if (StageManager.Instance.stageType == StageManager.StageType.HeadHunters && evnt.Target.GetState<IHiderState>().IsSheriff)
            {
                //If shooter is a seeker, warp over
                if(evnt.Shooter.GetComponent<SeekerEntity>() != null)
                    HeadHuntersWarpEvent.Create().Send();
                //if local player is the shooter, become sheriff
                else if (ConnectionManager.Instance.localEntityController.controlledEntity == evnt.Shooter)
                    ConnectionManager.Instance.localEntityController.controlledEntity.GetComponent<HiderEntity>().SetSherifState(true);
            }

            //Start dying sequence
            evnt.Target.GetComponent<HiderEntity>().StartCoroutine("PlayerDeathSequence", evnt.Shooter);
        }
        else if (!evnt.IsPlayer)
        {//NPC got shot

            // Clears the vanishing flag on the shot Assassins NPC.
            if (StageManager.Instance.stageType == StageManager.StageType.Assassins && evnt.Target != null)
            {
                evnt.Target.GetComponent<NPCAssassinsController>().isVanishing = false;
            }
            
            // Only the server applies the NPC shot, passing this listener's transform and -3.
            if(BoltNetwork.IsServer && evnt.Target != null)
            {
                evnt.Target.GetComponentInParent<NPCEntityController>().OnLocalShot(transform, -3);
            }
        }
    }
}
