// Stand-in for the Unity engine's AudioSource: keeps the clip last played and its settings (UnityEngine).
using System;

namespace UnityEngine
{
    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public float pitch = 1f;
        public bool loop;

        [NonSerialized] private bool _playing;
        [NonSerialized] private float _startTime;

        public bool isPlaying =>
            _playing && (loop || Time.time <= _startTime + Math.Max(clip != null ? clip._length : 0f, EngineLoop.FrameStep));

        public void Play()
        {
            _playing = true;
            _startTime = Time.time;
        }

        public AudioClip lastOneShot { get; private set; }

        /// <summary>
        /// Only records the clip in this stub, while Unity's PlayOneShot plays it alongside the
        /// source's current sound.
        /// </summary>
        public void PlayOneShot(AudioClip shot)
        {
            lastOneShot = shot;
        }
    }
}
