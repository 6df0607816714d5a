/*
 * Starts the assigned music clip through the shared SoundManager when the object starts.
 */
using UnityEngine;
using JustActNatural.Core;
using JustActNatural.Networking;

public class SceneSoundPlayer : MonoBehaviour
{
    public AudioClip myMusic;

    // Start is called before the first frame update
    void Start()
    {
        SoundManager.Instance.PlayMusic(myMusic);
    }
}
