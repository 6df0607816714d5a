// Stand-in for the Unity engine's AudioSource (UnityEngine).
using System;

namespace UnityEngine
{
    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public float pitch = 1f;
        public bool loop;
        public bool mute;
        public bool playOnAwake = true;
        public float spatialBlend;

        [NonSerialized] private bool _playing;
        [NonSerialized] private float _startTime;
        [NonSerialized] internal AudioClip _lastPlayed;

        public bool isPlaying =>
            _playing && (loop || Time.time <= _startTime + Math.Max(clip != null ? clip.length : 0f, EngineLoop.FrameStep));

        public float time => _playing ? Time.time - _startTime : 0f;

        public void Play()
        {
            _playing = true;
            _startTime = Time.time;
            _lastPlayed = clip;
        }

        public void PlayOneShot(AudioClip clip) => PlayOneShot(clip, 1f);

        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            _lastPlayed = clip;
        }

        public void Stop() => _playing = false;

        public void Pause() => _playing = false;

        public static void PlayClipAtPoint(AudioClip clip, Vector3 position)
        {
        }

        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume)
        {
        }
    }
}
