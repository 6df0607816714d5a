using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Networking;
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

        /// <summary>
        /// A coroutine: the download runs without blocking the game, and a failed one leaves the
        /// panel as it was.
        /// </summary>
        public IEnumerator FetchNews()
        {
            var file = "https://news.example/QUATAZA-NEWS/main/jannews";

            using var www = UnityWebRequest.Get(file);

            yield return www.SendWebRequest();
            if (www.result != UnityWebRequest.Result.Success)
            {
                Debug.Log(www.error);
                yield break;
            }
            var downloadedData = www.downloadHandler.text;

            // Splits on any line-ending style so the date line is found whatever the file uses.
            var stringBroken = downloadedData.Split(new[] {"\r\n", "\r", "\n"}, StringSplitOptions.None)[0];

            // The body is everything after the date line and its line break.
            var stringToUse = string.Concat(downloadedData.Split(new[] {"\r\n", "\r", "\n"}, 2, StringSplitOptions.None)[1..]);

            _date.text = stringBroken;

            _content.text = stringToUse;
        }
    }
}
