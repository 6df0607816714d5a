// Stand-in for the Unity engine's SceneManager and Scene (UnityEngine.SceneManagement).
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single = 0,
        Additive = 1,
    }

    public struct Scene : IEquatable<Scene>
    {
        internal int _handle;

        public string name => SceneManager.NameOf(_handle);

        public int buildIndex => _handle - 1;

        public bool isLoaded => _handle != 0 && SceneManager.IsLoaded(_handle);

        public bool IsValid() => _handle != 0;

        public GameObject[] GetRootGameObjects()
        {
            var list = new List<GameObject>();
            foreach (GameObject go in Engine.Objects)
            {
                if (go._transform._parent == null && SceneManager.SceneOf(go)._handle == _handle)
                {
                    list.Add(go);
                }
            }
            return list.ToArray();
        }

        public static bool operator ==(Scene a, Scene b) => a._handle == b._handle;
        public static bool operator !=(Scene a, Scene b) => a._handle != b._handle;
        public bool Equals(Scene other) => _handle == other._handle;
        public override bool Equals(object obj) => obj is Scene s && Equals(s);
        public override int GetHashCode() => _handle;
    }

    public static class SceneManager
    {
        private static readonly List<(string name, Action build)> s_scenes = new List<(string, Action)>();
        private static readonly List<int> s_loaded = new List<int>();
        private static readonly Dictionary<GameObject, int> s_sceneOf = new Dictionary<GameObject, int>();
        private static int s_active;
        private static readonly List<(int handle, LoadSceneMode mode, AsyncOperation op)> s_pending = new List<(int, LoadSceneMode, AsyncOperation)>();

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        public static event UnityAction<Scene> sceneUnloaded;

        public static int sceneCountInBuildSettings => s_scenes.Count;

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

        internal static string NameOf(int handle) => handle == -1 ? "DontDestroyOnLoad" : handle >= 1 && handle <= s_scenes.Count ? s_scenes[handle - 1].name : "";

        internal static bool IsLoaded(int handle) => s_loaded.Contains(handle);

        internal static Scene SceneOf(GameObject go)
        {
            GameObject root = go._transform.root._gameObject;
            if (root._dontDestroyOnLoad)
            {
                return new Scene { _handle = -1 };
            }
            return new Scene { _handle = s_sceneOf.TryGetValue(root, out int h) ? h : s_active };
        }

        public static Scene GetActiveScene() => new Scene { _handle = s_active };

        public static Scene GetSceneByName(string name) => new Scene { _handle = Handle(name) };

        public static bool SetActiveScene(Scene scene)
        {
            if (!s_loaded.Contains(scene._handle))
            {
                return false;
            }
            s_active = scene._handle;
            return true;
        }

        private static int Handle(string name)
        {
            int i = s_scenes.FindIndex(s => s.name == name);
            if (i < 0)
            {
                i = s_scenes.FindIndex(s => s.name.EndsWith("/" + name, StringComparison.Ordinal));
            }
            return i + 1;
        }

        public static void LoadScene(string sceneName) => LoadScene(sceneName, LoadSceneMode.Single);

        public static void LoadScene(int sceneBuildIndex) => Queue(sceneBuildIndex + 1, LoadSceneMode.Single, sceneBuildIndex.ToString());

        public static void LoadScene(string sceneName, LoadSceneMode mode) => Queue(Handle(sceneName), mode, sceneName);

        public static AsyncOperation LoadSceneAsync(string sceneName) => LoadSceneAsync(sceneName, LoadSceneMode.Single);

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode) => Queue(Handle(sceneName), mode, sceneName);

        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) => Queue(sceneBuildIndex + 1, LoadSceneMode.Single, sceneBuildIndex.ToString());

        private static AsyncOperation Queue(int handle, LoadSceneMode mode, string what)
        {
            if (handle < 1 || handle > s_scenes.Count)
            {
                Debug.LogError($"Scene '{what}' couldn't be loaded because it has not been added to the build settings");
                return null;
            }
            var op = new AsyncOperation();
            s_pending.Add((handle, mode, op));
            return op;
        }

        internal static void ProcessPendingLoad()
        {
            while (s_pending.Count > 0)
            {
                var (handle, mode, op) = s_pending[0];
                s_pending.RemoveAt(0);
                Load(handle, mode);
                op.Complete();
            }
        }

        private static void Load(int handle, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Single)
            {
                foreach (GameObject go in Engine.Objects.ToArray())
                {
                    if (!go._destroyed && go._transform._parent == null && !go._dontDestroyOnLoad)
                    {
                        Engine.DestroyNow(go);
                    }
                }
                int[] old = s_loaded.ToArray();
                s_loaded.Clear();
                s_sceneOf.Clear();
                foreach (int h in old)
                {
                    sceneUnloaded?.Invoke(new Scene { _handle = h });
                }
                s_active = handle;
            }
            s_loaded.Add(handle);
            int before = Engine.Objects.Count;
            var existing = new HashSet<GameObject>(Engine.Objects);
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
            foreach (GameObject go in Engine.Objects)
            {
                if (!existing.Contains(go) && go._transform._parent == null && !go._dontDestroyOnLoad)
                {
                    s_sceneOf[go] = handle;
                }
            }
            Time.LevelLoaded();
            Engine.RunPending();
            UnityAction<Scene, LoadSceneMode> handler = sceneLoaded;
            if (handler != null)
            {
                foreach (UnityAction<Scene, LoadSceneMode> h in handler.GetInvocationList())
                {
                    try
                    {
                        h(new Scene { _handle = handle }, mode);
                    }
                    catch (Exception e)
                    {
                        Debug.LogException(e);
                    }
                }
            }
        }
    }
}
