/*
 * Counts down the time left to choose the next game mode, once a second, through InvokeRepeating.
 * A pick sends PickNextGameEndEvent to everyone with the chosen tag, and running out of time sends
 * it with "Not Selected". StartServerTimer starts from 13 instead of 10.
 */
using UnityEngine;
using TMPro;
using JustActNatural.Core;
using Photon.Bolt;


public class UINextGamePick : MonoBehaviour
{
    public GameObject waitingDisplay;
    public GameObject selectDisplay;
    public TextMeshProUGUI timerDisplay;

    int _timeLeft;

    // Start is called before the first frame update
    void Start()
    {

    }

    public void StartTimer()
    {
        _timeLeft = 10;
        InvokeRepeating("CountdownTick", 1, 1);

    }

    public void StartServerTimer()
    {
        _timeLeft = 13;
        InvokeRepeating("CountdownTick", 1, 1);
    }

    /// <summary>
    /// Starting from 10, the label reads 9 down to 0 over ten ticks. The eleventh tick hides the
    /// selector, sends the event and stops the repeat.
    /// </summary>
    void CountdownTick()
    {
        if(_timeLeft > 0)
        {
            _timeLeft--;
        }
        else
        {
            selectDisplay.SetActive(false);
            PickNextGameEndEvent e = PickNextGameEndEvent.Create(GlobalTargets.Everyone);
            e.SelectedGamemodeTag = "Not Selected";
            e.Send();
            CancelInvoke();
        }
        timerDisplay.text = _timeLeft.ToString();
    }

    public void SelectGamemode(string _gameModeTag)
    {
        // Cancelling first keeps the timeout from also sending a "Not Selected" event.
        CancelInvoke();
        PickNextGameEndEvent e = PickNextGameEndEvent.Create(GlobalTargets.Everyone);
        e.SelectedGamemodeTag = _gameModeTag;
        e.Send();
    }
}
