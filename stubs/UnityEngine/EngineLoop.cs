// Stand-in for the Unity engine's player loop: the driver the start program calls once per frame (UnityEngine).
using System;

namespace UnityEngine
{
    public static class EngineLoop
    {
        public static float FrameStep = 1f / 50f;

        public static event Action BeforeFrame;

        public static event Action AfterFrame;

        internal static event Action EngineTick;

        public static void Frame()
        {
            if (!Engine.Started)
            {
                Engine.Started = true;
                Engine.RunPending();
            }
            Time.BeginFrame(FrameStep);
            Input.BeginFrame();
            Raise(BeforeFrame);
            Engine.RunPending();
            Engine.RunStarts();
            Engine.RunPhase(0);
            Engine.RunPhase(1);
            Raise(EngineTick);
            Invokes.Run();
            Coroutines.Run();
            Engine.RunPhase(2);
            // Triggers are updated once per frame here; Unity handles trigger events in its fixed
            // physics step, which may run zero or several times in one frame.
            Physics.UpdateTriggers();
            Engine.RunGUI();
            Engine.ProcessDestroys();
            SceneManagement.SceneManager.ProcessPendingLoad();
            Raise(AfterFrame);
        }

        public static GameObject MakePrefab(GameObject root)
        {
            Engine.MakePrefab(root);
            return root;
        }

        private static void Raise(Action a)
        {
            if (a == null)
            {
                return;
            }
            foreach (Action h in a.GetInvocationList())
            {
                try
                {
                    h();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }
    }
}
