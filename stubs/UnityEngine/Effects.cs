// Stand-in for the Unity engine's ParticleSystem and particle collision events (UnityEngine).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class ParticleSystem : Component
    {
        [NonSerialized] private bool _playing;

        public bool isPlaying => _playing;

        public void Play() => _playing = true;

        public void Stop() => _playing = false;
    }

    public struct ParticleCollisionEvent
    {
        public Component colliderComponent { get; internal set; }
    }

    public static class ParticlePhysicsExtensions
    {
        public static int GetCollisionEvents(this ParticleSystem ps, GameObject go, List<ParticleCollisionEvent> collisionEvents)
        {
            // Always reports no collisions, unlike Unity, which fills the list with the particle
            // system's collision events.
            collisionEvents.Clear();
            return 0;
        }
    }
}
