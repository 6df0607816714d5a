/*
 * Shows the local time left until a fixed target as days and hours, computed once at Start and
 * never refreshed.
 */
using System;
using UnityEngine;
using TMPro;

public class UINextUpdateCountdown : MonoBehaviour
{
    public TextMeshProUGUI timeDisplay;

    DateTime _targetDate;
    DateTime _currentTime;
    void Start()
    {
        _targetDate = new System.DateTime(2022, 3, 4,0,0,0);
        _currentTime = System.DateTime.Now;

        var span = _targetDate - _currentTime;
        // A past target shows 00d 00h instead of a negative span.
        if (span.Ticks < 0)
        {
            span = TimeSpan.Zero;
        }

        // The "dd" and "hh" formats pad to two digits, so 3 days 5 hours 40 minutes reads "03d
        // 05h".
        var _dayDisplay = span.ToString("dd") + "d";
        var _hourDisplay = span.ToString("hh") + "h";

        timeDisplay.text = _dayDisplay + " " + _hourDisplay;
    }
}
