/*
 * Shows a status popup in three forms: text only, text with an icon whose Animator bool is set to
 * the given name, or text that can hide itself after a delay. Each show call first stops any
 * pending CloseAfterTime coroutine, so an earlier timed popup cannot hide a newer message.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;

namespace JustActNatural.Networking.Lobby
{
    public class UILobbyPopup : MonoBehaviour
    {
        public TextMeshProUGUI informativeText;
        public GameObject popupIcon;

        public GameObject container;

        public void ShowPopup(string message)
        {
            StopCoroutine("CloseAfterTime");
            informativeText.text = message;
            popupIcon.SetActive(false);
            container.SetActive(true);
        }
        public void ShowPopup(string message, string _iconAnimation)
        {
            StopCoroutine("CloseAfterTime");
            popupIcon.SetActive(true);
            informativeText.text = message;
            container.SetActive(true);

            Animator animator = popupIcon.GetComponent<Animator>();
            animator.SetBool(_iconAnimation, true);
        }
        public void ShowPopup(string message, bool _vanishAfterTime, float _time = 2.5f)
        {
            popupIcon.SetActive(false);
            informativeText.text = message;
            container.SetActive(true);

            StopCoroutine("CloseAfterTime");
            if(_vanishAfterTime)
            {
                // Started by name so that StopCoroutine with the same string can cancel it; the
                // delay defaults to 2.5 seconds.
                StartCoroutine("CloseAfterTime", _time);
            }
        }
        public void HidePopup()
        {
            container.SetActive(false);
        }


        IEnumerator CloseAfterTime(float time)
        {
            yield return new WaitForSeconds(time);
            HidePopup();
        }
    }
}
