// Stand-in for the Unity engine's Animator and legacy Animation: parameter and state holders (UnityEngine).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Animator : Behaviour
    {
        [NonSerialized] private readonly Dictionary<string, object> _parameters = new Dictionary<string, object>();
        [NonSerialized] private bool _playback = true;

        public void SetBool(string name, bool value) => _parameters[name] = value;

        public bool GetBool(string name) => _parameters.TryGetValue(name, out object v) && v is bool b && b;

        public void SetTrigger(string name) => _parameters[name] = true;

        public void Play(string stateName) => Play(stateName, -1, 0f);

        public void Play(string stateName, int layer, float normalizedTime)
        {
            _playback = true;
        }

        public void StopPlayback() => _playback = false;

        public void Rebind()
        {
            _parameters.Clear();
        }

        /// <summary>
        /// Does nothing in this stub, while Unity's Animator.Update advances the animator by
        /// deltaTime.
        /// </summary>
        public void Update(float deltaTime)
        {
        }
    }

    public sealed class Animation : Behaviour
    {
        [NonSerialized] internal bool _playing;

        public bool Play()
        {
            _playing = true;
            return true;
        }
    }
}
