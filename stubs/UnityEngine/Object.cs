// Stand-in for the Unity engine's Object base class (UnityEngine).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        private static int s_nextId;

        [NonSerialized] internal bool _destroyed;
        [NonSerialized] private string _name;
        [NonSerialized] private readonly int _id = ++s_nextId;

        public string name
        {
            get => this is Component c && c.gameObject is GameObject go && !ReferenceEquals(go, this) ? go.name : _name ?? "";
            set
            {
                if (this is Component c && c.gameObject is GameObject go)
                {
                    go.name = value;
                }
                else
                {
                    _name = value;
                }
            }
        }

        /// <summary>
        /// The ID is internal here, while Unity's GetInstanceID is public.
        /// </summary>
        internal int GetInstanceID() => _id;

        public override string ToString() => $"{name} ({GetType().FullName})";

        public override bool Equals(object other) => ReferenceEquals(this, other) || other == null && _destroyed;

        public override int GetHashCode() => _id;

        internal static bool IsNull(Object o) => ReferenceEquals(o, null) || o._destroyed;

        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a);
            bool bn = IsNull(b);
            if (an || bn)
            {
                return an && bn;
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        public static implicit operator bool(Object o) => !IsNull(o);

        public static T Instantiate<T>(T original) where T : Object => (T)Cloner.Clone(original, null, false, null);

        public static T Instantiate<T>(T original, Transform parent) where T : Object => Instantiate(original, parent, false);

        public static T Instantiate<T>(T original, Transform parent, bool instantiateInWorldSpace) where T : Object =>
            (T)Cloner.Clone(original, parent, instantiateInWorldSpace, null);

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object =>
            (T)Cloner.Clone(original, null, false, (position, rotation));

        public static void Destroy(Object obj) => Destroy(obj, 0f);

        public static void Destroy(Object obj, float t)
        {
            if (!IsNull(obj))
            {
                Engine.ScheduleDestroy(obj, t);
            }
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null)
            {
                // A child object marks its whole root here, while Unity accepts only root
                // GameObjects (or their components) and logs a warning otherwise.
                go.transform.root.gameObject._dontDestroyOnLoad = true;
            }
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (Object o in Engine.FindAll(typeof(T), false))
            {
                return (T)o;
            }
            return null;
        }

        public static T[] FindObjectsOfType<T>() where T : Object => FindObjectsOfType<T>(false);

        public static T[] FindObjectsOfType<T>(bool includeInactive) where T : Object
        {
            var list = new List<T>();
            foreach (Object o in Engine.FindAll(typeof(T), includeInactive))
            {
                list.Add((T)o);
            }
            return list.ToArray();
        }
    }
}
