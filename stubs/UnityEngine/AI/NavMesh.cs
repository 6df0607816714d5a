// Stand-in for the Unity engine's navigation: NavMesh, NavMeshHit, NavMeshAgent walking straight lines (UnityEngine.AI).
using System;
using System.Collections.Generic;

namespace UnityEngine.AI
{
    public struct NavMeshHit
    {
        public Vector3 position { get; internal set; }
    }

    public static class NavMesh
    {
        private static Bounds? s_area;

        public static void SetWalkableArea(Bounds area)
        {
            s_area = area;
        }

        internal static Vector3 Project(Vector3 p)
        {
            if (!s_area.HasValue)
            {
                return new Vector3(p.x, 0f, p.z);
            }
            Bounds a = s_area.Value;
            return new Vector3(Mathf.Clamp(p.x, a.min.x, a.max.x), a.center.y, Mathf.Clamp(p.z, a.min.z, a.max.z));
        }

        /// <summary>
        /// In this stub, areaMask is ignored, and the walkable surface is one box, or the plane y =
        /// 0 when no area is set. Unity's NavMesh.SamplePosition searches the baked NavMesh and
        /// only accepts areas in areaMask.
        /// </summary>
        public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
        {
            Vector3 p = Project(sourcePosition);
            float d = Vector3.Distance(p, sourcePosition);
            if (d > maxDistance)
            {
                hit = new NavMeshHit { position = new Vector3(float.PositiveInfinity, float.PositiveInfinity, float.PositiveInfinity) };
                return false;
            }
            hit = new NavMeshHit { position = p };
            return true;
        }
    }

    public sealed class NavMeshAgent : Behaviour
    {
        internal static readonly List<NavMeshAgent> Agents = new List<NavMeshAgent>();

        public float speed = 3.5f;

        [NonSerialized] private Vector3 _destination;
        [NonSerialized] private bool _hasPath;
        [NonSerialized] private bool _isStopped;
        [NonSerialized] private Vector3 _velocity;

        static NavMeshAgent()
        {
            EngineLoop.EngineTick += TickAll;
        }

        internal override void OnRegister() => Agents.Add(this);

        internal override void OnUnregister() => Agents.Remove(this);

        private bool Active => _enabled && !_destroyed && _gameObject.activeInHierarchy;

        public bool hasPath => _hasPath;

        public Vector3 destination
        {
            get => _hasPath ? _destination : transform.position;
            set => SetDestination(value);
        }

        public float remainingDistance => _hasPath ? Vector3.Distance(transform.position, _destination) : 0f;

        public bool isStopped
        {
            get => _isStopped;
            set => _isStopped = value;
        }

        public Vector3 velocity
        {
            get => _velocity;
            set => _velocity = value;
        }

        private bool SetDestination(Vector3 target)
        {
            if (!Active)
            {
                Debug.LogError("\"SetDestination\" can only be called on an active agent that has been placed on a NavMesh.");
                return false;
            }
            _destination = NavMesh.Project(target);
            _hasPath = true;
            return true;
        }

        public void ResetPath()
        {
            _hasPath = false;
            _velocity = Vector3.zero;
        }

        private static void TickAll()
        {
            foreach (NavMeshAgent a in Agents.ToArray())
            {
                a.Tick(Time.deltaTime);
            }
        }

        /// <summary>
        /// The agent walks a straight line at full speed from its first step, and its velocity
        /// jumps straight to speed. A Unity NavMeshAgent follows a computed path around obstacles
        /// and accelerates toward its speed.
        /// </summary>
        private void Tick(float dt)
        {
            if (!Active || !_hasPath)
            {
                return;
            }
            if (_isStopped || dt <= 0f)
            {
                _velocity = Vector3.zero;
                return;
            }
            Transform t = transform;
            Vector3 pos = t.position;
            Vector3 to = _destination - pos;
            float dist = to.magnitude;
            if (dist <= 1e-3f)
            {
                _velocity = Vector3.zero;
                _hasPath = false;
                return;
            }
            float step = Math.Min(speed * dt, dist);
            Vector3 dir = to / dist;
            t.position = pos + dir * step;
            _velocity = dir * speed;
            Vector3 flat = new Vector3(dir.x, 0f, dir.z);
            if (flat.sqrMagnitude > 1e-6f)
            {
                t.rotation = Quaternion.LookRotation(flat);
            }
            if (dist - step <= 1e-3f)
            {
                _hasPath = false;
                _velocity = Vector3.zero;
            }
        }
    }
}
