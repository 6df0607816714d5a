// Stand-in for the Unity engine's AsyncOperation: what a coroutine yields to wait for a background job (UnityEngine).
using System;

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        private readonly Func<bool> _poll;

        internal AsyncOperation(Func<bool> poll)
        {
            _poll = poll;
        }

        public bool isDone => _poll();
    }
}
