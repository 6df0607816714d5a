/*
 * Runs a multi-round match over Photon Bolt. The server adds round entries in PopulateGameData and
 * broadcasts the match options, then InitRoundLoad picks seekers and loads the next round's scene
 * with a spawn token. Once every player entity reports ready, the server sends RoundStartEvent,
 * and each peer plays the countdown and raises LocalRoundStartEvent. Deaths, or a RoundEndEvent,
 * end the round. The score screen or winner screen follows, and MoveToNextRound either loads the
 * next entry or calls EndMatch, which clears state and returns to the main menu. The round list,
 * the final-round flag and the round counter are shared across these steps, and Photon room
 * properties are updated along the way.
 */
using Photon.Bolt;
using UdpKit.Platform.Photon;
using Photon.Bolt.Matchmaking;
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using JustActNatural.Core;
using UnityEngine.Events;
using JustActNatural.UI;

namespace JustActNatural.Networking
{
    /// <summary>
    /// Receives Bolt global events through the OnEvent overrides. It is kept alive across scene
    /// loads and reached through the static Instance.
    /// </summary>
    public class NetworkGameManager : GlobalEventListener
    {
        //ROUND INFORMATION
        public GameModeData currentGameMode;

        /// <summary>
        /// Assigned in Awake. A later Awake on another copy replaces it.
        /// </summary>
        public static NetworkGameManager Instance;

        /// <summary>
        /// This prefab and the next are instantiated only when their manager's Instance is null, in
        /// OnEvent(MatchOptionsEvent) and on non-menu scene loads.
        /// </summary>
        public GameObject UIgameManagerPrefab;
        public GameObject matchBonusManagerPrefab;
        /// <summary>
        /// Goes up by one after each non-final round in RoundEndDelay. It is published as the
        /// "RoundOf" room property when a round starts, and set back to 0 by ResetState and on main
        /// menu load.
        /// </summary>
        public int roundNumber;
        /// <summary>
        /// Rounds of the current match in play order. InitRoundLoad takes the first entry whose
        /// isComplete is false and marks it complete once its scene load starts. PopulateGameData
        /// appends to it, so ResetState must clear it between matches.
        /// </summary>
        List<RoundData> _roundDatas = new List<RoundData>();
        /// <summary>
        /// Cleared on the first InitRoundLoad and set back to true only when Bolt shuts down.
        /// </summary>
        public bool isFirstMatch = true;
        /// <summary>
        /// On the server this is set in InitRoundLoad. On other peers it comes from
        /// RoundStartEvent. It chooses between the score screen and the winner screen, and between
        /// loading another round and EndMatch.
        /// </summary>
        bool _isFinalRound;

        /// <summary>
        /// Lobby choices kept only so the GetPrevious methods can hand them back. Nothing else in
        /// this class reads them.
        /// </summary>
        int _optionsValueNumRounds;
        int _optionsValueRoundTime;
        List<string> _optionsValueSelectedStages;
        List<string> _optionsValueSelectedGameModes;

        /// <summary>
        /// Set when a round starts. While it is true and the disconnect overlay is hidden, a main
        /// menu load shows a loading message first. It is cleared each time the menu is reached.
        /// </summary>
        public bool returningFromMatch;

        [SerializeField] UIDisconnectManager _disconnectManager;

        /// <summary>
        /// Local notifications. The start event fires at the end of the countdown. The end event
        /// fires for every RoundEndEvent received, including repeats.
        /// </summary>
        public delegate void LocalRoundEvent();
        public static event LocalRoundEvent LocalRoundStartEvent;
        public static event LocalRoundEvent LocalRoundEndEvent;

        /// <summary>
        /// Index of the last randomly chosen seeker in the players dictionary. It starts at 99, so
        /// the first pick never matches it with fewer than 100 players. It is not cleared between
        /// matches.
        /// </summary>
        int randomSeekerValue = 99;
        /// <summary>
        /// Same idea for the Kill the King second seeker index.
        /// </summary>
        int _secondSeekerPrevValue = 99;

        public int totalXPEarned = 0;

        /// <summary>
        /// The track of the previous round, so consecutive rounds alternate between the two in-game
        /// tracks.
        /// </summary>
        AudioClip _roundMusic;

        /// <summary>
        /// Makes the body of OnEvent(RoundEndEvent) run once per round even if the event arrives
        /// more than once. It is reset at round start.
        /// </summary>
        bool _roundAlreadyEnded;

        /// <summary>
        /// Makes the curtains show only on the first MatchOptionsEvent of a match, since
        /// PopulateGameData and InitRoundLoad each send one. ResetState clears it.
        /// </summary>
        bool _matchStart;

        private void Awake()
        {
            // Keeps the manager, and the round state it holds, alive across the round scene loads.
            DontDestroyOnLoad(this);
            Instance = this;
            // Hooks every scene load, on every peer, into ResetValuesClient.
            SceneManager.sceneLoaded += ResetValuesClient;
        }

