/*
 * Runs the final winner screen. On enable it counts entities holding hider or seeker state, sets
 * the continue prompt by role, and plays the drumroll-stop and cheers clips. ShowScores is a
 * coroutine that takes a list already ordered by the caller. After a 1.2-second pause it fills up
 * to eight slots with score, name and icon, 0.2 seconds apart. The host's continue key advances
 * the round. The screen hides itself when a GoToNextRoundEvent arrives, or when the main menu
 * scene loads through a sceneLoaded handler added in Start and removed in OnDestroy.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Photon.Bolt;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace JustActNatural.Networking
{
    /// <summary>
    /// Script that manages the end-of-round score
    /// screen. Manages showing and hiding it.
    /// </summary>
    public class UIWinnerDisplayScreen : EntityEventListener<IGameSettings>
    {
        /// <summary> 
        /// References to UI Components - for implementation
        /// </summary>
        public UIScoreDisplayComponent[] scoreDisplays = new UIScoreDisplayComponent[8];
        public AudioClip cheersSfx;
        public AudioClip drumrollStop;
        public TextMeshProUGUI continueText;

        public NetworkGameManager gameManager;

        private int totalPlayers;

        private void OnEnable()
        {
            foreach (BoltEntity playerEntity in BoltNetwork.Entities.Where(x => x.StateIs<IHiderState>() || x.StateIs<ISeekerState>()))
            {
                // Counts every networked entity whose state is IHiderState or ISeekerState.
                totalPlayers++;
            }

            

            if (BoltNetwork.IsServer)
            {
                continueText.text = InputKeyManager.IKM.ContinueButton.ToString() +" to continue";
            }
            else
            {
                continueText.text = "Waiting for host to continue...";
            }
            continueText.gameObject.SetActive(true);

            SoundManager.Instance.Play(drumrollStop);
            SoundManager.Instance.Play(cheersSfx);
        }

        private void Start()
        {
            SceneManager.sceneLoaded += KillOnTitleScreen;
        }

        public IEnumerator ShowScores(List<PlayerEntityController> orderedScores)
        {
            int counter = 0;

            // Give time for sound to build up.
            yield return new WaitForSeconds(1.2f);

            foreach (PlayerEntityController player in orderedScores)
            {
                // Only eight display slots exist, so later players are skipped.
                if (counter > 7) { break; }
                scoreDisplays[counter].gameObject.SetActive(true);

                // Set the score.
                scoreDisplays[counter].scoreText.text = player.state.PlayerScore.ToString();

                // Set the name.
                scoreDisplays[counter].PlayerNameText.text = player.state.PlayerName;

                // Set the icon.
                scoreDisplays[counter].playerIcon.sprite = DataManager.Instance.FindIcon(player.state.PlayerIconIndex);

                counter++;

                // The slots appear one after another, 0.2 seconds apart.
                yield return new WaitForSeconds(0.2f);
            }
        }

        private void Update()
        {
            if (Input.GetKeyDown(InputKeyManager.IKM.ContinueButton))
            {
                // Only the host advances the round; clients keep the waiting prompt.
                if (BoltNetwork.IsServer)
                {
                    Close();
                }
            }
        }

        private void Close()
        {
            NetworkGameManager.Instance.MoveToNextRound();
        }

        private void OnDestroy()
        {
            // Unsubscribing here stops the static sceneLoaded event from calling into a destroyed
            // object.
            SceneManager.sceneLoaded -= KillOnTitleScreen;
        }

        public override void OnEvent(GoToNextRoundEvent evnt)
        {
            // Every listener hides this screen when the round moves on, whether it is on the host
            // or a client.
            gameObject.SetActive(false);
        }

        private void KillOnTitleScreen(Scene scene, LoadSceneMode mode)
        {
            // Hides the screen only when the main menu scene is the one being loaded.
            if(scene.name == "U_MainMenu")
            {
                gameObject.SetActive(false);
            }
        }
    }
}
