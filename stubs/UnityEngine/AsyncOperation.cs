// Stand-in for the Unity engine's AsyncOperation (UnityEngine).
using System;

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        private Action<AsyncOperation> _completed;
        private readonly Func<bool> _poll;
        private bool _isDone;

        internal AsyncOperation()
        {
        }

        internal AsyncOperation(Func<bool> poll)
        {
            _poll = poll;
        }

        public bool isDone => _isDone || _poll != null && _poll();

        public float progress => isDone ? 1f : 0f;

        public bool allowSceneActivation { get; set; } = true;

        public event Action<AsyncOperation> completed
        {
            add
            {
                if (isDone)
                {
                    value(this);
                }
                else
                {
                    _completed += value;
                }
            }
            remove => _completed -= value;
        }

        internal void Complete()
        {
            _isDone = true;
            _completed?.Invoke(this);
        }
    }
}
