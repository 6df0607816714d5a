// Stand-in for the Unity engine's Component (UnityEngine).
using System;
using System.Collections.Generic;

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

        public bool CompareTag(string tag) => _gameObject.CompareTag(tag);

        public T GetComponent<T>() => _gameObject.GetComponent<T>();

        public Component GetComponent(Type type) => _gameObject.GetComponent(type);

        public bool TryGetComponent<T>(out T component) => _gameObject.TryGetComponent(out component);

        public T[] GetComponents<T>() => _gameObject.GetComponents<T>();

        public void GetComponents<T>(List<T> results) => _gameObject.GetComponents(results);

        public T GetComponentInChildren<T>() => _gameObject.GetComponentInChildren<T>(false);

        public T GetComponentInChildren<T>(bool includeInactive) => _gameObject.GetComponentInChildren<T>(includeInactive);

        public T[] GetComponentsInChildren<T>() => _gameObject.GetComponentsInChildren<T>(false);

        public T[] GetComponentsInChildren<T>(bool includeInactive) => _gameObject.GetComponentsInChildren<T>(includeInactive);

        public T GetComponentInParent<T>() => _gameObject.GetComponentInParent<T>(false);

        public T GetComponentInParent<T>(bool includeInactive) => _gameObject.GetComponentInParent<T>(includeInactive);

        public T[] GetComponentsInParent<T>(bool includeInactive = false) => _gameObject.GetComponentsInParent<T>(includeInactive);

        public void SendMessage(string methodName) => _gameObject.SendMessage(methodName, null);

        public void SendMessage(string methodName, object value) => _gameObject.SendMessage(methodName, value);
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