        //THESE NEED TO BE RELOADED IN CASE THE PARENT OBJECT IS DESTROYED WHEN USING MULTIPLE SCENES DURING CLIENT MATCHMAKING
        public void SetGloablListener()
        {
            // Registering lets Bolt route global events to the OnEvent overrides below.
            BoltNetwork.AddGlobalEventListener(this);
        }
        //END BUTTON RELOAD SECTION

        public void PopulateGameData(List<RoundData> data)
        {
            // Appends rather than replaces, so the list must already have been emptied by
            // ResetState.
            _roundDatas.AddRange(data);

            // Sent to every peer, including this one. OnEvent(MatchOptionsEvent) copies these
            // values into each receiver's local settings so every peer scores with the host's
            // values.
            var matchOptionsEvent = MatchOptionsEvent.Create(GlobalTargets.Everyone);

            matchOptionsEvent.SeekerAmmo = NetworkOptionsManager.Instance.seekerAmmo;
        
            matchOptionsEvent.PointsGrabDiamond = DataManager.Instance.GetPlayerSavedData.GameSettings.PointsGrabDiamond;
            matchOptionsEvent.PointsShootPlayer = DataManager.Instance.GetPlayerSavedData.GameSettings.PointsShotPlayer;
            matchOptionsEvent.PointsShootNPC = DataManager.Instance.GetPlayerSavedData.GameSettings.PointsLostShotNPC;
            matchOptionsEvent.PointsAssassinsKill = DataManager.Instance.GetPlayerSavedData.GameSettings.PointsAssassinKill;
            matchOptionsEvent.PointsDeathRaceWin = DataManager.Instance.GetPlayerSavedData.GameSettings.PointsDRFirstPlace;
            matchOptionsEvent.PointsKillKingWin = DataManager.Instance.GetPlayerSavedData.GameSettings.PointsWinKillTheKing;
            matchOptionsEvent.PointsScavCollect = DataManager.Instance.GetPlayerSavedData.GameSettings.PointsScavengersCollectFruit;
            matchOptionsEvent.PointsScavWin = DataManager.Instance.GetPlayerSavedData.GameSettings.PointsScavengersWin;
            matchOptionsEvent.EndGameBonusesOn = NetworkOptionsManager.Instance.partyModeWinnerCeremonyOn;
            matchOptionsEvent.PointsSurvivorBonus = DataManager.Instance.GetPlayerSavedData.GameSettings.PointsSurvivorBonus;

            matchOptionsEvent.AssassinsPermadeath = DataManager.Instance.GetPlayerSavedData.GameSettings.assassinsPermadeath;
            matchOptionsEvent.HeadHuntersSeeker = DataManager.Instance.GetPlayerSavedData.GameSettings.seekerInHeadhunters;
            matchOptionsEvent.PointsGooseKill = DataManager.Instance.GetPlayerSavedData.GameSettings.PointsGooseKill;
            matchOptionsEvent.PointsBreadSurvivorBonus = DataManager.Instance.GetPlayerSavedData.GameSettings.PointsBreadSurvivorBonus;

            // The end-of-game bonus ceremony is only ever sent as on for the party game mode.
            if (currentGameMode.gameMode != GameModeData.GameModeType.PARTY)
            {
                matchOptionsEvent.EndGameBonusesOn = false;
            }



            matchOptionsEvent.Send();

            // Invoke looks the method up by its string name, so renaming InitRoundLoad would make
            // this call do nothing. CancelInvoke in OnEvent(RoundEndEvent) also cancels it if
            // still pending.
            Invoke("InitRoundLoad", 1f); // small delay, as we want the options to go out first.
        }

