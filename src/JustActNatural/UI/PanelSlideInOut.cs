/*
 * Slides a RectTransform's anchored position with DOTween over 0.4 seconds. FadeIn moves it to the
 * end position and FadeOut moves it back to the start position. The slide-in can run automatically
 * on Start, on OnEnable or both, optionally after a delay of whole seconds. FadeOutDisable also
 * deactivates the object once the slide back has had time to finish.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

namespace JustActNatural.UI
{
    public class PanelSlideInOut : MonoBehaviour
    {
        [SerializeField] private RectTransform _target;
        [SerializeField] private bool _slideOnStart;
        [SerializeField] private bool _slideOnEnable;
        /// <summary>
        /// Delay in whole seconds; 0 slides in the same frame without starting a coroutine.
        /// </summary>
        [SerializeField, Range(0, 10)] private int _startTimer;
        [SerializeField] private Vector2 _startPosition;
        [SerializeField] private Vector2 _endPosition;


        private void OnEnable()
        {
            if (_slideOnEnable)
            {
                if (_startTimer == 0)
                {
                    FadeIn();
                }
                else
                {
                    // Unity stops this coroutine if the object is deactivated during the wait, so
                    // the delayed slide is dropped.
                    StartCoroutine(WaitedAnimation());
                }
            }
        }

        private void Start()
        {
            if (_slideOnStart)
            {
                if (_startTimer == 0)
                {
                    FadeIn();
                }
                else
                {
                    StartCoroutine(WaitedAnimation());
                }
            }
        }

        IEnumerator WaitedAnimation()
        {
            yield return new WaitForSeconds(_startTimer);
            FadeIn();
        }

        public void FadeIn()
        {
            _target.DOAnchorPos(_endPosition, 0.4f);
        }

        public void FadeOut()
        {
            _target.DOAnchorPos(_startPosition, 0.4f);
        }

        public void FadeOutDisable()
        {
            StartCoroutine(FadeOutDisableSequence());
        }

        IEnumerator FadeOutDisableSequence()
        {
            _target.DOAnchorPos(_startPosition, 0.4f);
            // The one-second wait outlasts the 0.4-second tween, so the panel reaches its start
            // position before the object is hidden.
            yield return new WaitForSeconds(1f);
            gameObject.SetActive(false);
        }
    }
}
