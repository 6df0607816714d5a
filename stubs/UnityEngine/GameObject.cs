// Stand-in for the Unity engine's GameObject (UnityEngine).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        [NonSerialized] internal readonly List<Component> _components = new List<Component>();
        [NonSerialized] internal Transform _transform;
        [NonSerialized] internal bool _activeSelf = true;
        [NonSerialized] internal bool _isPrefab;
        [NonSerialized] internal bool _dontDestroyOnLoad;
        [NonSerialized] internal string _tag = "Untagged";
        [NonSerialized] internal int _layer;

        public GameObject(string name) : this(name, Type.EmptyTypes)
        {
        }

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            bool rect = Array.Exists(components, t => t == typeof(RectTransform));
            _transform = rect ? new RectTransform() : new Transform();
            _transform._gameObject = this;
            _components.Add(_transform);
            Engine.Register(this);
            foreach (Type t in components)
            {
                if (t != typeof(Transform) && t != typeof(RectTransform))
                {
                    AddComponent(t);
                }
            }
        }

        internal GameObject(string name, Transform transform)
        {
            this.name = name;
            _transform = transform;
            _transform._gameObject = this;
            _components.Add(_transform);
        }

        public Transform transform => _transform;

        public GameObject gameObject => this;

        public bool activeSelf => _activeSelf;

        public bool activeInHierarchy
        {
            get
            {
                if (_destroyed || _isPrefab)
                {
                    return false;
                }
                for (Transform t = _transform; t != null; t = t._parent)
                {
                    if (!t._gameObject._activeSelf)
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        internal bool ActiveIgnoringPrefab
        {
            get
            {
                for (Transform t = _transform; t != null; t = t._parent)
                {
                    if (!t._gameObject._activeSelf)
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        public string tag
        {
            get => _tag;
            // Any string is stored here, and null becomes Untagged. Unity instead throws for a tag
            // that is not defined in the Tag Manager.
            set => _tag = value ?? "Untagged";
        }

        public int layer
        {
            get => _layer;
            // Any int is stored here, whereas Unity logs an error for a layer outside 0 to 31.
            set => _layer = value;
        }

        public void SetActive(bool value)
        {
            if (_activeSelf == value || _destroyed)
            {
                return;
            }
            bool was = activeInHierarchy;
            _activeSelf = value;
            bool now = activeInHierarchy;
            if (!was && now)
            {
                Engine.Activate(this);
            }
            else if (was && !now)
            {
                Engine.Deactivate(this);
            }
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type componentType)
        {
            if (componentType == typeof(RectTransform) || componentType == typeof(Transform))
            {
                if (componentType == typeof(RectTransform) && !(_transform is RectTransform))
                {
                    _transform.ReplaceWith(new RectTransform());
                }
                return _transform;
            }
            var c = (Component)Activator.CreateInstance(componentType, true);
            AttachComponent(c);
            Placeholders.Fill(c);
            if (c is Behaviour b && activeInHierarchy)
            {
                Engine.ActivateComponent(b);
            }
            return c;
        }

        internal void AttachComponent(Component c)
        {
            c._gameObject = this;
            _components.Add(c);
            Engine.RegisterComponent(c);
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));

        public Component GetComponent(Type type)
        {
            foreach (Component c in _components)
            {
                if (!c._destroyed && type.IsInstanceOfType(c))
                {
                    return c;
                }
            }
            return null;
        }

        public bool TryGetComponent<T>(out T component)
        {
            component = GetComponent<T>();
            return component != null;
        }

        public T[] GetComponents<T>()
        {
            var list = new List<T>();
            CollectComponents(list, typeof(T));
            return list.ToArray();
        }

        private void CollectComponents<T>(List<T> list, Type type)
        {
            foreach (Component c in _components)
            {
                if (!c._destroyed && type.IsInstanceOfType(c))
                {
                    list.Add((T)(object)c);
                }
            }
        }

        public T GetComponentInChildren<T>()
        {
            T[] all = GetComponentsInChildren<T>(false);
            return all.Length > 0 ? all[0] : default;
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var list = new List<T>();
            CollectInChildren(list, typeof(T), includeInactive, true);
            return list.ToArray();
        }

        private void CollectInChildren<T>(List<T> list, Type type, bool includeInactive, bool isRoot)
        {
            if (!includeInactive && !(isRoot ? activeInHierarchy || _isPrefab && ActiveIgnoringPrefab : _activeSelf))
            {
                return;
            }
            CollectComponents(list, type);
            foreach (Transform child in _transform._children)
            {
                child._gameObject.CollectInChildren(list, type, includeInactive, false);
            }
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = _transform; t != null; t = t._parent)
            {
                GameObject go = t._gameObject;
                if (go.activeInHierarchy || go._isPrefab)
                {
                    object c = go.GetComponent(typeof(T));
                    if (c != null)
                    {
                        return (T)c;
                    }
                }
            }
            return default;
        }

        public static GameObject Find(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                return null;
            }
            string[] path = name.TrimStart('/').Split('/');
            foreach (GameObject go in Engine.Objects)
            {
                if (go.name == path[path.Length - 1] && go.activeInHierarchy && MatchesPath(go, path, name.StartsWith("/")))
                {
                    return go;
                }
            }
            return null;
        }

        private static bool MatchesPath(GameObject go, string[] path, bool rooted)
        {
            Transform t = go._transform;
            for (int i = path.Length - 1; i >= 0; i--)
            {
                if (t == null || t.name != path[i])
                {
                    return false;
                }
                t = t._parent;
            }
            return !rooted || t == null;
        }

        /// <summary>
        /// A tag that no object carries, defined or not, gives an empty array here, whereas Unity
        /// throws for a tag that is not defined.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            var list = new List<GameObject>();
            foreach (GameObject go in Engine.Objects)
            {
                if (go._tag == tag && go.activeInHierarchy)
                {
                    list.Add(go);
                }
            }
            return list.ToArray();
        }
    }
}
