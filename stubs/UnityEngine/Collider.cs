// Stand-in for the Unity engine's colliders and Bounds: Collider, BoxCollider, SphereCollider, CapsuleCollider, CharacterController, Rigidbody (UnityEngine).
using System;

namespace UnityEngine
{
    [Serializable]
    public struct Bounds
    {
        public Vector3 center;
        public Vector3 extents;

        public Bounds(Vector3 center, Vector3 size)
        {
            this.center = center;
            extents = size * 0.5f;
        }

        public Vector3 min => center - extents;
        public Vector3 max => center + extents;

        /// <summary>
        /// Internal in this stub, while Unity's Bounds.Intersects is public; Unity's Bounds also
        /// has Contains, Encapsulate and more, which this stub lacks.
        /// </summary>
        internal bool Intersects(Bounds b) =>
            Math.Abs(center.x - b.center.x) <= extents.x + b.extents.x
            && Math.Abs(center.y - b.center.y) <= extents.y + b.extents.y
            && Math.Abs(center.z - b.center.z) <= extents.z + b.extents.z;
    }

    public class Collider : Component
    {
        [SerializeField] internal bool _enabled = true;
        public bool isTrigger;

        public bool enabled
        {
            get => _enabled;
            set => _enabled = value;
        }

        internal bool IsLive => _enabled && !_destroyed && _gameObject.activeInHierarchy;

        internal Rigidbody AttachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t._parent)
                {
                    var rb = t._gameObject.GetComponent<Rigidbody>();
                    if (rb != null)
                    {
                        return rb;
                    }
                }
                return null;
            }
        }

        internal override void OnRegister() => Physics.Colliders.Add(this);

        internal override void OnUnregister() => Physics.Colliders.Remove(this);

        internal virtual Vector3 LocalCenter => Vector3.zero;

        internal virtual Vector3 LocalSize => Vector3.one;

        public Bounds bounds
        {
            get
            {
                Transform t = transform;
                Vector3 c = LocalCenter;
                Vector3 e = LocalSize * 0.5f;
                Vector3 lo = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
                Vector3 hi = -lo;
                for (int i = 0; i < 8; i++)
                {
                    Vector3 corner = c + new Vector3((i & 1) == 0 ? -e.x : e.x, (i & 2) == 0 ? -e.y : e.y, (i & 4) == 0 ? -e.z : e.z);
                    Vector3 w = t.TransformPoint(corner);
                    lo = Vector3.Min(lo, w);
                    hi = Vector3.Max(hi, w);
                }
                return new Bounds((lo + hi) * 0.5f, hi - lo);
            }
        }

        internal virtual bool Intersect(Vector3 origin, Vector3 dir, out float distance)
        {
            Transform t = transform;
            Vector3 lo = t.InverseTransformPoint(origin);
            Vector3 ld = t.InverseTransformPoint(origin + dir) - lo;
            Vector3 min = LocalCenter - LocalSize * 0.5f;
            Vector3 max = LocalCenter + LocalSize * 0.5f;
            float tmin = float.NegativeInfinity;
            float tmax = float.PositiveInfinity;
            distance = 0f;
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(ld[i]) < 1e-9f)
                {
                    if (lo[i] < min[i] || lo[i] > max[i])
                    {
                        return false;
                    }
                    continue;
                }
                float t1 = (min[i] - lo[i]) / ld[i];
                float t2 = (max[i] - lo[i]) / ld[i];
                tmin = Math.Max(tmin, Math.Min(t1, t2));
                tmax = Math.Min(tmax, Math.Max(t1, t2));
            }
            if (tmin < 0f || tmin > tmax || float.IsInfinity(tmin))
            {
                return false;
            }
            distance = tmin;
            return true;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        internal override Vector3 LocalCenter => center;

        internal override Vector3 LocalSize => size;
    }

    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;

        internal override Vector3 LocalCenter => center;

        internal override Vector3 LocalSize => new Vector3(radius * 2f, radius * 2f, radius * 2f);

        internal override bool Intersect(Vector3 origin, Vector3 dir, out float distance)
        {
            Transform t = transform;
            Vector3 c = t.TransformPoint(center);
            Vector3 s = t.lossyScale;
            float r = radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
            Vector3 oc = origin - c;
            float b = Vector3.Dot(oc, dir);
            float q = oc.sqrMagnitude - r * r;
            float disc = b * b - q;
            distance = 0f;
            if (q <= 0f || disc < 0f)
            {
                return false;
            }
            distance = -b - (float)Math.Sqrt(disc);
            return distance >= 0f;
        }
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
        public float height = 2f;

        internal override Vector3 LocalCenter => center;

        /// <summary>
        /// Raycasts and ground checks treat the capsule as an upright box of this size along y,
        /// while Unity tests the rounded shape and honours its direction axis.
        /// </summary>
        internal override Vector3 LocalSize => UprightSize(radius, height);

        internal static Vector3 UprightSize(float radius, float height) =>
            new Vector3(radius * 2f, Math.Max(height, radius * 2f), radius * 2f);
    }

    public class CharacterController : Collider
    {
        /// <summary>
        /// Fixed in this stub, where Unity exposes skinWidth as a settable property.
        /// </summary>
        private const float SkinWidth = 0.08f;

        public Vector3 center;
        public float radius = 0.5f;
        public float height = 2f;

        internal override Vector3 LocalCenter => center;

        internal override Vector3 LocalSize => CapsuleCollider.UprightSize(radius, height);

        public bool isGrounded { get; private set; }

        /// <summary>
        /// Unlike Unity's Move, which returns CollisionFlags, this applies the full motion and only
        /// snaps onto ground below; e.g. a bounds bottom at 0.05 over ground at 0 with motion.y
        /// -0.1 grounds it and lowers it by 0.05.
        /// </summary>
        public void Move(Vector3 motion)
        {
            Transform t = transform;
            Vector3 pos = t.position + motion;
            t.position = pos;
            Bounds b = bounds;
            float ground = GroundBelow(b.center);
            isGrounded = b.min.y <= ground + SkinWidth && motion.y <= 0f;
            if (isGrounded)
            {
                t.position = new Vector3(pos.x, pos.y + (ground - b.min.y), pos.z);
            }
        }

        private float GroundBelow(Vector3 from)
        {
            // With no collider hit below, ground stays 0, so this stub acts as if a floor lay at y
            // = 0, which Unity has no counterpart for.
            float best = 0f;
            bool any = false;
            foreach (Collider c in Physics.Colliders)
            {
                if (c == (object)this || c.isTrigger || !c.IsLive || c.transform.IsChildOf(transform))
                {
                    continue;
                }
                if (c.Intersect(from, Vector3.down, out float d))
                {
                    float y = from.y - d;
                    if (!any || y > best)
                    {
                        best = y;
                        any = true;
                    }
                }
            }
            return best;
        }
    }

    /// <summary>
    /// Empty in this stub, with no mass, velocity or simulation, unlike Unity's Rigidbody.
    /// </summary>
    public sealed class Rigidbody : Component
    {
    }
}
