// Stand-in for the Unity engine's MonoBehaviour (UnityEngine).
using System;
using System.Collections;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool _awoken;
        [NonSerialized] internal bool _onEnabled;
        [NonSerialized] internal bool _started;
        [NonSerialized] internal LifeMethods _life;

        public Coroutine StartCoroutine(IEnumerator routine) => Coroutines.Start(this, routine, null);

        public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);

        public Coroutine StartCoroutine(string methodName, object value)
        {
            MethodInfo m = LifeMethods.FindMethod(GetType(), methodName);
            if (m == null)
            {
                Debug.LogError($"Coroutine '{methodName}' couldn't be started: no such method on {GetType().Name}");
                return null;
            }
            object[] args = m.GetParameters().Length == 0 ? null : new[] { value };
            return Coroutines.Start(this, (IEnumerator)m.Invoke(this, args), methodName);
        }

        public void StopCoroutine(IEnumerator routine) => Coroutines.Stop(this, routine);

        public void StopCoroutine(string methodName) => Coroutines.Stop(this, methodName);

        public void StopAllCoroutines() => Coroutines.StopAll(this);

        public void Invoke(string methodName, float time) => Invokes.Add(this, methodName, time, -1f);

        public void InvokeRepeating(string methodName, float time, float repeatRate) => Invokes.Add(this, methodName, time, repeatRate);

        /// <summary>
        /// Only the no-argument CancelInvoke exists here; Unity also has CancelInvoke(string) to
        /// cancel one method's pending calls.
        /// </summary>
        public void CancelInvoke() => Invokes.Cancel(this, null);

        public bool IsInvoking(string methodName) => Invokes.IsInvoking(this, methodName);
    }
}