        /// <summary>
        /// Server side. Loads the next unplayed round, choosing its seeker and, for Kill the King,
        /// a second seeker, then passes their player IDs to the new scene through a
        /// PlayerSpawnToken.
        /// </summary>
        void InitRoundLoad()
        {
            if (isFirstMatch)
            {
                isFirstMatch = false;
            }

            if (BoltNetwork.IsRunning)
            {
                BoltNetwork.AddGlobalEventListener(this);
            }

            // Rounds are consumed in list order. The entry found here is the one loaded and marked
            // complete at the end.
            RoundData roundInfo = _roundDatas.Find(x => x.isComplete == false);

            var matchOptionsEvent = MatchOptionsEvent.Create(GlobalTargets.Everyone);

            // Index into ConnectionManager.Instance.players in its enumeration order. It stays 0
            // when the seeker is not drawn randomly below, and is reused as the starting point for
            // the second seeker.
            int seekerNum = 0; // will load to random seeker

            matchOptionsEvent.SeekerAmmo = NetworkOptionsManager.Instance.seekerAmmo;

            matchOptionsEvent.PointsGrabDiamond = DataManager.Instance.GetPlayerSavedData.GameSettings.PointsGrabDiamond;
            matchOptionsEvent.PointsSurvivorBonus = DataManager.Instance.GetPlayerSavedData.GameSettings.PointsSurvivorBonus;
            matchOptionsEvent.PointsShootPlayer = DataManager.Instance.GetPlayerSavedData.GameSettings.PointsShotPlayer;
            matchOptionsEvent.PointsShootNPC = DataManager.Instance.GetPlayerSavedData.GameSettings.PointsLostShotNPC;
            matchOptionsEvent.PointsAssassinsKill = DataManager.Instance.GetPlayerSavedData.GameSettings.PointsAssassinKill;
            matchOptionsEvent.PointsDeathRaceWin = DataManager.Instance.GetPlayerSavedData.GameSettings.PointsDRFirstPlace;
            matchOptionsEvent.PointsKillKingWin = DataManager.Instance.GetPlayerSavedData.GameSettings.PointsWinKillTheKing;
            matchOptionsEvent.PointsScavCollect = DataManager.Instance.GetPlayerSavedData.GameSettings.PointsScavengersCollectFruit;
            matchOptionsEvent.PointsScavWin = DataManager.Instance.GetPlayerSavedData.GameSettings.PointsScavengersWin;
            matchOptionsEvent.EndGameBonusesOn = NetworkOptionsManager.Instance.partyModeWinnerCeremonyOn;

            matchOptionsEvent.AssassinsPermadeath = DataManager.Instance.GetPlayerSavedData.GameSettings.assassinsPermadeath;
            matchOptionsEvent.HeadHuntersSeeker = DataManager.Instance.GetPlayerSavedData.GameSettings.seekerInHeadhunters;
            matchOptionsEvent.PointsGooseKill = DataManager.Instance.GetPlayerSavedData.GameSettings.PointsGooseKill;
            matchOptionsEvent.PointsBreadSurvivorBonus = DataManager.Instance.GetPlayerSavedData.GameSettings.PointsBreadSurvivorBonus;


            matchOptionsEvent.Send();


            // A random seeker is drawn only when the round asks for one and the mode is neither
            // Assassins nor Scavengers, which spawn with no seeker below.
            if (roundInfo.isRandomSeeker && roundInfo.gameMode != GameModeData.GameModeType.ASSASSINS && roundInfo.isRandomSeeker && roundInfo.gameMode != GameModeData.GameModeType.SCAVENGERS)
            {
                
                // Headhunters gets a random seeker only when the seekerInHeadhunters setting is
                // on.
                if (roundInfo.gameMode != GameModeData.GameModeType.HEADHUNTERS || DataManager.Instance.GetPlayerSavedData.GameSettings.seekerInHeadhunters)
                {
                    seekerNum = Random.Range(0, ConnectionManager.Instance.players.Count);
                    // Avoids repeating the previous seeker by moving one index. For example, with
                    // 4 players and a previous pick of 2, a roll of 2 becomes 1; with a previous
                    // pick of 0, a roll of 0 becomes 1.
                    if (seekerNum == randomSeekerValue)
                    {
                        if (seekerNum == 0)
                            seekerNum += 1;
                        else
                            seekerNum -= 1;
                    }

                    randomSeekerValue = seekerNum;
                    roundInfo.roundSeeker = ConnectionManager.Instance.players.ElementAt(seekerNum).Value;
                }
            }

            // Final when this entry's roundNumber equals the list size. For example, in a 5-round
            // list, the entry with roundNumber 5 sets it.
            if (roundInfo.roundNumber == _roundDatas.Count)
                _isFinalRound = true;

            // Falls back to an unfiltered random pick when no seeker is set or the chosen seeker's
            // PlayerID is no longer a key in players. This pick does not update randomSeekerValue.
            if (roundInfo.roundSeeker == null ||
                !ConnectionManager.Instance.players.ContainsKey(roundInfo.roundSeeker.state.PlayerID))
            {
                seekerNum = Random.Range(0, ConnectionManager.Instance.players.Count);
                roundInfo.roundSeeker = ConnectionManager.Instance.players.ElementAt(seekerNum).Value;
            }

            // Kill the King with more than 4 players gets a second seeker at the next index,
            // wrapping to index 0. For example, with 6 players, seeker 2 gives 3, and seeker 5
            // gives 0.
            if (roundInfo.gameMode == GameModeData.GameModeType.KILLTHEKING && ConnectionManager.Instance.players.Count > 4)
            {
                if (seekerNum == ConnectionManager.Instance.players.Count - 1)
                {
                    Debug.Log("Second Seeker set to player 0");
                    roundInfo.roundSecondSeeker = ConnectionManager.Instance.players.ElementAt(0).Value;
                }
                else
                {
                    seekerNum += 1;

                    // If the next index was last round's second seeker, move one further. For
                    // example, with seeker 2 and previous second 3, the second seeker becomes 4.
                    // From the last index, it wraps to 0 instead.
                    if (seekerNum == _secondSeekerPrevValue)
                    {
                        if (seekerNum == ConnectionManager.Instance.players.Count - 1)
                        {
                            roundInfo.roundSecondSeeker = ConnectionManager.Instance.players.ElementAt(0).Value;
                            Debug.Log("Second Seeker set HERE to plaayer 0");
                        }
                        else
                        {
                            seekerNum += 1;
                            roundInfo.roundSecondSeeker = ConnectionManager.Instance.players.ElementAt(seekerNum).Value;
                            Debug.Log("Second Seeker set HERE to" + seekerNum);
                        }
                    }

                    else
                    {
                        Debug.Log("Second Seeker set to" + seekerNum);
                        roundInfo.roundSecondSeeker = ConnectionManager.Instance.players.ElementAt(seekerNum).Value;
                    }

                    _secondSeekerPrevValue = seekerNum;
                }
            }

            


            // A seekerID of -1 means the round spawns with no seeker, and a secondSeekerID of 99
            // means there is no second seeker.
            var spawnToken = new PlayerSpawnToken();

            Debug.Log("SEEKER FOR HEADHUNTERS ON:" + DataManager.Instance.GetPlayerSavedData.GameSettings.seekerInHeadhunters);

            if (roundInfo.gameMode == GameModeData.GameModeType.ASSASSINS || roundInfo.gameMode == GameModeData.GameModeType.SCAVENGERS)
            {
                spawnToken.seekerID = -1;
            }
            else if(roundInfo.gameMode == GameModeData.GameModeType.HEADHUNTERS && !DataManager.Instance.GetPlayerSavedData.GameSettings.seekerInHeadhunters)
            {
                spawnToken.seekerID = -1;
            }
            else
            {
                spawnToken.seekerID = roundInfo.roundSeeker.state.PlayerID;
             }
               

            if (roundInfo.gameMode == GameModeData.GameModeType.KILLTHEKING && roundInfo.roundSecondSeeker != null)
            {
                // This can happen when the seeker came from the round data or the fallback, so
                // seekerNum is not its index. For example, with a preset seeker at index 1,
                // seekerNum is 0, which gives 1 at the earlier step and a collision, so the second
                // seeker moves to index 2.
                if (roundInfo.roundSecondSeeker.state.PlayerID == roundInfo.roundSeeker.state.PlayerID)
                {
                    if (seekerNum == ConnectionManager.Instance.players.Count - 1)
                    {
                        roundInfo.roundSecondSeeker = ConnectionManager.Instance.players.ElementAt(0).Value;
                        Debug.Log("Second Seeker Random Seeker index here 1");
                    }
                    else
                    {
                        seekerNum += 1;
                        roundInfo.roundSecondSeeker = ConnectionManager.Instance.players.ElementAt(seekerNum).Value;
                        Debug.Log("Second Seeker Random Seeker index here 2" + seekerNum);
                    }
                }
                spawnToken.secondSeekerID = roundInfo.roundSecondSeeker.state.PlayerID;
            }
            else
            {
                spawnToken.secondSeekerID = 99;
            }

            // Marked complete only after the load call, so the next Find in InitRoundLoad or
            // OnEvent(PickNextGameEndEvent) moves on to the following entry.
            BoltNetwork.LoadScene(roundInfo.roundScene, spawnToken);
            roundInfo.isComplete = true;
        }


