// Stand-in for the Unity engine's SceneManager and Scene: scenes built by registered builders (UnityEngine.SceneManagement).
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single = 0,
    }

    public struct Scene
    {
        internal int _handle;

        public string name => SceneManager.NameOf(_handle);
    }

    public static class SceneManager
    {
        private static readonly List<(string name, Action build)> s_scenes = new List<(string, Action)>();
        private static readonly List<int> s_pending = new List<int>();
        private static int s_active;

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        /// <summary>
        /// Unity has no such call. Here a scene exists only once it is registered, and loading it
        /// runs its build action; registering the same name again replaces the earlier action.
        /// </summary>
        public static void RegisterScene(string name, Action build)
        {
            int i = s_scenes.FindIndex(s => s.name == name);
            if (i >= 0)
            {
                s_scenes[i] = (name, build);
            }
            else
            {
                s_scenes.Add((name, build));
            }
        }

        internal static string NameOf(int handle) => handle >= 1 && handle <= s_scenes.Count ? s_scenes[handle - 1].name : "";

        public static Scene GetActiveScene() => new Scene { _handle = s_active };

        public static void LoadScene(string sceneName)
        {
            int handle = s_scenes.FindIndex(s => s.name == sceneName) + 1;
            if (handle == 0)
            {
                Debug.LogError($"Scene '{sceneName}' couldn't be loaded because it has not been added to the build settings");
                return;
            }
            s_pending.Add(handle);
        }

        internal static void ProcessPendingLoad()
        {
            while (s_pending.Count > 0)
            {
                int handle = s_pending[0];
                s_pending.RemoveAt(0);
                Load(handle);
            }
        }

        private static void Load(int handle)
        {
            foreach (GameObject go in Engine.Objects.ToArray())
            {
                if (!go._destroyed && go._transform._parent == null && !go._dontDestroyOnLoad)
                {
                    Engine.DestroyNow(go);
                }
            }
            s_active = handle;
            Engine.BuildDepth++;
            try
            {
                s_scenes[handle - 1].build?.Invoke();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            finally
            {
                Engine.BuildDepth--;
            }
            Engine.RunPending();
            UnityAction<Scene, LoadSceneMode> handler = sceneLoaded;
            if (handler == null)
            {
                return;
            }
            foreach (UnityAction<Scene, LoadSceneMode> h in handler.GetInvocationList())
            {
                try
                {
                    h(new Scene { _handle = handle }, LoadSceneMode.Single);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }
    }
}
