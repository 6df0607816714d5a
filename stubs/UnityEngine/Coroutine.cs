// Stand-in for the Unity engine's coroutines and yield instructions (UnityEngine).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour _owner;
        internal IEnumerator _routine;
        internal string _methodName;
        internal readonly Stack<IEnumerator> _stack = new Stack<IEnumerator>();
        internal bool _done;
        internal int _kind;
        internal int _frame;
        internal float _until;
        internal Coroutine _waitFor;
        internal AsyncOperation _op;

        internal Coroutine()
        {
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float _seconds;

        public WaitForSeconds(float seconds)
        {
            _seconds = seconds;
        }
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }

        public object Current => null;

        public bool MoveNext() => keepWaiting;

        public virtual void Reset()
        {
        }
    }

    public sealed class WaitForSecondsRealtime : CustomYieldInstruction
    {
        private float _until = -1f;

        public WaitForSecondsRealtime(float time)
        {
            waitTime = time;
        }

        /// <summary>
        /// Private and read-only here, while Unity exposes waitTime as a public settable property.
        /// </summary>
        private float waitTime { get; }

        public override bool keepWaiting
        {
            get
            {
                if (_until < 0f)
                {
                    _until = Time.realtimeSinceStartup + waitTime;
                }
                if (Time.realtimeSinceStartup < _until)
                {
                    return true;
                }
                _until = -1f;
                return false;
            }
        }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        private readonly Func<bool> _predicate;

        public WaitUntil(Func<bool> predicate)
        {
            _predicate = predicate;
        }

        public override bool keepWaiting => !_predicate();
    }

    internal static class Coroutines
    {
        private const int NextFrame = 0;
        private const int Seconds = 1;
        private const int OtherCoroutine = 2;
        private const int Operation = 3;

        private static readonly List<Coroutine> s_running = new List<Coroutine>();

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null)
            {
                return null;
            }
            if (owner._destroyed || !owner._gameObject.activeInHierarchy)
            {
                Debug.LogError($"Coroutine couldn't be started because the the game object '{owner.name}' is inactive!");
                return null;
            }
            var co = new Coroutine { _owner = owner, _routine = routine, _methodName = methodName };
            co._stack.Push(routine);
            Advance(co);
            if (!co._done)
            {
                s_running.Add(co);
            }
            return co;
        }

        private static void Advance(Coroutine co)
        {
            while (!co._done)
            {
                if (co._stack.Count == 0)
                {
                    co._done = true;
                    return;
                }
                IEnumerator top = co._stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    co._done = true;
                    return;
                }
                if (co._done)
                {
                    return;
                }
                if (!moved)
                {
                    co._stack.Pop();
                    continue;
                }
                object y = top.Current;
                co._frame = Time.frameCount;
                switch (y)
                {
                    case null:
                        co._kind = NextFrame;
                        return;
                    case WaitForSeconds w:
                        co._kind = Seconds;
                        co._until = Time.time + w._seconds;
                        return;
                    case Coroutine other:
                        co._kind = OtherCoroutine;
                        co._waitFor = other;
                        return;
                    case AsyncOperation op:
                        co._kind = Operation;
                        co._op = op;
                        return;
                    case IEnumerator nested:
                        co._stack.Push(nested);
                        continue;
                    default:
                        co._kind = NextFrame;
                        return;
                }
            }
        }

        private static bool Ready(Coroutine co)
        {
            switch (co._kind)
            {
                case NextFrame:
                    return Time.frameCount > co._frame;
                case Seconds:
                    return Time.frameCount > co._frame && Time.time >= co._until - 1e-4f;
                case OtherCoroutine:
                    return co._waitFor == null || co._waitFor._done;
                case Operation:
                    return co._op == null || co._op.isDone;
                default:
                    return false;
            }
        }

        internal static void Run()
        {
            if (s_running.Count == 0)
            {
                return;
            }
            foreach (Coroutine co in s_running.ToArray())
            {
                if (co._done)
                {
                    continue;
                }
                if (co._owner._destroyed || !co._owner._gameObject.activeInHierarchy)
                {
                    co._done = true;
                    continue;
                }
                if (Ready(co))
                {
                    Advance(co);
                }
            }
            s_running.RemoveAll(c => c._done);
        }

        internal static void Stop(MonoBehaviour owner, IEnumerator routine)
        {
            foreach (Coroutine co in s_running)
            {
                if (co._owner == (object)owner && co._routine == routine)
                {
                    co._done = true;
                }
            }
        }

        internal static void Stop(MonoBehaviour owner, string methodName)
        {
            foreach (Coroutine co in s_running)
            {
                if (co._owner == (object)owner && co._methodName == methodName)
                {
                    co._done = true;
                }
            }
        }

        internal static void StopAll(MonoBehaviour owner)
        {
            foreach (Coroutine co in s_running)
            {
                if (co._owner == (object)owner)
                {
                    co._done = true;
                }
            }
        }
    }
}