        /// <summary>
        /// Runs on every peer when the server starts a round.
        /// </summary>
        public override void OnEvent(RoundStartEvent evnt)
        {
            _roundAlreadyEnded = false;

            AchievementManager.Instance.numberOfRounds++;

            // The first round picks either track at random, and each later round switches to the
            // other one.
            if (_roundMusic == null)
            {
                if (Random.Range(0, 2) == 1)
                {
                    _roundMusic = SoundManager.Instance.inGameAudio;
                }
                else
                {
                    _roundMusic = SoundManager.Instance.inGameAudioAlt;
                }
            }
            else if (_roundMusic == SoundManager.Instance.inGameAudio)
            {
                _roundMusic = SoundManager.Instance.inGameAudioAlt;
            }
            else
            {
                _roundMusic = SoundManager.Instance.inGameAudio;
            }

            SoundManager.Instance.PlayMusic(_roundMusic);

            // Gives non-server peers the final-round flag, which RoundEndDelay reads.
            _isFinalRound = evnt.IsFinalRound;
            UIGameManager.Instance.SetDisplay("waiting for players", false);

            // Marks that a match is under way, so reaching the main menu afterwards shows a
            // loading overlay.
            if (!returningFromMatch)
            {
                returningFromMatch = true;
            }

            if (BoltNetwork.IsServer)
            {
                var updatedRoomProperties = new PhotonRoomProperties();

                // "GoodTimeToJoin" is 1 while a round runs, and is set back to 0 at round end and
                // at match end.
                updatedRoomProperties.AddRoomProperty("GoodTimeToJoin", 1);

                BoltMatchmaking.UpdateSession(updatedRoomProperties);
            }

            StartCoroutine(RoundStartCountdownSequence());
        }

        /// <summary>
        /// Plays the countdown animation and sound, and raises LocalRoundStartEvent about 2.2
        /// seconds after it begins.
        /// </summary>
        IEnumerator RoundStartCountdownSequence()
        {
            UIGameManager.Instance.SetDisplay("321 display", true);
            UIGameManager.Instance.myCountdownAni.enabled = true;
            // Normalized time 0 restarts the clip from its first frame even if it played last
            // round.
            UIGameManager.Instance.myCountdownAni.Play("anim_UI_roundCountdown_Master", -1, 0.0f);

            yield return new WaitForSeconds(0.2f);

            SoundManager.Instance.Play("Countdown");

            yield return new WaitForSeconds(2f);

            LocalRoundStartEvent();
        }

