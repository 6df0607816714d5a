/*
 * Runs one networked hider player on every client. Attached turns on the hair and shirt objects
 * that the spawn token names and records the worn items with PlayerItemManager. On the owning
 * client, Start resets the seeker and dead flags and starts the opening camera sequence, and
 * OwnerSetup runs when that sequence ends. Static round start and end events switch the per-mode
 * action objects on and off. When the player is shot, the PlayerDeathSequence coroutine jails,
 * respawns or removes the player depending on stage type. Network callbacks for StatusEffect and
 * IsSheriff update visuals, and OnDestroy drops all five static subscriptions.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
//Using UnityEngine.Rendering.PostProcessing is important for importing Post Processing Volumes.
using UnityEngine.Rendering.PostProcessing;
using UnityEngine.SceneManagement;
using TMPro;
using JustActNatural.Core;
using JustActNatural.Networking;
using Photon.Bolt;

namespace InPlainSight.Entity
{
    /// <summary>
    /// state is this entity's own replicated IHiderState, while localEntityController.state, used
    /// throughout, belongs to the local client's controller entity; score, dead and seeker flags
    /// live on the latter.
    /// </summary>
    public class HiderEntity : Photon.Bolt.EntityBehaviour <Photon.Bolt.IHiderState>
    {
        /// <summary>
        /// Played on every client that runs PlayerDeathSequence, not only the owner.
        /// </summary>
        public AudioClip hitSfx;

        /// <summary>
        /// Cosmetic child objects are found by comparing GameObject names with StageManager stage
        /// entries, so a position in these lists need not equal the stage index.
        /// </summary>
        public List<GameObject> playerHairs = new List<GameObject>();
        public List<GameObject> playerShirts = new List<GameObject>();
        /// <summary>
        /// Only element 0 is ever touched, in BuildPlayerSkin.
        /// </summary>
        public List<GameObject> playerMouths = new List<GameObject>();

        public EntitySetup playerSetup;

        public GameObject hiderPlayerInfoDisplay;
        public GameObject cameraController;
        public GameObject playerModel;

        public GameObject humanBase;

        public CharacterController playerModelCharController;

        public GameObject pointsDescriptionDisplay;
        
        public PlayerItemSelectMenu itemSelectMenu;

        public GameObject statusIcon;

        public GameObject actionPrompt;

        public Animator networkPlayerAnim;

        /// <summary>
        /// PlayerDeathSequence sets hitProf on this volume and later puts StageManager's stage
        /// profile back.
        /// </summary>
        public PostProcessVolume cameraVol;
        public PostProcessProfile hitProf;

        /// <summary>
        /// Hidden on every client as soon as the player is shot.
        /// </summary>
        public GameObject cannonBallPivot;

        /// <summary>
        /// Toggled by the static sniper vision start and end events subscribed in Attached.
        /// </summary>
        public Outline outline;

        public ScavengersHitBehavior scavHitDetector;

        public HiderAssassinsAction assassinModeAction;
        public HiderDeathRaceAction deathRaceModeAction;
        public HiderDiamondGrabAction diamondGrabAction;
        public HiderKillTheKingAction killTheKingAction;
        public HiderScavengersAction scavengersAction;
        public HiderHeadHunters headHuntersAction;
        public GooseAttack gooseAction;
        public BreadAction breadAction;
        public HiderVampireAction vampireAction;

        public GameObject scoreTextEffectPrefab;
        public GameObject ghostEffect;

        /// <summary>
        /// Shown or hidden by OhSheriffToggle when IsSheriff changes.
        /// </summary>
        [SerializeField]
        private GameObject _headHuntersCosmetics;
        [SerializeField]
        private HiderHeadHunters _localHeadHunter;

        /// <summary>
        /// Indexes into StageManager.stageHair and stageShirts; these are what PlayerItemManager
        /// receives in AddClothes and RemoveClothes.
        /// </summary>
        private int myHairID;
        private int myShirtID;

        /// <summary>
        /// Positions in playerHairs and playerShirts of the objects currently switched on, kept so
        /// they can be switched off on the next swap.
        /// </summary>
        private int myLocalHairID;
        private int myLocalShirtID;

        /// <summary>
        /// Set by PlayerDeathSequence; in HeadHunters, OnStatusEffect also sets and clears it.
        /// </summary>
        public bool isDead;

        /// <summary>
        /// Guards PlayerDeathSequence against overlapping runs. It is cleared again only in the
        /// KillTheKing and respawn branches, so in the permanent-death branch later hits never
        /// start a new sequence.
        /// </summary>
        private bool _deathSequenceActivated;

        void Start ()
        {
            // Every client starts with the stage's own post-processing profile; the death sequence
            // swaps it temporarily.
            cameraVol.profile = StageManager.Instance.stageProfile;

            if (entity.IsOwner)
            {
                //For the new menu system, we need to ensure that the player is not a seeker at any point
                Singleton<ConnectionManager>.Instance.localEntityController.state.PlayerIsSeeker = false;
                // Writes to the local controller's state, not this entity's, so the client's own
                // player is marked alive and a hider.
                Singleton<ConnectionManager>.Instance.localEntityController.state.PlayerIsDead = false;
                // The item menu is only shown to the owner.
                itemSelectMenu.gameObject.SetActive(true);
                // Subscribed before the opening sequence coroutine is started below, so OwnerSetup
                // runs when that sequence raises its finish event.
                StageCameraManager.onFinishOpeningSequence += OwnerSetup;
                // A goose owner gets the seeker description from Attached instead of the hider
                // one.
                if(!state.IsGoose)
                {
                    StageCameraManager.Instance.SetHiderDescription();
                }
                StageCameraManager.Instance.StartCoroutine(StageCameraManager.Instance.StartOpeningSequence());
                // Outside the scene named U_Lobby, owner movement starts disabled.
                if(SceneManager.GetActiveScene().name != "U_Lobby")
                {
                    GetComponent<PlayerMovementController>().enabled = false;
                }
            }
            
            // Subscribed on every instance; OnLocalRoundStart itself ignores non-owners.
            NetworkGameManager.LocalRoundStartEvent += OnLocalRoundStart;
            NetworkGameManager.LocalRoundEndEvent += OnLocalRoundEnd;

            // In Assassins, HeadHunters and BrebVsGoose the name display above the player is never
            // switched on.
            if (StageManager.Instance.stageType != StageManager.StageType.Assassins &&
                StageManager.Instance.stageType != StageManager.StageType.HeadHunters &&
                StageManager.Instance.stageType != StageManager.StageType.BrebVsGoose)
            {
                OnNameSet();
            }
        }

        //Skin construction using InstaHat/InstaClothing tool, temp solution
        public void BuildPlayerSkin(int hairID, int shirtID, int mouthID)
        {
            // The stage entry is looked up by index first, so an out-of-range hairID throws before
            // any object is enabled.
            Debug.Log("Trying to spawn hair:" + StageManager.Instance.stageHair[hairID].name);
            // The first object whose name matches is enabled. If none matches, nothing is enabled
            // and myLocalHairID keeps its earlier value.
            foreach(GameObject g in playerHairs)
            {
                if (g.name == StageManager.Instance.stageHair[hairID].name)
                {
                    g.SetActive(true);
                    // Stores the position in playerHairs, not the stage index.
                    myLocalHairID = playerHairs.IndexOf(g);
                    break;
                }
            }

            // Same name match as for hair, against stageShirts.
            Debug.Log("Trying to spawn hair:" + StageManager.Instance.stageShirts[shirtID].name);
            foreach(GameObject g in playerShirts)
            {
                if (g.name == StageManager.Instance.stageShirts[shirtID].name)
                {
                    g.SetActive(true);
                    myLocalShirtID = playerShirts.IndexOf(g);
                    break;
                }
            }

            //Very temporary, just to deal with a visual bug while we don't have mouths yet.
            playerMouths[0].SetActive(true);

            // Stage indexes are stored so that RemoveClothes later receives the same values that
            // AddClothes got.
            myHairID = hairID;
            myShirtID = shirtID;

            // On the owner's own copy in Assassins the outfit is shown but never registered with
            // PlayerItemManager.
            if (StageManager.Instance.stageType == StageManager.StageType.Assassins && entity.IsOwner)
            {
                return;
            }
            
            // In the U_MainMenu scene clothes are shown but not registered.
            if (SceneManager.GetActiveScene().name != "U_MainMenu")
            {
                PlayerItemManager.Instance.AddClothes(hairID, shirtID);
            }
        }

        //NEW skin swapping function. Because we apply the clothes to a grave and then construct a player,
        //We don't use the skin construction tool anymore.
        public void NewClothesSwap(int newHair, int newShirt)
        {
            // In BrebVsGoose only the visible objects change. There is no shirt reroll, myHairID
            // and myShirtID stay as they were, and PlayerItemManager is not updated.
            if(StageManager.Instance.stageType == StageManager.StageType.BrebVsGoose)
            {
                //Old clothes off
                playerHairs[myLocalHairID].SetActive(false);
                playerShirts[myLocalShirtID].SetActive(false);

                //New clothes on
                foreach (GameObject g in playerHairs)
                {
                    if (g.name == StageManager.Instance.stageHair[newHair].name)
                    {
                        g.SetActive(true);
                        myLocalHairID = playerHairs.IndexOf(g);
                        break;
                    }
                }

                foreach (GameObject g in playerShirts)
                {
                    if (g.name == StageManager.Instance.stageShirts[newShirt].name)
                    {
                        g.SetActive(true);
                        myLocalShirtID = playerShirts.IndexOf(g);
                        break;
                    }
                }

                return;
            }

            //Pick another shirt while it matches the current one
            while (newShirt == myShirtID)
            {
                newShirt = (newShirt + 1) % StageManager.Instance.stageShirts.Count;
            }

            //Old clothes off
            playerHairs[myLocalHairID].SetActive(false);
            playerShirts[myLocalShirtID].SetActive(false);

            //New clothes on
            foreach (GameObject g in playerHairs)
            {
                if (g.name == StageManager.Instance.stageHair[newHair].name)
                {
                    g.SetActive(true);
                    myLocalHairID = playerHairs.IndexOf(g);
                    break;
                }
            }

            foreach (GameObject g in playerShirts)
            {
                if (g.name == StageManager.Instance.stageShirts[newShirt].name)
                {
                    g.SetActive(true);
                    myLocalShirtID = playerShirts.IndexOf(g);
                    break;
                }
            }

            // The previous stage IDs are kept so their registration can be removed after myHairID
            // and myShirtID are overwritten.
            int oldHair = myHairID, oldShirt = myShirtID;
            myHairID = newHair;
            myShirtID = newShirt;

            // Same exception as in BuildPlayerSkin: the Assassins owner's swap is never
            // registered.
            if (StageManager.Instance.stageType == StageManager.StageType.Assassins && entity.IsOwner)
            {
                return;
            }

            // The old pair is removed before the new pair is added.
            PlayerItemManager.Instance.RemoveClothes(oldHair, oldShirt);
            PlayerItemManager.Instance.AddClothes(newHair, newShirt);
        }

        /// <summary>
        /// Only shows the points text on the owner. No score is added here.
        /// </summary>
        public void AssassinateNoble(int score)
        {
            if (!entity.IsOwner)
                return;
            pointsDescriptionDisplay.SetActive(true);
            pointsDescriptionDisplay.GetComponent<UIPointInfoDisplay>().textDisplay.text = "Noble Assassinated <color=green>" + score.ToString() + "</color>";
        }

        public void SurvivorBonus()
        {
            // Only the owner gets the bonus, and only while the local controller is not marked
            // dead.
            if (!entity.IsOwner || Singleton<ConnectionManager>.Instance.localEntityController.state.PlayerIsDead)
                return;

            // HeadHunters, Assassins and the goose get no survivor bonus.
            if (StageManager.Instance.stageType == StageManager.StageType.HeadHunters || StageManager.Instance.stageType == StageManager.StageType.Assassins
                || state.IsGoose)
                return;

            // BrebVsGoose uses a fixed 5 points; other modes read the amount from the saved game
            // settings.
            int bonus = 0;
            if(StageManager.Instance.stageType == StageManager.StageType.BrebVsGoose)
            {
                bonus = 5;
                Debug.Log("breb goose set bonus to:" + bonus.ToString());
            }
            else
            {
                bonus = Singleton<DataManager>.Instance.GetPlayerSavedData.GameSettings.PointsSurvivorBonus;
            }

            // Added to the local controller's PlayerScore, which is the client's own score and not
            // this entity's state.
            Singleton<ConnectionManager>.Instance.localEntityController.state.PlayerScore += bonus;
            pointsDescriptionDisplay.SetActive(true);
            pointsDescriptionDisplay.GetComponent<UIPointInfoDisplay>().textDisplay.text = "Survivor Bonus <size=45><color=green>" + bonus.ToString() + "</color>";

        }

        /// <summary>
        /// Coroutine run on whichever client starts it. It plays hit effects everywhere, and
        /// owner-only steps are gated on entity.IsOwner. The branch at the end decides whether the
        /// player is jailed, respawned or removed for the round.
        /// </summary>
        public IEnumerator PlayerDeathSequence(Photon.Bolt.BoltEntity _shooter)
        {
            if (_deathSequenceActivated)
                yield break;

            _deathSequenceActivated = true;

            //Camera shake
            if (entity.IsOwner)
            {
                // Only the owner's camera shakes.
                cameraController.GetComponent<PlayerCameraController>().StartScreenShake(1f);
            }

            // Sound, hidden pivot, score popup and ghost effect happen on every client.
            Singleton<SoundManager>.Instance.Play(hitSfx);

            cannonBallPivot.SetActive(false);

            GameObject scoreEffectGO = Instantiate(scoreTextEffectPrefab, this.transform.position, Quaternion.identity);

            // The popup only displays a value; no score is changed here. In KillTheKing it is
            // blank with no icon.
            if (StageManager.Instance.stageType != StageManager.StageType.KillTheKing)
            {
                if (StageManager.Instance.stageType == StageManager.StageType.Assassins)
                {
                    scoreEffectGO.GetComponent<UIPointsPopup>().textDisplay.text = "+" + Singleton<DataManager>.Instance.GetPlayerSavedData.GameSettings.PointsAssassinKill.ToString();
                }
                else if(StageManager.Instance.stageType == StageManager.StageType.HeadHunters)
                {
                    // In HeadHunters, a shooter that has a HiderEntity in its parents shows the
                    // hider-kill amount; any other shooter shows PointsShotPlayer.
                    if(_shooter.GetComponentInParent<HiderEntity>() != null)
                    {
                        scoreEffectGO.GetComponent<UIPointsPopup>().textDisplay.text = "+" + Singleton<DataManager>.Instance.GetPlayerSavedData.GameSettings.PointsHeadHuntersHiderKill.ToString();
                    }
                    else
                    {
                        scoreEffectGO.GetComponent<UIPointsPopup>().textDisplay.text = "+" + Singleton<DataManager>.Instance.GetPlayerSavedData.GameSettings.PointsShotPlayer.ToString();
                    }
                }
                else
                {
                    scoreEffectGO.GetComponent<UIPointsPopup>().textDisplay.text = "+" + Singleton<DataManager>.Instance.GetPlayerSavedData.GameSettings.PointsShotPlayer.ToString();
                }
                scoreEffectGO.GetComponent<UIPointsPopup>().SetIcon("Star");
                scoreEffectGO.GetComponent<UIPointsPopup>().iconSprite.color = Color.yellow;
            }
            else
            {
                scoreEffectGO.GetComponent<UIPointsPopup>().textDisplay.text = " ";
                scoreEffectGO.GetComponent<UIPointsPopup>().SetIcon("none");
            }

            // Points the popup's forward axis at the shooter, then turns it 180 degrees about its
            // own up axis so that forward points away from the shooter.
            scoreEffectGO.transform.LookAt(_shooter.transform.position);
            scoreEffectGO.transform.Rotate(0,180,0, Space.Self);

            Instantiate(ghostEffect, this.transform.position, Quaternion.identity);

            // Triggers the shot animation on every client through NetworkHideSeekAnimator.
            GetComponent<NetworkHideSeekAnimator>().SetTrigger("Shot");

            // The dead player's clothes are unregistered on every client, whatever the branch
            // below.
            PlayerItemManager.Instance.RemoveClothes(myHairID, myShirtID);

            if(entity.IsOwner)
            {
                if(StageManager.Instance.stageType != StageManager.StageType.KillTheKing)
                {
                    if (StageManager.Instance.stageType == StageManager.StageType.Assassins)
                    {
                        // In Assassins the owner sends an AssassinEvent naming the shooter as
                        // Killer and the local controller entity as Target.
                        var token = Photon.Bolt.AssassinEvent.Create();
                        token.Killer = _shooter;
                        token.Target = Singleton<ConnectionManager>.Instance.localEntityController.entity;
                        token.Send();
                    }
                }
                

                // Any death clears this achievement flag for the local player.
                AchievementManager.Instance.inPlainSightCheck = false;

                // Disabled in every mode, and only re-enabled in the Assassins respawn branch
                // below.
                assassinModeAction.enabled = false;
                cameraVol.profile = hitProf;

                //Disabling movement for shot players.
                GetComponent<PlayerMovementController>().enabled = false;
            }

            // KillTheKing: after 1.2 seconds the owner is moved to the jail spawn, restored and
            // marked dead. The guard is then cleared so the player can be shot again.
            if (StageManager.Instance.stageType == StageManager.StageType.KillTheKing)
            {
                yield return new WaitForSeconds(1.2f);

                if (entity.IsOwner)
                {
                    KillTheKingManager manager = StageManager.Instance as KillTheKingManager;
                    gameObject.transform.position = manager.jailSpawnLocation.position;

                    killTheKingAction.isInJail = true;

                    cameraVol.profile = StageManager.Instance.stageProfile;
                    playerModel.SetActive(true);
                    GetComponent<PlayerMovementController>().enabled = true;

                    Singleton<ConnectionManager>.Instance.localEntityController.state.PlayerIsDead = true;
                }

                // Runs on every client, not only the owner.
                _deathSequenceActivated = false;
            }
            else if (StageManager.Instance.stageType == StageManager.StageType.HeadHunters || StageManager.Instance.stageType == StageManager.StageType.Assassins
                && !Singleton<DataManager>.Instance.GetPlayerSavedData.GameSettings.assassinsPermadeath)
            {
                isDead = true;

                if (entity.IsOwner)
                {
                    if(StageManager.Instance.stageType == StageManager.StageType.HeadHunters)
                    {
                        // In HeadHunters, Die is called at once. In Assassins, Die comes only
                        // after the 1.2 second wait, once the action has been re-enabled.
                        headHuntersAction.Die();
                    }
                }

                yield return new WaitForSeconds(1.2f);

                if (entity.IsOwner)
                {
                    playerModel.SetActive(true);
                    GetComponent<PlayerMovementController>().enabled = true;

                    
                    if (StageManager.Instance.stageType == StageManager.StageType.Assassins)
                    {
                        // Re-enabled here because the owner block above disabled it.
                        assassinModeAction.enabled = true;

                        assassinModeAction.Die();
                    }
                }

                // The guard stays set for a further 10 seconds, so hits in roughly the 11.2
                // seconds after the first are ignored.
                yield return new WaitForSeconds(10f);

                _deathSequenceActivated = false;
            }
            else
            {
                // Final branch: the player is out for the rest of the round, and the guard is
                // never cleared.
                isDead = true;

                //Hide player model, disable player movement.
                yield return new WaitForSeconds(1.7f);

                // The model and its character controller are disabled on every client.
                playerModel.SetActive(false);
                playerModelCharController.enabled = false;
                

                if (entity.IsOwner)
                {
                    // Marks the local controller dead, which SurvivorBonus checks.
                    Singleton<ConnectionManager>.Instance.localEntityController.state.PlayerIsDead = true;

                    if (StageManager.Instance.stageType == StageManager.StageType.Scavengers)
                    {
                        SneakyScavengersManager manager = StageManager.Instance as SneakyScavengersManager;

                        // In Scavengers the mode camera is switched off before handing over to
                        // spectating.
                        manager.scavengersCam.gameObject.SetActive(false);
                    }

                    // Adds one to the saved total deaths on the owner only.
                    Singleton<DataManager>.Instance.GetPlayerSavedData.PlayerProgress.TotalDeaths++;

                    // The stage profile replaces hitProf before PlayerDeathDisable and the
                    // hand-off to SpectatorController.
                    cameraVol.profile = StageManager.Instance.stageProfile;
                    playerSetup.PlayerDeathDisable();

                    SpectatorController.Instance.OwnerPlayerDeath();
                }

            }
        }

        /// <summary>
        /// Unregisters using the stage IDs last stored by BuildPlayerSkin or NewClothesSwap.
        /// </summary>
        public void RemoveClothesData ()
        {
            PlayerItemManager.Instance.RemoveClothes(myHairID, myShirtID);
        }

        private void OnNameSet ()
        {
            // Without a NetworkOptionsManager instance the name display stays hidden.
            if (NetworkOptionsManager.Instance != null)
            {
                hiderPlayerInfoDisplay.SetActive(true);
                hiderPlayerInfoDisplay.GetComponentInChildren<TextMeshPro>().text = state.PlayerName;
            }
        }

        /// <summary>
        /// Registered in Attached as a StatusEffect change callback, so it runs on every client
        /// when the value changes. Status strings other than the three checked here change nothing.
        /// </summary>
        void OnStatusEffect ()
        {
            // An empty status hides the icon and shows the model again. In HeadHunters it also
            // clears isDead.
            if (state.StatusEffect == "")
            {
                statusIcon.SetActive (false);
                playerModel.SetActive (true);

                if(StageManager.Instance.stageType == StageManager.StageType.HeadHunters)
                {
                    isDead = false;
                }
            }
            else if (state.StatusEffect == "Frozen")
            {
                // Frozen only shows the icon; the model stays visible.
                statusIcon.SetActive (true);
            }
            else if (state.StatusEffect == "Invisible")
            {
                // Invisible hides the model on other clients only; the owner still sees its own
                // model. Rebind and Update(0) reset the animator pose before it is hidden.
                if (!entity.IsOwner)
                {
                    networkPlayerAnim.Rebind();
                    networkPlayerAnim.Update(0);
                    playerModel.SetActive(false);
                }
                
                // In HeadHunters an invisible player counts as dead.
                if (StageManager.Instance.stageType == StageManager.StageType.HeadHunters)
                {
                    isDead = true;
                }
            }
        }

        void OwnerSetup ()
        {
            // Runs once the opening camera sequence finishes, and only on the owner, which is the
            // only instance that subscribed.
            playerSetup.enabled = true;
            playerSetup.IsOwnerSetup();
            // Marks the local controller ready.
            Singleton<ConnectionManager>.Instance.localEntityController.state.PlayerReady = true;

            if(StageManager.Instance.stageType == StageManager.StageType.Scavengers)
            {
                // In Scavengers the player camera controller is switched off.
                cameraController.gameObject.SetActive(false);
            }
        }

        //Called at the start of the round. Enables the action for the current game mode on the local player.
        private void OnLocalRoundStart ()
        {

            if (!entity.IsOwner)
            {
                return;
            }

            // Stage types not listed here enable nothing.
            switch (StageManager.Instance.stageType)
            {
                case StageManager.StageType.DiamondGrab:
                    diamondGrabAction.gameObject.SetActive(true);
                    break;
                case StageManager.StageType.Assassins:
                    assassinModeAction.gameObject.SetActive(true);
                    break;
                case StageManager.StageType.DeathRace:
                    deathRaceModeAction.gameObject.SetActive(true);
                    break;
                case StageManager.StageType.KillTheKing:
                    killTheKingAction.gameObject.SetActive(true);
                    break;
                case StageManager.StageType.Scavengers:
                    scavengersAction.gameObject.SetActive(true);
                    break;
                case StageManager.StageType.HeadHunters:
                    headHuntersAction.gameObject.SetActive(true);
                    break;
                case StageManager.StageType.BrebVsGoose:
                    // The goose gets no bread action; its goose action is enabled in Attached
                    // instead.
                    if (!state.IsGoose)
                    {
                        breadAction.gameObject.SetActive(true);
                    }
                    break;
                case StageManager.StageType.Vampire:
                    vampireAction.gameObject.SetActive(true);
                    break;
            }
        }

        private void OnLocalRoundEnd()
        {

            // There is no owner check, so this runs on every instance. In BrebVsGoose it switches
            // off breadAction even for the goose.
            switch (StageManager.Instance.stageType)
            {
                case StageManager.StageType.DiamondGrab:
                    diamondGrabAction.gameObject.SetActive(false);
                    break;
                case StageManager.StageType.Assassins:
                    assassinModeAction.gameObject.SetActive(false);
                    break;
                case StageManager.StageType.KillTheKing:
                    killTheKingAction.gameObject.SetActive(false);
                    break;
                case StageManager.StageType.DeathRace:
                    deathRaceModeAction.gameObject.SetActive(false);
                    break;
                case StageManager.StageType.Scavengers:
                    scavengersAction.gameObject.SetActive(false);
                    break;
                case StageManager.StageType.HeadHunters:
                    headHuntersAction.gameObject.SetActive(false);
                    break;
                case StageManager.StageType.BrebVsGoose:
                    breadAction.gameObject.SetActive(false);
                    break;
                case StageManager.StageType.Vampire:
                    vampireAction.gameObject.SetActive(false);
                    break;
            }
        }

        public override void Attached()
        {
            // With no attach token, no skin is built at all.
            if (entity.AttachToken != null)
            {

                // The cast uses as, so a token of another type becomes null and its fields cannot
                // be read below.
                TokenPlayerAttach myPlayerToken = entity.AttachToken as TokenPlayerAttach;

                //Special exception for breb vs goose
                if(StageManager.Instance.stageType == StageManager.StageType.BrebVsGoose)
                {
                    //Goslip gets a special black shirt, so hider skins set only his shirt
                    if(myPlayerToken.shirtID == (StageManager.Instance.stageShirts.Count - 1))
                    {
                        //giving goose items
                        itemSelectMenu.SetSeekerItems();
                        //This effects all instances
                        BuildPlayerSkin(myPlayerToken.hairID, myPlayerToken.shirtID, myPlayerToken.mouthID);
                        // A BrebVsGoose player whose shirtID is the last stage shirt index is the
                        // goose. For example, with 6 stage shirts, shirtID 5 is the goose. The
                        // seeker items and the full skin apply on every client, while the
                        // description, the goose action and IsGoose are set only on the owner.
                        if (entity.IsOwner)
                        {
                            StageCameraManager.Instance.SetSeekerDescription();
                            gooseAction.gameObject.SetActive(true);
                            state.IsGoose = true;
                        }
                    }
                    else
                    {
                        //these functions only effect the local client 
                        if (entity.IsOwner)
                        {
                            // A non-goose BrebVsGoose player is built with hair index 0 and mouth
                            // index 0, keeping only the token's shirt. The owner's object is also
                            // moved to the PlayerLocal layer.
                            gameObject.layer = LayerMask.NameToLayer("PlayerLocal");
                        }

                        //no hair or accesories, just a hider shirt.
                        BuildPlayerSkin(0, myPlayerToken.shirtID, 0);
                    }
                    
                }
                else //everyone else 
                {
                    // All other stage types build the skin exactly as the token gives it.
                    BuildPlayerSkin(myPlayerToken.hairID, myPlayerToken.shirtID, myPlayerToken.mouthID);
                }
                
            }
            
            if (entity.IsOwner)
            {
                // Copying the name into this entity's state is what OnNameSet displays on every
                // client.
                state.PlayerName = Singleton<ConnectionManager>.Instance.localEntityController.state.PlayerName;
                // Registers this entity and its transform as the local controller's controlled
                // entity.
                Singleton<ConnectionManager>.Instance.localEntityController.controlledEntity = entity;
                Singleton<ConnectionManager>.Instance.localEntityController.controlledEntityTransform = transform;

                //I hate this kind of code, but there have been racing conditions when the players join or load assets,
                //causing them to think they are a seeker.
                Singleton<ConnectionManager>.Instance.localEntityController.state.PlayerIsSeeker = false;
            }

            // These callbacks fire on every client when the replicated values change.
            state.AddCallback("StatusEffect", OnStatusEffect);
            state.AddCallback("IsSheriff", OhSheriffToggle);
            // Binds the replicated Transform property to this GameObject's transform.
            state.SetTransforms(state.Transform, transform);
            
            // Subscribed on every instance, so sniper vision outlines all hiders.
            PlayerItemAction.SniperVisionActivated += ActivateOutline;
            PlayerItemAction.SniperVisionEnd += DeactivateOutline;

        }

        void OhSheriffToggle ()
        {
            // The owner toggles its own sheriff behaviour and cosmetics. Other clients change the
            // cosmetics only when the local player is not a seeker, so a seeker's view keeps its
            // earlier cosmetic state.
            if (state.IsSheriff)
            {
                if (entity.IsOwner)
                {
                    _localHeadHunter.EnableSheriff();
                    _headHuntersCosmetics.SetActive(true);
                }
                else
                {
                    if (!Singleton<ConnectionManager>.Instance.localEntityController.state.PlayerIsSeeker)
                    {
                        _headHuntersCosmetics.SetActive(true);
                    }
                }
            }
            else
            {
                if (entity.IsOwner)
                {
                    _localHeadHunter.DisbaleSheriff();
                    _headHuntersCosmetics.SetActive(false);
                }
                else
                {
                    if (!Singleton<ConnectionManager>.Instance.localEntityController.state.PlayerIsSeeker)
                    {
                        _headHuntersCosmetics.SetActive(false);
                    }
                }
            }
        }

        /// <summary>
        /// Writes the replicated IsSheriff value; OhSheriffToggle reacts to the change.
        /// </summary>
        public void SetSherifState (bool newstate)
        {
            state.IsSheriff = newstate;
        }

        private void ActivateOutline()
        {
            outline.enabled = true;
        }

        private void DeactivateOutline()
        {
            outline.enabled = false;
        }

        //Since the goose is not structured for all cosmetic types, the goose will use a special black shirtf
        public void GooseSkin()
        {
            //Hiders have an empty to disable visor
            playerHairs[myLocalHairID].SetActive(false);
            playerShirts[myLocalShirtID].SetActive(false);

            // Enables the objects named by stage hair entry 0 and stage shirt entry 1. Unlike
            // NewClothesSwap, it leaves myHairID, myShirtID and PlayerItemManager unchanged.
            foreach (GameObject g in playerHairs)
            {
                if (g.name == StageManager.Instance.stageHair[0].name)
                {
                    g.SetActive(true);
                    myLocalHairID = playerHairs.IndexOf(g);
                    break;
                }
            }

            foreach (GameObject g in playerShirts)
            {
                if (g.name == StageManager.Instance.stageShirts[1].name)
                {
                    g.SetActive(true);
                    myLocalShirtID = playerShirts.IndexOf(g);
                    break;
                }
            }
        }

        /// <summary>
        /// Removes the two sniper vision, opening sequence and two round event subscriptions, so
        /// the static events no longer call into a destroyed object.
        /// </summary>
        void OnDestroy ()
        {
            PlayerItemAction.SniperVisionActivated -= ActivateOutline;
            PlayerItemAction.SniperVisionEnd -= DeactivateOutline;
            StageCameraManager.onFinishOpeningSequence -= OwnerSetup;
            NetworkGameManager.LocalRoundStartEvent -= OnLocalRoundStart;
            NetworkGameManager.LocalRoundEndEvent -= OnLocalRoundEnd;
        }
    }
}
