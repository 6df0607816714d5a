// Stand-in for the Unity engine's effect components: ParticleSystem, LineRenderer, TrailRenderer, Light (UnityEngine).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class ParticleSystem : Component
    {
        [NonSerialized] private bool _playing;

        public bool isPlaying => _playing;

        public bool isStopped => !_playing;

        public void Play() => _playing = true;

        public void Play(bool withChildren) => _playing = true;

        public void Stop() => _playing = false;

        public void Stop(bool withChildren) => _playing = false;

        public void Pause() => _playing = false;

        public void Clear()
        {
        }

        public void Emit(int count)
        {
        }
    }

    public struct ParticleCollisionEvent
    {
        public Vector3 intersection { get; internal set; }
        public Vector3 normal { get; internal set; }
        public Vector3 velocity { get; internal set; }
        public Component colliderComponent { get; internal set; }
    }

    public static class ParticlePhysicsExtensions
    {
        public static int GetCollisionEvents(this ParticleSystem ps, GameObject go, List<ParticleCollisionEvent> collisionEvents)
        {
            collisionEvents.Clear();
            return 0;
        }
    }

    public sealed class LineRenderer : Renderer
    {
        [NonSerialized] private Vector3[] _positions = new Vector3[2];

        public float startWidth = 1f;
        public float endWidth = 1f;
        public Color startColor = Color.white;
        public Color endColor = Color.white;
        public bool useWorldSpace = true;

        public int positionCount
        {
            get => _positions.Length;
            set => Array.Resize(ref _positions, Math.Max(0, value));
        }

        public void SetPosition(int index, Vector3 position) => _positions[index] = position;

        public Vector3 GetPosition(int index) => _positions[index];
    }

    public sealed class TrailRenderer : Renderer
    {
        public float time = 5f;
        public bool emitting = true;

        public void Clear()
        {
        }
    }

    public enum LightType
    {
        Spot = 0,
        Directional = 1,
        Point = 2,
    }

    public sealed class Light : Behaviour
    {
        public LightType type = LightType.Point;
        public Color color = Color.white;
        public float intensity = 1f;
        public float range = 10f;
    }
}