        /// <summary>
        /// Runs on every peer. It shows the result, checks achievements, and starts the score or
        /// winner sequence.
        /// </summary>
        public override void OnEvent(RoundEndEvent evnt)
        {
            Debug.Log("RoundEndEventRev - NEtworkGM");

            // Raised before the duplicate guard, so subscribers are notified for every copy of the
            // event, not just the first.
            if (LocalRoundEndEvent != null)
                LocalRoundEndEvent();

            if (_roundAlreadyEnded)
            {
                return;
            }

            _roundAlreadyEnded = true;

            if (ConnectionManager.Instance.localEntityController.state.JoinedMidGame)
                ConnectionManager.Instance.localEntityController.state.JoinedMidGame = false;

            if (BoltNetwork.IsServer)
            {
                var updatedRoomProperties = new PhotonRoomProperties();

                updatedRoomProperties.AddRoomProperty("GoodTimeToJoin", 0);

                BoltMatchmaking.UpdateSession(updatedRoomProperties);
            }


            if (StageManager.Instance.stageType == StageManager.StageType.KillTheKing)
            {
                // In Kill the King, the seekers win when all players died or time ran out;
                // otherwise the hiders win.
                if (evnt.EndedByAllPlayersDead || evnt.EndedByTimeUp)               
                    UIGameManager.Instance.SetFinishDisplay("SEEKERS WIN!");       
                else               
                    UIGameManager.Instance.SetFinishDisplay("HIDERS WIN!");          
            }
            else
            {
                UIGameManager.Instance.SetFinishDisplay("FINISH!");
            }

            if(StageManager.Instance.stageType == StageManager.StageType.Assassins && !ConnectionManager.Instance.localEntityController.state.PlayerIsDead)
            {
                AchievementManager.UnlockAchievement("NEW_ACHIEVEMENT_LASTASSASSIN");
            }

            if (StageManager.Instance.stageType == StageManager.StageType.Scavengers && !ConnectionManager.Instance.localEntityController.state.PlayerIsDead && evnt.EndedByAllPlayersDead)
            {
                AchievementManager.UnlockAchievement("ACH_ScavAssassin");
            }

            // Needs more than 2 players, a round ended by everyone dying, and the local player
            // being the seeker.
            if (ConnectionManager.Instance.players.Count > 2 && evnt.EndedByAllPlayersDead && ConnectionManager.Instance.localEntityController.state.PlayerIsSeeker)
            {
                AchievementManager.UnlockAchievement("NEW_ACHIEVEMENT_DEATHFROMABOVE");
            }

            if (BoltNetwork.IsServer)
            {
                ConnectionManager.Instance.matchStarted = false;
            }
            StartCoroutine(RoundEndDelay());

            SoundManager.Instance.Play("SFX_RoundEndWhistle");
            // Cancels pending Invoke calls on this component, such as a scheduled InitRoundLoad.
            CancelInvoke();
            PlayerItemManager.Instance.ClearClothesData();
            // Cleared so the next round only starts once this player reports ready again in
            // OnEvent(PlayerLoadedEvent).
            ConnectionManager.Instance.localEntityController.state.PlayerReady = false;
        }

        /// <summary>
        /// After 1.4 seconds, it shows the score screen for a normal round. For the final round, it
        /// records the finished game, saves, updates achievements and loads the winner screen 2
        /// seconds later. The finish banner is hidden at the end either way.
        /// </summary>
        IEnumerator RoundEndDelay()
        {
            UIGameManager.Instance.finishDisplay.SetActive(true);

            yield return new WaitForSeconds(1.4f);
            if (!_isFinalRound)
            {

                SoundManager.Instance.PlayMusic(SoundManager.Instance.scoreScreenMusic);

                roundNumber++;

                UIGameManager.Instance.SetDisplay("score screen", true);
            }
            else
            {
                SoundManager.Instance.PlayMusic(SoundManager.Instance.winnerScreenMusic);

                DataManager.Instance.GetPlayerSavedData.PlayerProgress.TotalGamesPlayed++;
                DataPersistenceManager.Instance.Save();

                DataManager.Instance.GetSteamAchievements.UpdateAchievements();

                SoundManager.Instance.Play("drumroll");
                UIGameManager.Instance.curtainDisplay.SetActive(true);
                UIGameManager.Instance.IsFinalRound = true;
                yield return new WaitForSeconds(2f);
                BoltNetwork.LoadScene("U_WinnerDisplayScreen");
            }

            yield return new WaitForSeconds(0.1f);
            UIGameManager.Instance.finishDisplay.SetActive(false);
        }

        /// <summary>
        /// Server only. Nothing happens on other peers.
        /// </summary>
        public void MoveToNextRound()
        {
            if (BoltNetwork.IsServer)
            {
                if (!_isFinalRound)
                {
                    InitRoundLoad();
                }
                else
                {
                    EndMatch();
                }
            }
        }

