// Stand-in for Photon Bolt's entities: BoltEntity, EntityBehaviour, the entity listener base and replicated state storage.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Photon.Bolt
{
    public class BoltEntity : MonoBehaviour
    {
        internal ulong Id;
        internal PrefabId Prefab;
        internal bool Persistent;
        internal bool Owner;
        internal bool Live;
        internal bool Announced;
        internal int SceneSeq;
        internal NetworkState State;

        public bool IsOwner { get { return Owner; } }
        public bool IsAttached { get { return Live; } }
        public BoltConnection Source { get; internal set; }
        public IProtocolToken AttachToken { get; internal set; }

        private void OnDestroy()
        {
            if (Live)
            {
                BoltNetwork.Detach(this);
            }
        }

        public bool StateIs<TState>()
        {
            return State is TState;
        }

        public TState GetState<TState>()
        {
            return (TState)(object)State;
        }
    }

    public abstract class EntityBehaviour : MonoBehaviour
    {
        private BoltEntity _entity;

        public BoltEntity entity
        {
            get
            {
                if (ReferenceEquals(_entity, null))
                {
                    _entity = GetComponentInParent<BoltEntity>();
                }
                return _entity;
            }
        }

        public virtual void Attached()
        {
        }

        public virtual void Detached()
        {
        }

        /// <summary>
        /// Only these three callbacks exist in this stub; Bolt's EntityBehaviour also has
        /// overridable callbacks for control and commands, such as ControlGained, ControlLost,
        /// SimulateController and ExecuteCommand, which a behaviour here cannot override.
        /// </summary>
        public virtual void SimulateOwner()
        {
        }
    }

    public abstract class EntityBehaviour<TState> : EntityBehaviour where TState : IState
    {
        public TState state
        {
            get
            {
                var owner = entity;
                return ReferenceEquals(owner, null) ? default(TState) : (TState)(object)owner.State;
            }
        }
    }

    /// <summary>
    /// This stub's IState has no RemoveCallback, so a callback added with AddCallback stays for the
    /// life of the state, unlike Bolt's IState, which can remove one.
    /// </summary>
    public interface IState
    {
        Animator Animator { get; }
        void AddCallback(string path, PropertyCallbackSimple callback);
        void SetTransforms(NetworkTransform transform, Transform target);
        void SetAnimator(Animator animator);
    }

    /// <summary>
    /// A replicated transform property: the owner's bound transform is sent whenever it moves.
    /// </summary>
    public class NetworkTransform
    {
        internal readonly string Name;
        internal Transform Target;
        internal Vector3? LastPosition;
        internal Quaternion? LastRotation;

        internal NetworkTransform(string name) { Name = name; }

        /// <summary>
        /// A received position and rotation snap straight onto the target here, while Bolt can
        /// smooth a replicated transform by interpolating or extrapolating between updates.
        /// </summary>
        internal void Apply(Vector3 position, Quaternion rotation)
        {
            LastPosition = position;
            LastRotation = rotation;
            if (Target != null)
            {
                Target.localPosition = position;
                Target.localRotation = rotation;
            }
        }
    }

    /// <summary>
    /// Property storage behind the generated state classes. The owner's changes go to every peer;
    /// callbacks run on every peer when a value changes.
    /// </summary>
    public abstract class NetworkState : IState
    {
        internal BoltEntity Entity;
        private readonly Dictionary<string, object> _values = new Dictionary<string, object>();
        private readonly Dictionary<string, List<PropertyCallbackSimple>> _callbacks = new Dictionary<string, List<PropertyCallbackSimple>>();
        internal readonly Dictionary<string, NetworkTransform> Transforms = new Dictionary<string, NetworkTransform>();
        private Animator _animator;

        public Animator Animator { get { return _animator; } }

        public void SetAnimator(Animator animator)
        {
            _animator = animator;
        }

        public void AddCallback(string path, PropertyCallbackSimple callback)
        {
            if (!_callbacks.TryGetValue(path, out var list))
            {
                _callbacks[path] = list = new List<PropertyCallbackSimple>();
            }
            list.Add(callback);
        }

        public void SetTransforms(NetworkTransform transform, Transform target)
        {
            transform.Target = target;
            if (target != null && !Entity.IsOwner && transform.LastPosition.HasValue)
            {
                transform.Apply(transform.LastPosition.Value, transform.LastRotation.Value);
            }
        }

        protected NetworkTransform GetTransform(string name)
        {
            return TransformFor(name);
        }

        internal NetworkTransform TransformFor(string name)
        {
            if (!Transforms.TryGetValue(name, out var transform))
            {
                Transforms[name] = transform = new NetworkTransform(name);
            }
            return transform;
        }

        protected T Get<T>(string name)
        {
            if (_values.TryGetValue(name, out var value) && value is T typed)
            {
                return typed;
            }
            return typeof(T) == typeof(string) ? (T)(object)"" : default(T);
        }

        protected void Set<T>(string name, T value)
        {
            bool changed = !Equals(Get<T>(name), value);
            _values[name] = value;
            if (!changed)
            {
                return;
            }
            if (Entity != null && Entity.Owner && Entity.Announced)
            {
                BoltNetwork.SendState(Entity, name, value);
            }
            Fire(name);
        }

        internal void Apply(string name, object value)
        {
            bool changed = !_values.TryGetValue(name, out var old) || !Equals(old, value);
            _values[name] = value;
            if (changed)
            {
                Fire(name);
            }
        }

        internal void Load(Dictionary<string, object> values)
        {
            foreach (var pair in values)
            {
                _values[pair.Key] = pair.Value;
            }
        }

        internal Dictionary<string, object> Snapshot()
        {
            return new Dictionary<string, object>(_values);
        }

        internal void Fire(string name)
        {
            if (!_callbacks.TryGetValue(name, out var list))
            {
                return;
            }
            foreach (var callback in list.ToArray())
            {
                try
                {
                    callback();
                }
                catch (Exception e)
                {
                    Debug.LogError(e.ToString());
                }
            }
        }
    }
}
