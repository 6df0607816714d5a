/*
 * Builds and shows the between-rounds score board. Each time it is enabled it sets the prompt and
 * round texts, turns on the stage blur, and rebuilds a list of players from ConnectionManager
 * sorted from highest to lowest score. It then fills up to eight bars, each sized against the top
 * score, and shows the continue prompt after a one-second delay. Only the server acts on the
 * continue key, and it does so once per showing. On disable the blur is removed and the local
 * player's previous score is set to the current one, so the next board's gains are counted from
 * this point.
 */
using System.Collections;
using System.Collections.Generic;
using JustActNatural.Core;
using Photon.Bolt;
using TMPro;
using UnityEngine;

namespace JustActNatural.Networking
{
    /// <summary>
    /// Container that manages the score display.
    /// </summary>
    public class UIScoreDisplay : EntityEventListener<IGameSettings>
    {
        /// <summary>
        /// There are eight slots, so ShowScores fills at most eight bars in sorted order.
        /// </summary>
        public UIScoreDisplayComponent[] scoreDisplays = new UIScoreDisplayComponent[8];

        public NetworkGameManager gameManager;

        public TextMeshProUGUI continueText;

        public TextMeshProUGUI roundNumberDisplay;

        // A list to order player scores.
        private List<PlayerEntityController> orderedScores = new List<PlayerEntityController>();

        // Finds the highest score out of all players.
        private int highestScore = 1;

        /// <summary>
        /// Keeps repeated key presses on the host from calling Close more than once per showing.
        /// OnDisable resets it.
        /// </summary>
        private bool isClosing = false;

        private void OnEnable()
        {
            if (BoltNetwork.IsServer)
            {
                continueText.text = InputKeyManager.IKM.ContinueButton.ToString() +" to continue";
            }
            else
            {
                continueText.text = "Waiting for host to continue...";
            }

            roundNumberDisplay.text = "Round: " + NetworkGameManager.Instance.roundNumber.ToString();
            // Stays hidden until ShowContinueText turns it on after the bars are filled.
            continueText.gameObject.SetActive(false);

            StageManager.Instance.EnableBlurEffect();
            // The list outlives each showing and OrderScores only inserts into it, so it must be
            // cleared first or players would appear twice.
            orderedScores.Clear();
            OrderScores();
        }

        #region Scores
        // Buffer before the continue text is shown.
        IEnumerator ShowContinueText()
        {
            yield return new WaitForSeconds(1f);
            SoundManager.Instance.Play("ScoreBarRise");

            continueText.gameObject.SetActive(true);
        }


        private void OrderScores()
        {
            // Get and order scores and index. 

            Debug.Log("Removed player score screen checck:" + ConnectionManager.Instance.players.Count.ToString() + " /" + ConnectionManager.Instance.players.Values.Count.ToString());

            // The floor of 1 keeps the bar-width divisor above zero. If every score is 0, each bar
            // is 0 / 1 * 250 = 0 wide.
            highestScore = 1;

            foreach (PlayerEntityController player in ConnectionManager.Instance.players.Values)
            {
                // This defaults to the end of the list, for a player who scores below everyone
                // already placed.
                int index = orderedScores.Count;

                // Set high score.
                if(player.state.PlayerScore > highestScore)
                {
                    Debug.Log("Updated Highest score to:" + player.state.PlayerScore.ToString());
                    highestScore = player.state.PlayerScore;
                }

                // Inserts before the first entry with an equal or lower score, which keeps the
                // list in descending order. For example, 7 into [10, 5] goes to index 1, giving
                // [10, 7, 5]. A tie goes ahead of the players already holding that score.
                for (int i = 0; i < orderedScores.Count; i++)
                {
                    if (player.state.PlayerScore >= orderedScores[i].state.PlayerScore)
                    {
                        index = i;
                        break;
                    }
                }

                orderedScores.Insert(index, player);
                Debug.Log("ordered scores insert:" + player.name + "/" + orderedScores.Count.ToString());
            }

            ShowScores();
        }
        private void ShowScores()
        {
            // Splits it up into width/% and displays it.


            foreach(UIScoreDisplayComponent CompDisplays in scoreDisplays)
            {
                CompDisplays.gameObject.SetActive(false);
            }


            int counter = 0;

            foreach(PlayerEntityController player in orderedScores)
            {
                // Players past the eighth get no slot.
                if (counter > 7) { return; }               
                scoreDisplays[counter].gameObject.SetActive(true);

                

                int previousPlayerScore = player.state.PlayerPrevScore;

                Debug.Log("previous score:" + previousPlayerScore.ToString() + "for:" + player.state.PlayerName);


                // Shows the gain since PlayerPrevScore. For the local player, that value is set in
                // OnDisable.
                int scoreDifference = player.state.PlayerScore - player.state.PlayerPrevScore;
                Debug.Log("score difference:" + scoreDifference.ToString() + player.state.PlayerName);


                // A negative number already carries its minus sign, so only the colour changes.
                // Zero and gains take the "+ " prefix, so no change shows as "+ 0".
                if(scoreDifference < 0)
                {
                    scoreDisplays[counter].PlayerNameText.text = "<color=red>" + scoreDifference.ToString() + "</color> \n" + player.state.PlayerName;

                }
                else
                {
                    scoreDisplays[counter].PlayerNameText.text = "<color=white>+ " + scoreDifference.ToString() + "</color> \n" + player.state.PlayerName;
                }
                


                // The bar width is the score's share of the highest score times 250. With a
                // highest score of 20, a score of 10 gives 125 and the leader gets the full 250.
                scoreDisplays[counter].SetValues
                    ((float)player.state.PlayerScore / (float)highestScore * 250f, player.state.PlayerScore, player.state.PlayerIconIndex);

                counter++;
            }

            StartCoroutine("ShowContinueText");
        }
        #endregion

        private void Update()
        {
            if(Input.GetKeyDown(InputKeyManager.IKM.ContinueButton) && !isClosing)
            {
                if (BoltNetwork.IsServer)
                {
                    Close();
                    isClosing = true;
                }              
            }
        }

        private void Close()
        {
            Debug.Log("x to cont. Close called!");
            
            // Method 0, or any mode other than party mode, goes straight to the next round. Method
            // 1 sends an event naming who picks the next game. Any other value does nothing here.
            if(NetworkOptionsManager.Instance.partyModeSelectionMethod == 0 || NetworkGameManager.Instance.currentGameMode.gameMode != GameModeData.GameModeType.PARTY)
            {
                NetworkGameManager.Instance.MoveToNextRound();
            }
            else if(NetworkOptionsManager.Instance.partyModeSelectionMethod == 1)
            {
                PickNextGameStartEvent startEvent = PickNextGameStartEvent.Create(GlobalTargets.Everyone);

                // The last-placed player is at Count - 1. If that entity is null, the local
                // player's entity picks instead.
                if (orderedScores[orderedScores.Count-1].entity != null)
                {
                    startEvent.PlayerWhoPicks = orderedScores[orderedScores.Count-1].entity;
                }
                else
                {
                    startEvent.PlayerWhoPicks = ConnectionManager.Instance.localEntityController.entity;
                }

                startEvent.Send();
            }
        }

        private void OnDisable()
        {
            isClosing = false;
            StageManager.Instance.DisableBlurEffect();

            // Stores the current score as the baseline for the next board's difference, which
            // ShowScores computes.
            ConnectionManager.Instance.localEntityController.state.PlayerPrevScore = ConnectionManager.Instance.localEntityController.state.PlayerScore;
        }
    }
}