        /// <summary>
        /// Clears the round state first so a later PopulateGameData starts from an empty list. It
        /// then tells every peer the game ended, resets the room properties and loads the main menu
        /// with a token flagging a return to the lobby.
        /// </summary>
        void EndMatch()
        {
            ResetState();
            var gameEndEvent = GameEndEvent.Create(GlobalTargets.Everyone);
            gameEndEvent.Send();

            var updatedRoomProperties = new PhotonRoomProperties();

            updatedRoomProperties.AddRoomProperty("Started", 0);
            updatedRoomProperties.AddRoomProperty("GoodTimeToJoin", 0);
            updatedRoomProperties.AddRoomProperty("RoundOf", 0);

            BoltMatchmaking.UpdateSession(updatedRoomProperties);

            var session = BoltMatchmaking.CurrentSession as PhotonSession;
            // Counts the match toward public hosting only when the session's "Private" property
            // reads "0".
            if (BoltNetwork.IsServer && session.Properties["Private"].ToString() == "0")
            {
                AchievementManager.Instance.IncreasePublicMatchesHosts(1);
            }

            var endMatchToken = new EndMatchToken();
            endMatchToken.returnToLobby = true;

            if (returningFromMatch && !_disconnectManager.gameObject.activeInHierarchy)
            {
                _disconnectManager.ShowLoading("Returning to lobby...", true);
            }

            // Cleared before the menu load, so ResetValuesClient does not also show its "Please
            // Wait..." overlay here.
            returningFromMatch = false;
            BoltNetwork.LoadScene("U_MainMenu", endMatchToken);
        }

        /// <summary>
        /// Skips any remaining rounds and goes straight to EndMatch.
        /// </summary>
        public void ReturnToLobbyEarly()
        {
            ConnectionManager.Instance.matchStarted = false;
            EndMatch();
        }

        /// <summary>
        /// Every peer refreshes the spectator's dead-player list. Only the server decides whether
        /// the death ends the round.
        /// </summary>
        public override void OnEvent(PlayerDeathEvent evnt)
        {
            if (SpectatorController.Instance != null)
            {
                SpectatorController.Instance.UpdateDeadPlayers();
            }

            Debug.Log("Player death event assassins check:" + DataManager.Instance.GetPlayerSavedData.GameSettings.assassinsPermadeath);

            // && binds tighter than ||, so this reads as Headhunters, or Assassins without
            // permadeath. In those modes, deaths never end the round here.
            if (StageManager.Instance.stageType == StageManager.StageType.HeadHunters || 
                StageManager.Instance.stageType == StageManager.StageType.Assassins && !DataManager.Instance.GetPlayerSavedData.GameSettings.assassinsPermadeath)
                return;

            Debug.Log("Player death event assassins check reached here");

            if (!BoltNetwork.IsServer)
                return;

            var playerEntities = BoltNetwork.Entities.Where(x => x.StateIs<IPlayerEntityState>());

            if (StageManager.Instance.stageType == StageManager.StageType.Scavengers ||
                StageManager.Instance.stageType == StageManager.StageType.Assassins && DataManager.Instance.GetPlayerSavedData.GameSettings.assassinsPermadeath)
            {
                var entityCount = BoltNetwork.Entities.Count(x => x.StateIs<IPlayerEntityState>());
                // These modes end when at most one player is still alive. For example, with 5
                // player entities, 4 dead gives 4 >= 4, and the round ends.
                if (playerEntities.Count(x => x.GetState<IPlayerEntityState>().PlayerIsDead) >= entityCount - 1)
                {
                    var endEvent = RoundEndEvent.Create(GlobalTargets.Everyone);
                    endEvent.EndedByAllPlayersDead = true;

                    endEvent.Send();

                    return;
                }
            }        

            // In the other modes, the round ends only when every player entity is dead.
            if (playerEntities.All(x => x.GetState<IPlayerEntityState>().PlayerIsDead))
            {
                AchievementManager.Instance.FastestSeekerCheck();
                var endEvent = RoundEndEvent.Create(GlobalTargets.Everyone);

                endEvent.EndedByAllPlayersDead = true;

                endEvent.Send();
            }
     
        }

