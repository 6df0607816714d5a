using System;
using System.Collections.Generic;
using System.Net;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace JustActNatural.UI
{
    /// <summary>
    /// Fills a news panel from a downloaded text file: the first line is the date and the rest is
    /// the body.
    /// </summary>
    public class UINewsManager : MonoBehaviour
    {
        [SerializeField] private TextMeshProUGUI _date;
        [SerializeField] private TextMeshProUGUI _content;
        [SerializeField]
        private Button _closeButton;
        [SerializeField]
        private PanelSlideInOut _panelSlide;

        private void Start()
        {
            _closeButton.onClick.AddListener(() =>
            {
                _panelSlide.FadeOutDisable();
            });
        }

        public void FetchNews()
        {
            var file = "https://news.example/QUATAZA-NEWS/main/jannews";

            var client = new WebClient();

            // This is a synchronous download on the calling thread, so the UI freezes until it
            // completes or throws.
            var downloadedData = client.DownloadString(file);

            // Splits on any line-ending style so the date line is found whatever the file uses.
            var stringBroken = downloadedData.Split(new[] {"\r\n", "\r", "\n"}, StringSplitOptions.None)[0];

            // Drops a fixed 10 characters instead of the measured first line; this works only when
            // the date line plus its line break is exactly 10 characters, and it throws on shorter
            // input.
            var stringToUse = downloadedData.Remove(0, 10);

            _date.text = stringBroken;

            _content.text = stringToUse;
        }
    }
}
