// Stand-in for the Unity engine's Physics queries and trigger events against collider bounds (UnityEngine).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct RaycastHit
    {
        public Vector3 point { get; internal set; }
        /// <summary>
        /// distance and collider are internal fields here, while Unity's RaycastHit exposes both as
        /// public properties.
        /// </summary>
        internal float distance;
        internal Collider collider;
        public Transform transform => collider != null ? collider.transform : null;
    }

    public static class Physics
    {
        private const int DefaultRaycastLayers = ~(1 << 2);

        internal static readonly List<Collider> Colliders = new List<Collider>();
        private static readonly Dictionary<(Collider, Collider), bool> s_touching = new Dictionary<(Collider, Collider), bool>();

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo) =>
            Raycast(origin, direction, out hitInfo, Mathf.Infinity, DefaultRaycastLayers);

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default;
            bool found = false;
            Vector3 dir = direction.normalized;
            if (dir.sqrMagnitude < 1e-12f)
            {
                return false;
            }
            foreach (Collider c in Colliders)
            {
                if (!c.IsLive || (layerMask & (1 << c._gameObject._layer)) == 0)
                {
                    continue;
                }
                if (c.Intersect(origin, dir, out float distance) && distance <= maxDistance && (!found || distance < hitInfo.distance))
                {
                    found = true;
                    hitInfo = new RaycastHit { point = origin + dir * distance, distance = distance, collider = c };
                }
            }
            return found;
        }

        internal static void UpdateTriggers()
        {
            var live = new List<Collider>();
            foreach (Collider c in Colliders)
            {
                if (c.IsLive)
                {
                    live.Add(c);
                }
            }
            var bounds = new Bounds[live.Count];
            for (int i = 0; i < live.Count; i++)
            {
                bounds[i] = live[i].bounds;
            }
            var now = new List<(Collider, Collider)>();
            for (int i = 0; i < live.Count; i++)
            {
                for (int j = i + 1; j < live.Count; j++)
                {
                    Collider a = live[i];
                    Collider b = live[j];
                    // A pair counts as touching when either collider is a trigger and their
                    // axis-aligned bounds overlap, so unlike Unity no Rigidbody is needed on
                    // either side, and the collider shapes themselves are never tested.
                    if (!a.isTrigger && !b.isTrigger || !bounds[i].Intersects(bounds[j]) || !Interacts(a, b))
                    {
                        continue;
                    }
                    now.Add(a.GetInstanceID() < b.GetInstanceID() ? (a, b) : (b, a));
                }
            }
            var seen = new HashSet<(Collider, Collider)>();
            foreach ((Collider a, Collider b) pair in now)
            {
                seen.Add(pair);
                if (s_touching.ContainsKey(pair))
                {
                    Send(pair.a, pair.b, 2);
                }
                else
                {
                    s_touching[pair] = true;
                    Send(pair.a, pair.b, 0);
                }
            }
            foreach ((Collider a, Collider b) pair in new List<(Collider, Collider)>(s_touching.Keys))
            {
                if (seen.Contains(pair))
                {
                    continue;
                }
                s_touching.Remove(pair);
                if (!pair.a._destroyed && !pair.b._destroyed)
                {
                    Send(pair.a, pair.b, 1);
                }
            }
        }

        private static bool Interacts(Collider a, Collider b)
        {
            if (a._gameObject == b._gameObject)
            {
                return false;
            }
            Rigidbody ra = a.AttachedRigidbody;
            if (ra != null && ra == b.AttachedRigidbody)
            {
                return false;
            }
            return !a.transform.IsChildOf(b.transform) && !b.transform.IsChildOf(a.transform);
        }

        private static void Send(Collider a, Collider b, int kind)
        {
            SendTo(a, b, kind);
            SendTo(b, a, kind);
        }

        private static void SendTo(Collider self, Collider other, int kind)
        {
            GameObject target = self._gameObject;
            Deliver(target, other, kind);
            Rigidbody rb = self.AttachedRigidbody;
            if (rb != null && rb._gameObject != target)
            {
                Deliver(rb._gameObject, other, kind);
            }
        }

        private static void Deliver(GameObject target, Collider other, int kind)
        {
            if (!target.activeInHierarchy)
            {
                return;
            }
            foreach (Component c in target._components.ToArray())
            {
                if (c is MonoBehaviour mb && !mb._destroyed && mb._awoken)
                {
                    LifeMethods life = mb._life;
                    Engine.Call(mb, kind == 0 ? life.OnTriggerEnter : kind == 1 ? life.OnTriggerExit : life.OnTriggerStay, other);
                }
            }
        }
    }

    public static class LayerMask
    {
        /// <summary>
        /// Layer names are a fixed table in this stub, while Unity reads them from the project's
        /// layer settings and makes LayerMask a struct.
        /// </summary>
        private static readonly string[] s_names =
        {
            "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "",
            "Trigger", "Body", "PlayerLocal",
        };

        public static int NameToLayer(string layerName)
        {
            return string.IsNullOrEmpty(layerName) ? -1 : Array.IndexOf(s_names, layerName);
        }
    }
}
