// Stand-in for Photon Bolt's global callbacks and events (GlobalEventListener base, Event base, Photon.Bolt.Events dispatch).
using System;
using System.Collections.Generic;
using UdpKit;
using UnityEngine;

namespace Photon.Bolt
{
    /// <summary>
    /// Receives Bolt's global callbacks while enabled. The generated GlobalEventListener adds OnEvent for each event.
    /// </summary>
    public abstract class GlobalEventListenerBase : MonoBehaviour
    {
        protected void OnEnable()
        {
            BoltNetwork.AddGlobalEventListener(this);
        }

        protected void OnDisable()
        {
            BoltNetwork.RemoveGlobalEventListener(this);
        }

        public virtual void BoltStartBegin() { }
        public virtual void BoltStartDone() { }
        public virtual void BoltShutdownBegin(AddCallback registerDoneCallback, UdpConnectionDisconnectReason disconnectReason) { }
        public virtual void ConnectRequest(UdpEndPoint endpoint, IProtocolToken token) { }
        public virtual void ConnectRefused(UdpEndPoint endpoint, IProtocolToken token) { }
        public virtual void Connected(BoltConnection connection) { }
        public virtual void Disconnected(BoltConnection connection) { }
        public virtual void EntityAttached(BoltEntity entity) { }
        public virtual void EntityDetached(BoltEntity entity) { }
        public virtual void SceneLoadLocalBegin(string scene, IProtocolToken token) { }
        /// <summary>
        /// This listener has no SceneLoadRemoteDone callback, unlike Bolt, which also tells the
        /// server when each client has finished loading a scene.
        /// </summary>
        public virtual void SceneLoadLocalDone(string scene, IProtocolToken token) { }
        public virtual void SessionListUpdated(Map<Guid, UdpSession> sessionList) { }
        public virtual void SessionCreatedOrUpdated(UdpSession session) { }
        public virtual void SessionCreationFailed(UdpSession session, UdpSessionError errorReason) { }
        public virtual void SessionConnectFailed(UdpSession session, IProtocolToken token, UdpSessionError error) { }
    }

    /// <summary>
    /// Base of the generated events: named property values, a target, and Send.
    /// </summary>
    public abstract class Event
    {
        internal GlobalTargets Targets;
        internal Dictionary<string, object> Values = new Dictionary<string, object>();

        protected static TEvent Create<TEvent>(GlobalTargets targets) where TEvent : Event, new()
        {
            return new TEvent { Targets = targets };
        }

        protected T Get<T>(string name)
        {
            if (Values.TryGetValue(name, out var value) && value is T typed)
            {
                return typed;
            }
            return typeof(T) == typeof(string) ? (T)(object)"" : default(T);
        }

        protected void Set<T>(string name, T value)
        {
            Values[name] = value;
        }

        protected abstract void Dispatch(object listener);

        internal void DispatchTo(object listener)
        {
            Dispatch(listener);
        }

        public void Send()
        {
            BoltNetwork.SendEvent(this);
        }
    }
}

namespace Photon.Bolt.Events
{
    internal static class EventDispatcher
    {
        /// <summary>
        /// Hands an event to every global listener; a listener that throws is logged and skipped.
        /// </summary>
        public static void Raise(Event evnt, IEnumerable<GlobalEventListenerBase> listeners)
        {
            foreach (var listener in listeners)
            {
                try
                {
                    evnt.DispatchTo(listener);
                }
                catch (Exception e)
                {
                    Debug.LogError(e.ToString());
                }
            }
        }
    }
}
