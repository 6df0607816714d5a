/*
 * Plays optional sounds when the object is enabled, when it is disabled, and on each click of the
 * Button on the same object.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIButtonSFX : MonoBehaviour
{
    Button _targetButton;

    public AudioClip onAppearClip;
    public AudioClip onPressedClip;
    public AudioClip onDisableClip;

    private void OnEnable()
    {
        
        if (onAppearClip)
        {
            SoundManager.Instance.Play(onAppearClip);
        }
        _targetButton = GetComponent<Button>();

        if(_targetButton)
        {       
            // Removing before adding keeps a single listener across repeated enables, so one click
            // plays one sound.
            _targetButton.onClick.RemoveListener(PlayPressedAudio);
            _targetButton.onClick.AddListener(PlayPressedAudio);
        }             

    }

    private void OnDisable()
    {
        if (onDisableClip)
        {
            SoundManager.Instance.Play(onDisableClip);
        }
    }

    public void PlayPressedAudio()
    {
        if (onPressedClip != null)
        {
            SoundManager.Instance.Play(onPressedClip);
        }

    }
}
