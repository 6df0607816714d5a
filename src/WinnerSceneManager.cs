/*
 * Runs the end-of-game ceremony when StartDisplay is called. It picks a speech line, then sorts
 * all players from highest to lowest score. Next it shows the score screen, puts the top players
 * on pedestals and checks the local player's achievements, then starts the camera pan. Once
 * panning starts, Update moves the camera toward cameraEndPos every frame. The curtains are hidden
 * about 0.7 seconds after the display starts.
 */
using TMPro;
using System.Collections;
using System.Collections.Generic;
using JustActNatural.UI;
using UnityEngine;
using JustActNatural.Networking;

public class WinnerSceneManager : MonoBehaviour
{
    public TextMeshPro winnerSpeechText;
    public List<GameObject> avatarPedestals = new List<GameObject>();
    public List<WinnerDummyController> winnerDummies = new List<WinnerDummyController>();
    public Transform cameraStartPos;
    public Transform cameraEndPos;
    public Transform cameraLookPoint;
    public Camera sceneCamera;
    public GameObject winnerCeremonyDisplay;
    /// <summary>
    /// Set once by CamPanDelay and never cleared, so the pan keeps running for as long as this
    /// object updates.
    /// </summary>
    bool _camIsPanning = false;

    /// <summary>
    /// Sorted from highest to lowest score; index 0 counts as the winner for achievements.
    /// </summary>
    public List<PlayerEntityController> orderedScores = new List<PlayerEntityController>();

    public void StartDisplay()
    {
        SetWinnerText();
        OrderScores();

        StartCoroutine(CamPanDelay());
    }

    void Update()
    {
        if (_camIsPanning)
        {
            // Using deltaTime as the lerp factor covers that fraction of the remaining distance
            // each frame, about 1/60 at 60 fps. The camera slows as it nears the end point and
            // never quite arrives.
            sceneCamera.transform.position = Vector3.Lerp(sceneCamera.transform.position, cameraEndPos.position, Time.deltaTime);
            sceneCamera.transform.LookAt(cameraLookPoint);
        }
    }

    IEnumerator CamPanDelay()
    {
        yield return new WaitForSeconds(0.1f);
        _camIsPanning = true;
        yield return new WaitForSeconds(0.6f);
        UIGameManager.Instance.StartCoroutine(UIGameManager.Instance.HideCurtains());
    }

    void SpawnPlayers()
    {
        int _pedestalIndex = 0;
        foreach (PlayerEntityController player in orderedScores)
        {
            // no pedestals left, end iteration
            if (_pedestalIndex > 7)
            {
                return;
            }

            // Activate the pedestal and avatar for this player
            avatarPedestals[_pedestalIndex].SetActive(true);
            winnerDummies[_pedestalIndex].gameObject.SetActive(true);
            winnerDummies[_pedestalIndex].SetData(player);

            _pedestalIndex++;
        }
    }

    void OrderScores()
    {
        // Order scores and determine who to show on the pedestals
        foreach (PlayerEntityController player in ConnectionManager.Instance.players.Values)
        {
            // Insertion sort: a player goes before the first entry with an equal or lower score,
            // or at the end if none. Example: [10,5] plus a 7 gives [10,7,5]; plus a 5 gives
            // [10,5,5], with the new player placed before the earlier 5.
            int _lastIndex = orderedScores.Count;
            for (int i = 0; i < orderedScores.Count; i++)
            {
                if (player.state.PlayerScore >= orderedScores[i].state.PlayerScore)
                {
                    _lastIndex = i;
                    break;
                }

            }
            orderedScores.Insert(_lastIndex, player);
        }

        UIGameManager.Instance.winnerScreen.SetActive(true);
        // The coroutine runs on the UIWinnerDisplayScreen component, so it lives on that object.
        UIGameManager.Instance.winnerScreen.GetComponent<UIWinnerDisplayScreen>().StartCoroutine(UIGameManager.Instance.winnerScreen.GetComponent<UIWinnerDisplayScreen>().ShowScores(orderedScores));
        // Both calls need orderedScores filled first. SetAchievements reads orderedScores[0], so
        // at least one player is required.
        SpawnPlayers();
        SetAchievements();
    }

    void SetWinnerText()
    {
        // The integer Random.Range excludes 16, giving 0 to 15. A roll of 15 has no case, so the
        // text keeps its current value.
        int rand = Random.Range(0, 16);
        switch (rand)
        {
            case 0:
                winnerSpeechText.text = "Woo! Yeah! Look at me! I'm the best!";
                break;
            case 1:
                winnerSpeechText.text = "Who's laughing now, DAD!?!";
                break;
            case 2:
                winnerSpeechText.text = "Maybe now Father will finally accept me.";
                break;
            case 3:
                winnerSpeechText.text = "Look out ladies! Or men! Or whatever it is I'm into!";
                break;
            case 4:
                winnerSpeechText.text = "It's lonely at the top.";
                break;
            case 5:
                winnerSpeechText.text = "Well, guess it's all downhill from here.";
                break;
            case 6:
                winnerSpeechText.text = "Well I guess my life isn't a total waste.";
                break;
            case 7:
                winnerSpeechText.text = "And to think my dad said I'd never amount to anything!";
                break;
            case 8:
                winnerSpeechText.text = "I won...but at what cost...";
                break;
            case 9:
                winnerSpeechText.text = "I hope this victory will make my wife reconsider the divorce.";
                break;
            case 10:
                winnerSpeechText.text = "Look Mom! I'm not a mistake!";
                break;
            case 11:
                winnerSpeechText.text = "I am the Alpha.";
                break;
            case 12:
                winnerSpeechText.text = "Where am I?";
                break;
            case 13:
                winnerSpeechText.text = "Wow! I actually achieved something for once!";
                break;
            case 14:
                winnerSpeechText.text = "Yay!";
                break;
        }
    }

    // ****************************************
    // SET ACHIEVEMENT METHODS
    // ****************************************

    void SetAchievements()
    {
        // ACHIEVEMENT: LEAST WORST
        if (ConnectionManager.Instance.localEntityController == orderedScores[0]
            && ConnectionManager.Instance.localEntityController.state.PlayerScore < 0)
        {
            // Unlocks only when the local player finishes first with a negative total.
            AchievementManager.UnlockAchievement("ACH_LEASTWORST");
        }
        // ACHIEVEMENT: SPRAY AND PRAY
        if (ConnectionManager.Instance.localEntityController.state.PlayerScore < -50)
        {
            AchievementManager.UnlockAchievement("ACH_SPRAYANDPRAY");
        }

        if (ConnectionManager.Instance.localEntityController == orderedScores[0])
        {
            // Count consecutive wins
            ConnectionManager.Instance.localEntityController.state.Winner++;
            // Developer mode skips only WonGame; the achievement check below still runs.
            if (!DataManager.Instance.data.isDeveloperMode)
            {
                AchievementManager.Instance.WonGame();
            }

            // ACHIEVEMENT: KING
            if (ConnectionManager.Instance.localEntityController.state.Winner >= 3 && ConnectionManager.Instance.players.Count > 2)
            {
                AchievementManager.UnlockAchievement("NEW_ACHIEVEMENT_KING"); // KING
            }
        }
        else
        {
            // If he hasn't won in a row, set to zero
            if (ConnectionManager.Instance.localEntityController.state.Winner > 0)
            {
                ConnectionManager.Instance.localEntityController.state.Winner = 0;
            }
        }
    }
}
