/*
 * Runs the post-match award ceremony: a host appears, then dialog lines advance one step each time
 * ContinueDialog is called through the networked continue event. FillDialog builds the scripted
 * lines from WinnerRewardsManager's three match bonuses. At the placeholder indices a
 * RewardSequence coroutine spotlights that bonus's winner and advances the bonus counter. After
 * the last line, control passes to the WinnerSceneManager display and this object disables itself.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UIWinnerCeremony : MonoBehaviour
{
    public TextMeshProUGUI dialogText;
    public GameObject dialogBox;

    public GameObject host;
    public TextMeshProUGUI bonusTitleText;
    public GameObject playerDisplay;
    public TextMeshProUGUI winnerPlayerNameText;

    public GameObject spotlights;

    public UIWinnerCeremonyListener boltListener;
    public WinnerSceneManager sceneManager;

    /// <summary>
    /// Index of the next line ContinueDialog will show.
    /// </summary>
    private int _currentDialogIndex;
    /// <summary>
    /// Which bonus (0 to 2) is being presented; incremented only at the end of RewardSequence.
    /// </summary>
    private int _rewardSequenceCounter;

    //list containing all dialog lines to be used.
    private readonly List<string> _dialogLines = new List<string>();

    private void Start()
    {
        FillDialog();
        StartCoroutine(nameof(Opening));
    }

    /// <summary>
    /// Continue input is allowed only after the 5 second intro finishes, by setting the listener's
    /// flag.
    /// </summary>
    private IEnumerator Opening()
    {
        host.SetActive(true);
        yield return new WaitForSeconds(4.0f);
        dialogBox.SetActive(true);
        yield return new WaitForSeconds(1.0f);
        boltListener.canContinueDialog = true;
    }

    /// <summary>
    /// Runs on every peer when DialogContinueEvent arrives, so all clients step through the same
    /// lines in lockstep.
    /// </summary>
    public void ContinueDialog()
    {
        playerDisplay.SetActive(false);

        dialogBox.GetComponent<Animator>().Play("AnimSpeechBubbleNext", -1, 0f);

        bonusTitleText.gameObject.SetActive(false);

        // Past the last line, the ceremony ends and WinnerSceneManager takes over.
        if (_currentDialogIndex >= _dialogLines.Count)
        {
            sceneManager.StartDisplay();
            gameObject.SetActive(false);
            return;
        }

        // Bonus title headers line up with the counter: at index 4 it is 0, and after the index 7
        // reward sequence finishes it is 1 when index 9 shows.
        if (_currentDialogIndex == 4 || _currentDialogIndex == 9 || _currentDialogIndex == 14)
        {
            bonusTitleText.gameObject.SetActive(true);
            bonusTitleText.text = WinnerRewardsManager.Instance._matchBonuses[_rewardSequenceCounter].bonusTitle + " Bonus!";
        }

        // Indices 7, 12 and 17 are the empty placeholder lines; the winner's name or the no-winner
        // message is shown instead.
        if (_currentDialogIndex == 7 || _currentDialogIndex == 12 || _currentDialogIndex == 17)
        {
            // The coroutine reads _rewardSequenceCounter before incrementing it, so GetWinner here
            // and the spotlight both refer to the same bonus.
            StartCoroutine(RewardSequence());
            dialogText.text = GetWinner(_rewardSequenceCounter);
        }
        else
        {
            dialogText.text = _dialogLines[_currentDialogIndex];
        }

        _currentDialogIndex++;
    }

    /// <summary>
    /// Line order is load-bearing. ContinueDialog hard-codes indices 4/9/14 and 7/12/17, so adding
    /// or removing a line shifts them. _matchBonuses must hold at least three entries before Start
    /// runs.
    /// </summary>
    private void FillDialog()
    {
        _dialogLines.Add("It's time for the Award Ceremony!");
        _dialogLines.Add(RandomDialog());
        _dialogLines.Add("Before we announce the Winner, we must give out this game's BONUSES!");
        _dialogLines.Add("The first bonus is...");
        _dialogLines.Add(WinnerRewardsManager.Instance._matchBonuses[0].bonusTitle + " Bonus!");
        _dialogLines.Add(WinnerRewardsManager.Instance._matchBonuses[0].bonusDescription);
        _dialogLines.Add("And the award goes to....");
        _dialogLines.Add("");
        _dialogLines.Add("Alright. Isn't this fun. We're having fun. Next up is...");
        _dialogLines.Add(WinnerRewardsManager.Instance._matchBonuses[1].bonusTitle + " Bonus!");
        _dialogLines.Add(WinnerRewardsManager.Instance._matchBonuses[1].bonusDescription);
        _dialogLines.Add("And this award goes to....");
        _dialogLines.Add("");
        _dialogLines.Add("OK. AND FINALLY. We have the last bonus...");
        _dialogLines.Add(WinnerRewardsManager.Instance._matchBonuses[2].bonusTitle + " Bonus!");
        _dialogLines.Add(WinnerRewardsManager.Instance._matchBonuses[2].bonusDescription);
        _dialogLines.Add("And the final bonus goes to...");
        _dialogLines.Add("");
        _dialogLines.Add("Congrats to the bonus winners! But will it be enough to change the results?!?");
        _dialogLines.Add("Let's find out! And the winner is...");
    }

    public string GetWinner(int _bonusIndex)
    {
        string winner;
        // A null winner slot means no one scored in that bonus category, and the consolation text
        // replaces a name.
        if (WinnerRewardsManager.Instance._winners[_bonusIndex] != null)
        {
            winner = WinnerRewardsManager.Instance._winners[_bonusIndex].state.PlayerName;
        }
        else
        {
            winner = "Hmm. Actually, it seems that no player was capable of scoring even a single point in this category. No one wins. How sad.";
        }

        return winner;
    }

    private IEnumerator RewardSequence()
    {
        dialogBox.SetActive(false);
        spotlights.SetActive(true);

        // Roughly 3.3 seconds pass before the counter advances and the dialog box returns.
        yield return new WaitForSeconds(2.3f);

        if (WinnerRewardsManager.Instance._winners[_rewardSequenceCounter] != null)
        {
            playerDisplay.SetActive(true);
            winnerPlayerNameText.text = WinnerRewardsManager.Instance._winners[_rewardSequenceCounter].state.PlayerName;
        }

        yield return new WaitForSeconds(1.0f);

        spotlights.SetActive(false);
        dialogBox.SetActive(true);

        _rewardSequenceCounter++;
    }

    private string RandomDialog()
    {
        // Random.Range with integers excludes the maximum, so values 0 to 4 all hit a case.
        switch (Random.Range(0, 5))
        {
            case 0:
                return "I wore my only tie for this, that's how you know it's a big deal!";
            case 1:
                return "I worked really hard setting all this up, so please pretend to be excited.";
            case 2:
                return "Remember: If you don't end up winning, you are objectively worthless :)";
            case 3:
                return "This is the climax. You should be very excited. Please be excited.";
            case 4:
                return "We couldnt afford a celebrity host, so you're stuck with me, the developer.";
        }

        return "";
    }
}