        /// <summary>
        /// Runs on every peer for each options broadcast. It creates the UI and winner-rewards
        /// managers if missing, then overwrites the local game settings with the sender's values.
        /// </summary>
        public override void OnEvent(MatchOptionsEvent evnt)
        {
            if (UIGameManager.Instance == null)
            {
                Instantiate(UIgameManagerPrefab);
            }
            if (!_matchStart)
            {
                UIGameManager.Instance.ShowCurtains();
                _matchStart = true;
            }

            if (WinnerRewardsManager.Instance == null)
            {
                Instantiate(matchBonusManagerPrefab);
            }

            NetworkOptionsManager.Instance.partyModeWinnerCeremonyOn = evnt.EndGameBonusesOn;
            NetworkOptionsManager.Instance.seekerAmmo = evnt.SeekerAmmo;
            DataManager.Instance.GetPlayerSavedData.GameSettings.PointsGrabDiamond = evnt.PointsGrabDiamond;
            DataManager.Instance.GetPlayerSavedData.GameSettings.PointsShotPlayer = evnt.PointsShootPlayer;
            DataManager.Instance.GetPlayerSavedData.GameSettings.PointsLostShotNPC = evnt.PointsShootNPC;
            DataManager.Instance.GetPlayerSavedData.GameSettings.PointsAssassinKill = evnt.PointsAssassinsKill;
            DataManager.Instance.GetPlayerSavedData.GameSettings.PointsSurvivorBonus = evnt.PointsSurvivorBonus;
            DataManager.Instance.GetPlayerSavedData.GameSettings.PointsDRFirstPlace = evnt.PointsDeathRaceWin;
            DataManager.Instance.GetPlayerSavedData.GameSettings.PointsWinKillTheKing = evnt.PointsKillKingWin;
            DataManager.Instance.GetPlayerSavedData.GameSettings.PointsScavengersCollectFruit = evnt.PointsScavCollect;
            DataManager.Instance.GetPlayerSavedData.GameSettings.PointsScavengersWin = evnt.PointsScavWin;
            DataManager.Instance.GetPlayerSavedData.GameSettings.assassinsPermadeath = evnt.AssassinsPermadeath;
            DataManager.Instance.GetPlayerSavedData.GameSettings.seekerInHeadhunters = evnt.HeadHuntersSeeker;
            DataManager.Instance.GetPlayerSavedData.GameSettings.PointsGooseKill = evnt.PointsGooseKill;
            DataManager.Instance.GetPlayerSavedData.GameSettings.PointsBreadSurvivorBonus = evnt.PointsBreadSurvivorBonus;
        }

        public override void OnEvent(PickNextGameStartEvent evnt)
        {
            // Every peer sees the display, but the argument is true only for the peer whose local
            // entity is the one chosen to pick.
            UIGameManager.Instance.ShowGameModeSelectDisplay(
                ConnectionManager.Instance.localEntityController.entity == evnt.PlayerWhoPicks);
        }

        /// <summary>
        /// Hides the pick display everywhere. On the server, it then either keeps the planned round
        /// or rewrites its scene and mode to the chosen one before moving on.
        /// </summary>
        public override void OnEvent(PickNextGameEndEvent evnt)
        {
            if (BoltNetwork.IsServer)
            {
                UIGameManager.Instance.pickNextGameDisplay.CancelInvoke();
            }

            UIGameManager.Instance.pickNextGameDisplay.gameObject.SetActive(false);

            if (BoltNetwork.IsServer)
            {
                // "Not Selected" leaves the next round exactly as planned.
                if (evnt.SelectedGamemodeTag == "Not Selected")
                {
                    MoveToNextRound();
                }
                else
                {
                    // The entry to rewrite is the same one InitRoundLoad will load next, because
                    // it is still marked incomplete.
                    var roundInfo = _roundDatas.Find(x => x.isComplete == false);

                    string currentScene;
                    // Non-Diamond Grab scene names carry a mode suffix such as "_AS" or "_BVG".
                    // It is cut off at its underscore before the chosen tag is added, so
                    // "Stage_BVG" with "_KK" becomes "Stage_KK". Diamond Grab scenes have no
                    // suffix, which is why the empty tag maps to DIAMONDGRAB.
                    if (roundInfo.gameMode != GameModeData.GameModeType.DIAMONDGRAB)
                    {
                        currentScene = roundInfo.roundScene.Substring(
                            0, roundInfo.roundScene.LastIndexOf('_'));
                    }
                    else
                    {
                        currentScene = roundInfo.roundScene;
                    }

                    roundInfo.roundScene = currentScene + evnt.SelectedGamemodeTag;

                    // The mode must match the tag because InitRoundLoad uses it for the seeker
                    // rules. A tag not listed here changes the scene name but leaves the mode as
                    // it was.
                    switch (evnt.SelectedGamemodeTag)
                    {
                        case "":
                            roundInfo.gameMode = GameModeData.GameModeType.DIAMONDGRAB;
                            break;
                        case "_AS":
                            roundInfo.gameMode = GameModeData.GameModeType.ASSASSINS;
                            break;
                        case "_DR":
                            roundInfo.gameMode = GameModeData.GameModeType.DEATHRACE;
                            break;
                        case "_CC":
                            roundInfo.gameMode = GameModeData.GameModeType.CLOUTCHASERS;
                            break;
                        case "_KK":
                            roundInfo.gameMode = GameModeData.GameModeType.KILLTHEKING;
                            break;
                        case "_SC":
                            roundInfo.gameMode = GameModeData.GameModeType.SCAVENGERS;
                            break;
                        case "_HH":
                            roundInfo.gameMode = GameModeData.GameModeType.HEADHUNTERS;
                            break;
                        case "_BVG":
                            roundInfo.gameMode = GameModeData.GameModeType.BREBVSGOOSE;
                            break;
                        case "_VMP":
                            roundInfo.gameMode = GameModeData.GameModeType.VAMPIRE;
                            break;
                    }

                    MoveToNextRound();
                }
            }
        }

