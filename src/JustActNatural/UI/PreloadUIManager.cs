/*
 * Drives a timed loading bar once InitUI is called. Each frame adds frame time to a counter and
 * sets the slider to 20 times that counter. The counter stops at 5 seconds, which gives a slider
 * value of 100.
 */
using System;
using JustActNatural.Networking;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace JustActNatural.UI
{
    public class PreloadUIManager : MonoBehaviour
    {
        [SerializeField] private Slider _progressSlider;
        [SerializeField] private TextMeshProUGUI _buildVersion;

        private float _elapsedTime;
        private bool _runTimer;

        public void InitUI(String buildVersion)
        {
            _runTimer = true;
            _buildVersion.text = buildVersion;
        }

        private void Update()
        {
            if (_runTimer)
            {
                if (_elapsedTime < 5f)
                {
                    _elapsedTime += Time.deltaTime;

                    _progressSlider.value = _elapsedTime * 20f;
                    // A frame landing between 3 and 3.2 seconds makes the counter skip to 4, so
                    // the bar jumps from about 60 to 80. A frame that steps past this window
                    // causes no skip.
                    if (_elapsedTime > 3f && _elapsedTime < 3.2f)
                    {
                        _elapsedTime = 4f;
                    }
                }
                else
                {
                    _runTimer = false;
                    _elapsedTime = 5f;
                }
            }
        }
    }
}
