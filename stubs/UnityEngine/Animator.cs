// Stand-in for the Unity engine's Animator and legacy Animation: parameter and state holders (UnityEngine).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        internal string _name;
        internal float _normalizedTime;

        public bool IsName(string name) => _name == name || _name != null && _name.EndsWith("." + name, StringComparison.Ordinal);
    }

    public sealed class Animator : Behaviour
    {
        [NonSerialized] private readonly Dictionary<string, object> _parameters = new Dictionary<string, object>();
        [NonSerialized] private string _state;
        [NonSerialized] private float _stateTime;
        [NonSerialized] private bool _playback = true;

        public void SetBool(string name, bool value) => _parameters[name] = value;

        public bool GetBool(string name) => _parameters.TryGetValue(name, out object v) && v is bool b && b;

        public void SetTrigger(string name) => _parameters[name] = true;

        public void Play(string stateName) => Play(stateName, -1, 0f);

        public void Play(string stateName, int layer) => Play(stateName, layer, 0f);

        public void Play(string stateName, int layer, float normalizedTime)
        {
            _state = stateName;
            _stateTime = Time.time - Math.Max(0f, normalizedTime);
            _playback = true;
        }

        public void StopPlayback() => _playback = false;

        public void Rebind()
        {
            _parameters.Clear();
            _state = null;
        }

        public void Update(float deltaTime)
        {
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) =>
            new AnimatorStateInfo { _name = _state, _normalizedTime = Time.time - _stateTime };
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
