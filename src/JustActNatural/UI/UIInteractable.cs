/*
 * Inspector-driven hover and click feedback for one UI element. Pointer enter and exit each can
 * fire a UnityEvent, play a clip through SoundManager, set the animator's hover bool and show or
 * hide a tooltip. A click only plays a sound, hooked onto a Button in Awake.
 */
using DG.Tweening;
using JustActNatural.Core;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.Serialization;
using UnityEngine.UI;

namespace JustActNatural.UI
{
    public class UIInteractable : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
    {
        [SerializeField] private bool _onMouseEnter;
        [SerializeField] private bool _onMouseExit;
        [SerializeField] private bool _onMouseClick;

        // Generic Animations
        [SerializeField] private Animator _uiAnimator;
        [SerializeField] private bool _genericHover;

        #region MouseEnter
        [SerializeField] private bool _playEnterSound;
        [SerializeField] private bool _displayTooltip;
        [SerializeField] private bool _playEnterAnimation;
        [SerializeField] private bool _useUnityEventMouseEnter;
        [SerializeField] private UnityEvent _onMouseEnterEvent;
        [SerializeField] private AudioClip _onMouseEnterClip;
        [SerializeField] private GameObject _toolTip;
        
        #endregion
        
        #region MouseExit
        [SerializeField] private bool _playExitSound;
        [SerializeField] private bool _playExitAnimation;
        [SerializeField] private bool _useUnityEventMouseExit;
        [SerializeField] private UnityEvent _onMouseExitEvent;
        [SerializeField] private AudioClip _onMouseExitClip;

        #endregion
        
        #region MouseClick
        [SerializeField] private Button _clickButton;
        [SerializeField] private bool _playClickSound;
        [SerializeField] private AudioClip _onMouseClickClip;
        #endregion
        
        #region MouseEnterExit
        public void OnPointerEnter(PointerEventData eventData)
        {
            
            if (!_onMouseEnter)
                return;
            
            if (_useUnityEventMouseEnter)
                _onMouseEnterEvent?.Invoke();

            if (_playEnterSound && _onMouseEnterClip != null)
            {
                Singleton<SoundManager>.Instance.Play(_onMouseEnterClip,false);
            }

            // Needs both flags set and _uiAnimator assigned; the animator must have a bool
            // parameter named hover.
            if (_playEnterAnimation && _genericHover)
            {
                _uiAnimator.SetBool("hover",true);
            }
            
            if (_displayTooltip)
            {
                // _toolTip must be assigned whenever _displayTooltip is on.
                _toolTip.SetActive(true);
            }
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            // Exit is gated by the enter flag too, so turning _onMouseEnter off disables both
            // handlers.
            if (!_onMouseEnter)
                return;
            
            if (_useUnityEventMouseExit)
                _onMouseExitEvent?.Invoke();

            if (_playExitSound && _onMouseExitClip != null)
            {
                Singleton<SoundManager>.Instance.Play(_onMouseExitClip,false);
            }
            
            if (_playExitAnimation && _genericHover)
            {
                _uiAnimator.SetBool("hover",false);
            }
            
            // Hides the same tooltip the enter handler showed, so the two stay paired.
            if (_displayTooltip)
            {
                _toolTip.SetActive(false);
            }
        }
        #endregion

        private void Awake()
        {
            // When click handling is on, _clickButton must be assigned, and the listener is added
            // once when the object wakes.
            if (_onMouseClick)
                _clickButton.onClick.AddListener(OnMouseClickEvent);
        }

        private void OnMouseClickEvent()
        {
            
            // Only the sound is played here; the button's own onClick listeners carry out the
            // action.
            if (_playClickSound)
            {
                Singleton<SoundManager>.Instance.Play(_onMouseClickClip,false);
            }
        }
    }
}
