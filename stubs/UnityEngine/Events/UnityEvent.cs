// Stand-in for the Unity engine's UnityEvent and UnityAction (UnityEngine.Events).
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    [Serializable]
    public abstract class UnityEventBase
    {
        internal readonly List<Delegate> _listeners = new List<Delegate>();

        public void RemoveAllListeners() => _listeners.Clear();
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => _listeners.Add(call);

        public void RemoveListener(UnityAction call) => _listeners.Remove(call);

        public void Invoke()
        {
            foreach (Delegate d in _listeners.ToArray())
            {
                try
                {
                    ((UnityAction)d)();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }
    }

    /// <summary>
    /// Unlike Unity's UnityEvent&lt;T0&gt;, this one has no RemoveListener, so a listener stays
    /// until RemoveAllListeners.
    /// </summary>
    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => _listeners.Add(call);

        public void Invoke(T0 arg0)
        {
            foreach (Delegate d in _listeners.ToArray())
            {
                try
                {
                    ((UnityAction<T0>)d)(arg0);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }
    }
}
