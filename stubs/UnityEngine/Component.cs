// Stand-in for the Unity engine's Component (UnityEngine).
using System;

namespace UnityEngine
{
    public class Component : Object
    {
        [NonSerialized] internal GameObject _gameObject;

        public GameObject gameObject => _gameObject;

        internal virtual void OnRegister()
        {
        }

        internal virtual void OnUnregister()
        {
        }

        public Transform transform => _gameObject?._transform;

        public string tag
        {
            get => _gameObject.tag;
            set => _gameObject.tag = value;
        }

        public T GetComponent<T>() => _gameObject.GetComponent<T>();

        public bool TryGetComponent<T>(out T component) => _gameObject.TryGetComponent(out component);

        public T GetComponentInChildren<T>() => _gameObject.GetComponentInChildren<T>();

        /// <summary>
        /// Only the overload with includeInactive exists here; Unity also has a parameterless one.
        /// </summary>
        public T[] GetComponentsInChildren<T>(bool includeInactive) => _gameObject.GetComponentsInChildren<T>(includeInactive);

        public T GetComponentInParent<T>() => _gameObject.GetComponentInParent<T>();
    }

    public class Behaviour : Component
    {
        [SerializeField] internal bool _enabled = true;

        public bool enabled
        {
            get => _enabled;
            set
            {
                if (_enabled == value)
                {
                    return;
                }
                _enabled = value;
                if (this is MonoBehaviour mb && !_destroyed && _gameObject != null && _gameObject.activeInHierarchy)
                {
                    if (value)
                    {
                        Engine.ActivateComponent(mb);
                    }
                    else
                    {
                        Engine.DisableComponent(mb);
                    }
                }
            }
        }

        public bool isActiveAndEnabled => _enabled && _gameObject != null && _gameObject.activeInHierarchy;
    }
}
