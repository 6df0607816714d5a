// Stand-in for the Unity engine's colliders, Rigidbody and Bounds: Collider, BoxCollider, SphereCollider, CapsuleCollider, MeshCollider, CharacterController (UnityEngine).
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

        public Vector3 size
        {
            get => extents * 2f;
            set => extents = value * 0.5f;
        }

        public Vector3 min => center - extents;
        public Vector3 max => center + extents;

        public bool Contains(Vector3 p) =>
            p.x >= center.x - extents.x && p.x <= center.x + extents.x
            && p.y >= center.y - extents.y && p.y <= center.y + extents.y
            && p.z >= center.z - extents.z && p.z <= center.z + extents.z;

        public bool Intersects(Bounds b) =>
            Math.Abs(center.x - b.center.x) <= extents.x + b.extents.x
            && Math.Abs(center.y - b.center.y) <= extents.y + b.extents.y
            && Math.Abs(center.z - b.center.z) <= extents.z + b.extents.z;

        public Vector3 ClosestPoint(Vector3 p) =>
            new Vector3(Mathf.Clamp(p.x, min.x, max.x), Mathf.Clamp(p.y, min.y, max.y), Mathf.Clamp(p.z, min.z, max.z));

        public void Encapsulate(Vector3 p)
        {
            Vector3 lo = Vector3.Min(min, p);
            Vector3 hi = Vector3.Max(max, p);
            center = (lo + hi) * 0.5f;
            extents = (hi - lo) * 0.5f;
        }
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

        public Rigidbody attachedRigidbody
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
                var b = new Bounds();
                b.center = (lo + hi) * 0.5f;
                b.extents = (hi - lo) * 0.5f;
                return b;
            }
        }

        public Vector3 ClosestPoint(Vector3 position) => bounds.ClosestPoint(position);

        internal virtual bool Intersect(Vector3 origin, Vector3 dir, out float distance, out Vector3 normal)
        {
            Transform t = transform;
            Vector3 lo = t.InverseTransformPoint(origin);
            Vector3 ld = t.InverseTransformPoint(origin + dir) - lo;
            Vector3 min = LocalCenter - LocalSize * 0.5f;
            Vector3 max = LocalCenter + LocalSize * 0.5f;
            float tmin = float.NegativeInfinity;
            float tmax = float.PositiveInfinity;
            int axis = -1;
            float sign = 0f;
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(ld[i]) < 1e-9f)
                {
                    if (lo[i] < min[i] || lo[i] > max[i])
                    {
                        distance = 0f;
                        normal = Vector3.zero;
                        return false;
                    }
                    continue;
                }
                float t1 = (min[i] - lo[i]) / ld[i];
                float t2 = (max[i] - lo[i]) / ld[i];
                float s = -1f;
                if (t1 > t2)
                {
                    (t1, t2) = (t2, t1);
                    s = 1f;
                }
                if (t1 > tmin)
                {
                    tmin = t1;
                    axis = i;
                    sign = s;
                }
                tmax = Math.Min(tmax, t2);
            }
            distance = 0f;
            normal = Vector3.zero;
            if (axis < 0 || tmin < 0f || tmin > tmax)
            {
                return false;
            }
            Vector3 ln = Vector3.zero;
            ln[axis] = sign;
            distance = tmin;
            normal = t.TransformDirection(ln).normalized;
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

        internal override bool Intersect(Vector3 origin, Vector3 dir, out float distance, out Vector3 normal)
        {
            Transform t = transform;
            Vector3 c = t.TransformPoint(center);
            Vector3 s = t.lossyScale;
            float r = radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
            Vector3 oc = origin - c;
            float b = Vector3.Dot(oc, dir);
            float q = oc.sqrMagnitude - r * r;
            distance = 0f;
            normal = Vector3.zero;
            float disc = b * b - q;
            if (q <= 0f || disc < 0f)
            {
                return false;
            }
            float d = -b - (float)Math.Sqrt(disc);
            if (d < 0f)
            {
                return false;
            }
            distance = d;
            normal = (origin + dir * d - c).normalized;
            return true;
        }
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
        public float height = 2f;
        public int direction = 1;

        internal override Vector3 LocalCenter => center;

        internal override Vector3 LocalSize => CapsuleSize(radius, height, direction);

        internal static Vector3 CapsuleSize(float radius, float height, int direction)
        {
            float h = Math.Max(height, radius * 2f);
            var v = new Vector3(radius * 2f, radius * 2f, radius * 2f);
            v[direction] = h;
            return v;
        }
    }

    public class MeshCollider : Collider
    {
        public bool convex;
    }

    [Flags]
    public enum CollisionFlags
    {
        None = 0,
        Sides = 1,
        Above = 2,
        Below = 4,
    }

    public class CharacterController : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
        public float height = 2f;
        public float slopeLimit = 45f;
        public float stepOffset = 0.3f;
        public float skinWidth = 0.08f;

        [NonSerialized] private bool _grounded;
        [NonSerialized] private Vector3 _velocity;

        internal override Vector3 LocalCenter => center;

        internal override Vector3 LocalSize => CapsuleCollider.CapsuleSize(radius, height, 1);

        public bool isGrounded => _grounded;

        public Vector3 velocity => _velocity;

        public CollisionFlags Move(Vector3 motion)
        {
            Transform t = transform;
            Vector3 pos = t.position + motion;
            t.position = pos;
            Bounds b = bounds;
            float bottom = b.min.y;
            float ground = GroundBelow(new Vector3(b.center.x, b.center.y, b.center.z));
            CollisionFlags flags = CollisionFlags.None;
            _grounded = false;
            if (bottom <= ground + skinWidth && motion.y <= 0f)
            {
                t.position = new Vector3(pos.x, pos.y + (ground - bottom), pos.z);
                _grounded = true;
                flags |= CollisionFlags.Below;
            }
            _velocity = Time.deltaTime > 0f ? motion / Time.deltaTime : Vector3.zero;
            return flags;
        }

        public bool SimpleMove(Vector3 speed)
        {
            Move(new Vector3(speed.x, 0f, speed.z) * Time.deltaTime + Vector3.down * 0.1f);
            return _grounded;
        }

        private float GroundBelow(Vector3 from)
        {
            float best = float.NegativeInfinity;
            bool any = false;
            foreach (Collider c in Physics.Colliders)
            {
                if (c == this || c.isTrigger || !c.IsLive || c.transform.IsChildOf(transform) || transform.IsChildOf(c.transform) && c._gameObject == _gameObject)
                {
                    continue;
                }
                if (c.Intersect(from, Vector3.down, out float d, out Vector3 _))
                {
                    float y = from.y - d;
                    if (!any || y > best)
                    {
                        best = y;
                        any = true;
                    }
                }
            }
            return any ? best : 0f;
        }
    }

    public sealed class Rigidbody : Component
    {
        public bool isKinematic;
        public bool useGravity = true;
    }
}
