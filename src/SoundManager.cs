using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays sound effects and music through two sources. Volumes come from and go into the saved
/// PlayerSettings; Initialise must run after the save is loaded.
/// </summary>
public class SoundManager : Singleton<SoundManager>
{
    public AudioSource sfxSource;
    [SerializeField] private AudioSource _musicSource;

    /// <summary>
    /// Effects played by name with Play(string).
    /// </summary>
    [SerializeField] private List<AudioClip> _sfxClips = new List<AudioClip>();

    public AudioClip inGameAudio;
    public AudioClip inGameAudioAlt;
    public AudioClip scoreScreenMusic;
    public AudioClip winnerScreenMusic;

    public float sfxVol;
    public float musicVol;

    public void Initialise()
    {
        CreateSources();

        PlayerSettingsData settings = DataManager.Instance.GetPlayerSavedData.PlayerSettings;
        sfxVol = settings.SFXVolume;
        musicVol = settings.MusicVolume;
        ChangeVolume();
    }

    public void Play(AudioClip clip)
    {
        Play(clip, false);
    }

    /// <summary>
    /// A random pitch keeps often repeated effects (swings, shots, points) from sounding the same.
    /// </summary>
    public void Play(AudioClip clip, bool randomPitch)
    {
        if (clip == null)
            return;

        CreateSources();
        sfxSource.pitch = randomPitch ? Random.Range(0.9f, 1.1f) : 1f;
        sfxSource.PlayOneShot(clip);
    }

    /// <summary>
    /// Names not in the effect list play nothing.
    /// </summary>
    public void Play(string clipName)
    {
        Play(_sfxClips.Find(c => c != null && c.name == clipName));
    }

    public void PlayRandomSound(AudioClip[] clips)
    {
        if (clips == null || clips.Length == 0)
            return;

        Play(clips[Random.Range(0, clips.Length)]);
    }

    /// <summary>
    /// Music loops; asking for the track already playing leaves it running.
    /// </summary>
    public void PlayMusic(AudioClip clip)
    {
        CreateSources();

        if (clip == null || (_musicSource.clip == clip && _musicSource.isPlaying))
            return;

        _musicSource.clip = clip;
        _musicSource.loop = true;
        _musicSource.Play();
    }

    /// <summary>
    /// Moves the source's volume to targetVolume over duration seconds. Run it as a coroutine.
    /// </summary>
    public IEnumerator StartFade(AudioSource audioSource, float duration, float targetVolume)
    {
        float time = 0f;
        float start = audioSource.volume;

        while (time < duration)
        {
            time += Time.deltaTime;
            audioSource.volume = Mathf.Lerp(start, targetVolume, time / duration);
            yield return null;
        }

        audioSource.volume = targetVolume;
    }

    /// <summary>
    /// Keeps the value and writes it into the settings; ChangeVolume applies it.
    /// </summary>
    public void SetSFxVolume(float volume)
    {
        sfxVol = volume;
        DataManager.Instance.GetPlayerSavedData.PlayerSettings.SFXVolume = volume;
    }

    public void SetMusicVolume(float volume)
    {
        musicVol = volume;
        DataManager.Instance.GetPlayerSavedData.PlayerSettings.MusicVolume = volume;
    }

    public void ChangeVolume()
    {
        CreateSources();
        sfxSource.volume = sfxVol;
        _musicSource.volume = musicVol;
    }

    private void CreateSources()
    {
        if (sfxSource == null)
            sfxSource = gameObject.AddComponent<AudioSource>();

        if (_musicSource == null)
            _musicSource = gameObject.AddComponent<AudioSource>();
    }
}