        /// <summary>
        /// Server only. Each time a player reports loaded, the round starts if every player entity
        /// has PlayerReady set.
        /// </summary>
        public override void OnEvent(PlayerLoadedEvent evnt)
        {
            if (!BoltNetwork.IsServer)
                return;

            var entities = BoltNetwork.Entities.Where(x => x.StateIs<IPlayerEntityState>());
            var isReady = entities.All(x => x.GetState<IPlayerEntityState>().PlayerReady); 

            Debug.Log("!Player loaded event, printing connected players:");
            foreach (var entity in entities)
            {
                Debug.Log(entity.name);
            }

            Debug.Log("!IsReady?" + isReady);

            if (isReady)
            {
                // The round length is always read from the first entry of the list, whichever
                // round is starting.
                var roundInfo = _roundDatas[0];
                var roundStartEvent = RoundStartEvent.Create(GlobalTargets.Everyone);
                roundStartEvent.RoundLength = roundInfo.roundLength;
                roundStartEvent.IsFinalRound = _isFinalRound;

                roundStartEvent.Send();

                var updatedRoomProperties = new PhotonRoomProperties();

                updatedRoomProperties.AddRoomProperty("GameMode", currentGameMode.gameModeName);
                updatedRoomProperties.AddRoomProperty("Started", 1);
                // Lets the session listing show the mode, that a match is running and the current
                // round count.
                updatedRoomProperties.AddRoomProperty("RoundOf", roundNumber);

                BoltMatchmaking.UpdateSession(updatedRoomProperties);
            }
        }

        public override void BoltShutdownBegin(AddCallback registerDoneCallback, UdpConnectionDisconnectReason disconnectReason)
        {
            // The callback runs once Bolt has finished shutting down. It clears match state and
            // shows the reason unless it was a plain disconnect, then returns to the main menu
            // through Unity's SceneManager.
            registerDoneCallback(() =>
            {
                ResetState();

                isFirstMatch = true;

                if (disconnectReason != UdpConnectionDisconnectReason.Disconnected)
                {
                    _disconnectManager.gameObject.SetActive(true);
                    _disconnectManager.ShowLoading("Can't Connect. Reason: " + disconnectReason, true);
                }
                
                ConnectionManager.Instance.ResetConnections();

                if (SceneManager.GetActiveScene().name != "U_MainMenu")
                {
                    SceneManager.LoadScene("U_MainMenu");
                }
            });
        }

        /// <summary>
        /// Runs after every scene load on every peer. The main menu clears scores and match flags,
        /// and other scenes make sure a UI manager exists.
        /// </summary>
        void ResetValuesClient(Scene scene, LoadSceneMode mode)
        {
            if (scene.name == "U_MainMenu")
            {
                roundNumber = 0;

                // On the server, EndMatch has already cleared returningFromMatch, so this overlay
                // appears for peers that reach the menu without running EndMatch.
                if (returningFromMatch && !_disconnectManager.gameObject.activeInHierarchy)
                {
                    _disconnectManager.ShowLoading("Please Wait...", true);
                }

                returningFromMatch = false;

                if (ConnectionManager.Instance.localEntityController != null)
                {
                    ConnectionManager.Instance.localEntityController.state.PlayerScore = 0;
                    ConnectionManager.Instance.localEntityController.state.PlayerPrevScore = 0;
                }

                ConnectionManager.Instance.matchStarted = false;
            }
            else
            {
                // "U_Preload" is skipped, so no UI manager is created there.
                if (UIGameManager.Instance == null && scene.name != "U_Preload")
                {
                    Instantiate(UIgameManagerPrefab);
                }

                if (BoltNetwork.IsServer)
                {
                    ConnectionManager.Instance.matchStarted = true;
                }
            }
        }

        /// <summary>
        /// The lists are stored as references, not copies, and the getters return the same
        /// instances, so a caller's later changes show up in what is returned.
        /// </summary>
        public void SetLobbyOptions(int numRounds, List<string> stages, int roundTime, List<string> gameModes)
        {
            _optionsValueNumRounds = numRounds;
            _optionsValueSelectedStages = stages;
            _optionsValueRoundTime = roundTime;
            _optionsValueSelectedGameModes = gameModes;
        }

        public int GetPreviousRoundTime()
        {
            return _optionsValueRoundTime;
        }

        public int GetPreviousNumberOfRounds()
        {
            return _optionsValueNumRounds;
        }

        public List<string> GetPreviousStages()
        {
            return _optionsValueSelectedStages;
        }

        public List<string> GetPreviousGameModes()
        {
            return _optionsValueSelectedGameModes;
        }

        public void StopLoadingScreen()
        {
            // The overlay counts as shown while this object is active, which is what the
            // activeInHierarchy checks in EndMatch and ResetValuesClient test.
            _disconnectManager.gameObject.SetActive(false);
        }

        /// <summary>
        /// Clears per-match state, and is called from EndMatch and after Bolt shutdown. The seeker
        /// history and the music choice are not reset and carry into the next match.
        /// </summary>
        void ResetState()
        {
            _matchStart = false;
            _roundDatas.Clear();
            roundNumber = 0;
            _isFinalRound = false;
        }
    }
}
