/*
 * Enlarges a target to a uniform scale while the pointer is over this element and returns it to
 * scale 1 when the pointer leaves. The second argument of DOScale is a duration, so _tweenSpeed is
 * in seconds.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;

namespace JustActNatural.UI
{
    public class PremiumPopoutHandler : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
    {
        [SerializeField]
        private Transform _target;
        [SerializeField]
        private float _scaleSize;
        [SerializeField]
        private float _tweenSpeed;

        /// <summary>
        /// Set on the first pointer enter so repeated enter events during one hover do not restart
        /// the scale-up.
        /// </summary>
        bool _didPunch;

        public void OnPointerEnter(PointerEventData eventData)
        {
            if (!_didPunch)
            {
                _target.DOScale(new Vector3(_scaleSize,_scaleSize,_scaleSize), _tweenSpeed);

                _didPunch = true;
            }
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            _didPunch = false;
            // On mouse off, set to punch to false, allowing the user to punch again on mouse enter

            _target.DOScale(new Vector3(1f,1f,1f), _tweenSpeed);
        }
    }
}
