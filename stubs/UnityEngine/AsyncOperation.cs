// Stand-in for the Unity engine's AsyncOperation (UnityEngine).
using System;

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        private Action<AsyncOperation> _completed;

        public bool isDone { get; private set; }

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
            isDone = true;
            _completed?.Invoke(this);
        }
    }
}
