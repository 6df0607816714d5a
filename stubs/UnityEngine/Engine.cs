// Stand-in for the Unity engine's object registry and lifecycle calls (UnityEngine internals).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal sealed class LifeMethods
    {
        private static readonly Dictionary<Type, LifeMethods> s_byType = new Dictionary<Type, LifeMethods>();
        private static readonly Dictionary<(Type, string), MethodInfo> s_byName = new Dictionary<(Type, string), MethodInfo>();

        internal MethodInfo Awake, OnEnable, Start, Update, FixedUpdate, LateUpdate, OnDisable, OnDestroy;
        internal MethodInfo OnTriggerEnter, OnTriggerExit, OnTriggerStay, OnApplicationQuit, OnGUI;

        internal static LifeMethods For(Type type)
        {
            if (!s_byType.TryGetValue(type, out LifeMethods m))
            {
                m = new LifeMethods
                {
                    Awake = Find(type, "Awake", 0),
                    OnEnable = Find(type, "OnEnable", 0),
                    Start = Find(type, "Start", 0),
                    Update = Find(type, "Update", 0),
                    FixedUpdate = Find(type, "FixedUpdate", 0),
                    LateUpdate = Find(type, "LateUpdate", 0),
                    OnDisable = Find(type, "OnDisable", 0),
                    OnDestroy = Find(type, "OnDestroy", 0),
                    OnTriggerEnter = Find(type, "OnTriggerEnter", 1),
                    OnTriggerExit = Find(type, "OnTriggerExit", 1),
                    OnTriggerStay = Find(type, "OnTriggerStay", 1),
                    OnApplicationQuit = Find(type, "OnApplicationQuit", 0),
                    OnGUI = Find(type, "OnGUI", 0),
                };
                s_byType[type] = m;
            }
            return m;
        }

        private static MethodInfo Find(Type type, string name, int parameters)
        {
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (MethodInfo mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (mi.Name == name && mi.GetParameters().Length == parameters && !mi.IsGenericMethodDefinition)
                    {
                        return mi;
                    }
                }
            }
            return null;
        }

        internal static MethodInfo FindMethod(Type type, string name)
        {
            if (!s_byName.TryGetValue((type, name), out MethodInfo m))
            {
                m = Find(type, name, 0) ?? Find(type, name, 1);
                s_byName[(type, name)] = m;
            }
            return m;
        }
    }

    internal static class Engine
    {
        internal static readonly List<GameObject> Objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> Behaviours = new List<MonoBehaviour>();
        internal static readonly List<GameObject> Pending = new List<GameObject>();
        internal static int BuildDepth;
        internal static bool Started;
        private static readonly List<Object> s_destroyNow = new List<Object>();
        private static readonly List<(Object obj, float time)> s_destroyLater = new List<(Object, float)>();

        internal static bool Deferred => BuildDepth > 0 || !Started;

        internal static void Register(GameObject go)
        {
            Objects.Add(go);
        }

        internal static void RegisterComponent(Component c)
        {
            if (c._gameObject._isPrefab)
            {
                return;
            }
            if (c is MonoBehaviour mb)
            {
                mb._life = LifeMethods.For(mb.GetType());
                Behaviours.Add(mb);
            }
            c.OnRegister();
        }

        internal static void UnregisterComponent(Component c)
        {
            if (c is MonoBehaviour mb)
            {
                Behaviours.Remove(mb);
            }
            c.OnUnregister();
        }

        internal static void MakePrefab(GameObject go)
        {
            go._isPrefab = true;
            Objects.Remove(go);
            Pending.Remove(go);
            foreach (Component c in go._components)
            {
                UnregisterComponent(c);
            }
            foreach (Transform child in go._transform._children)
            {
                MakePrefab(child._gameObject);
            }
        }

        internal static IEnumerable<Object> FindAll(Type type, bool includeInactive)
        {
            if (typeof(GameObject).IsAssignableFrom(type))
            {
                foreach (GameObject go in Objects.ToArray())
                {
                    if (!go._destroyed && (includeInactive || go.activeInHierarchy))
                    {
                        yield return go;
                    }
                }
                yield break;
            }
            foreach (GameObject go in Objects.ToArray())
            {
                if (go._destroyed || !includeInactive && !go.activeInHierarchy)
                {
                    continue;
                }
                foreach (Component c in go._components.ToArray())
                {
                    if (!c._destroyed && type.IsInstanceOfType(c))
                    {
                        yield return c;
                    }
                }
            }
        }

        internal static object Call(MonoBehaviour mb, MethodInfo m, object arg = null)
        {
            if (m == null)
            {
                return null;
            }
            try
            {
                object r = m.Invoke(mb, arg == null ? null : new[] { arg });
                // Any method called here that returns an IEnumerator is started as a coroutine,
                // Update, Awake and invoked methods included, while Unity allows only some
                // messages such as Start to be coroutines.
                if (r is IEnumerator e && !mb._destroyed)
                {
                    mb.StartCoroutine(e);
                }
                return r;
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
            }
            catch (ArgumentException e)
            {
                Debug.LogException(e);
            }
            return null;
        }

        internal static void Activate(GameObject go)
        {
            if (Deferred)
            {
                Pending.Add(go);
                return;
            }
            if (!go.activeInHierarchy)
            {
                return;
            }
            foreach (Component c in go._components.ToArray())
            {
                if (c is MonoBehaviour mb)
                {
                    ActivateComponent(mb);
                }
            }
            foreach (Transform child in go._transform._children.ToArray())
            {
                if (child._gameObject._activeSelf)
                {
                    Activate(child._gameObject);
                }
            }
        }

        internal static void ActivateComponent(Behaviour b)
        {
            if (!(b is MonoBehaviour mb))
            {
                return;
            }
            if (Deferred)
            {
                Pending.Add(mb._gameObject);
                return;
            }
            if (mb._destroyed || !mb._gameObject.activeInHierarchy)
            {
                return;
            }
            if (!mb._awoken)
            {
                mb._awoken = true;
                Call(mb, mb._life?.Awake);
            }
            if (!mb._destroyed && mb._enabled && !mb._onEnabled && mb._gameObject.activeInHierarchy)
            {
                mb._onEnabled = true;
                Call(mb, mb._life?.OnEnable);
            }
        }

        internal static void DisableComponent(MonoBehaviour mb)
        {
            if (mb._onEnabled)
            {
                mb._onEnabled = false;
                Call(mb, mb._life?.OnDisable);
            }
        }

        internal static void Deactivate(GameObject go)
        {
            foreach (Component c in go._components.ToArray())
            {
                if (c is MonoBehaviour mb)
                {
                    DisableComponent(mb);
                    Coroutines.StopAll(mb);
                }
            }
            foreach (Transform child in go._transform._children.ToArray())
            {
                Deactivate(child._gameObject);
            }
        }

        internal static void RunPending()
        {
            if (Deferred || Pending.Count == 0)
            {
                return;
            }
            GameObject[] pending = Pending.ToArray();
            Pending.Clear();
            foreach (GameObject go in pending)
            {
                if (!go._destroyed && !go._isPrefab)
                {
                    Activate(go);
                }
            }
        }

        internal static void RunStarts()
        {
            foreach (MonoBehaviour mb in Behaviours.ToArray())
            {
                if (!mb._started && mb._onEnabled && !mb._destroyed)
                {
                    mb._started = true;
                    Call(mb, mb._life.Start);
                }
            }
        }

        internal static void RunPhase(int phase)
        {
            foreach (MonoBehaviour mb in Behaviours.ToArray())
            {
                if (!mb._started || !mb._onEnabled || mb._destroyed)
                {
                    continue;
                }
                MethodInfo m = phase == 0 ? mb._life.FixedUpdate : phase == 1 ? mb._life.Update : mb._life.LateUpdate;
                if (m != null)
                {
                    Call(mb, m);
                }
            }
        }

        internal static void RunGUI()
        {
            List<KeyCode> keys = null;
            foreach (MonoBehaviour mb in Behaviours.ToArray())
            {
                if (mb._life.OnGUI == null || !mb._onEnabled || mb._destroyed)
                {
                    continue;
                }
                if (keys == null)
                {
                    keys = new List<KeyCode>();
                    foreach (KeyCode k in Input.KeysDownThisFrame)
                    {
                        if (k < KeyCode.Mouse0)
                        {
                            keys.Add(k);
                        }
                    }
                }
                // Each enabled behaviour gets one KeyDown per key pressed this frame, keys at or
                // beyond KeyCode.Mouse0 skipped, then one Repaint; Unity also sends Layout, KeyUp
                // and mouse events, which this stub never produces.
                foreach (KeyCode k in keys)
                {
                    if (mb._onEnabled && !mb._destroyed)
                    {
                        Event.current = new Event { type = EventType.KeyDown, keyCode = k };
                        Call(mb, mb._life.OnGUI);
                    }
                }
                if (mb._onEnabled && !mb._destroyed)
                {
                    Event.current = new Event { type = EventType.Repaint };
                    Call(mb, mb._life.OnGUI);
                }
            }
        }

        internal static void ScheduleDestroy(Object obj, float t)
        {
            if (t <= 0f)
            {
                s_destroyNow.Add(obj);
            }
            else
            {
                s_destroyLater.Add((obj, Time.time + t));
            }
        }

        internal static void ProcessDestroys()
        {
            for (int i = s_destroyLater.Count - 1; i >= 0; i--)
            {
                if (Time.time >= s_destroyLater[i].time)
                {
                    s_destroyNow.Add(s_destroyLater[i].obj);
                    s_destroyLater.RemoveAt(i);
                }
            }
            while (s_destroyNow.Count > 0)
            {
                Object[] batch = s_destroyNow.ToArray();
                s_destroyNow.Clear();
                foreach (Object o in batch)
                {
                    if (!o._destroyed)
                    {
                        DestroyNow(o);
                    }
                }
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj is GameObject go)
            {
                if (go.activeInHierarchy)
                {
                    Deactivate(go);
                }
                DestroyTree(go);
                go._transform._parent?._children.Remove(go._transform);
                go._transform._parent = null;
            }
            else if (obj is Transform)
            {
                Debug.LogError("Can't destroy Transform component of '" + obj.name + "'.");
            }
            else if (obj is Component c)
            {
                if (c is MonoBehaviour mb)
                {
                    DisableComponent(mb);
                    if (mb._awoken)
                    {
                        Call(mb, mb._life?.OnDestroy);
                    }
                    Coroutines.StopAll(mb);
                    Invokes.Cancel(mb, null);
                }
                c._destroyed = true;
                c._gameObject?._components.Remove(c);
                UnregisterComponent(c);
            }
            else
            {
                obj._destroyed = true;
            }
        }

        private static void DestroyTree(GameObject go)
        {
            foreach (Transform child in go._transform._children.ToArray())
            {
                DestroyTree(child._gameObject);
            }
            foreach (Component c in go._components.ToArray())
            {
                if (c is MonoBehaviour mb)
                {
                    if (mb._awoken)
                    {
                        Call(mb, mb._life?.OnDestroy);
                    }
                    Coroutines.StopAll(mb);
                    Invokes.Cancel(mb, null);
                }
                c._destroyed = true;
                UnregisterComponent(c);
            }
            go._destroyed = true;
            Objects.Remove(go);
        }

        internal static void Quit()
        {
            foreach (MonoBehaviour mb in Behaviours.ToArray())
            {
                if (!mb._destroyed && mb._life.OnApplicationQuit != null)
                {
                    Call(mb, mb._life.OnApplicationQuit);
                }
            }
        }
    }

    internal static class Invokes
    {
        private sealed class Entry
        {
            internal MonoBehaviour Owner;
            internal string Name;
            internal float Time;
            internal float Rate;
            internal bool Done;
        }

        private static readonly List<Entry> s_entries = new List<Entry>();

        internal static void Add(MonoBehaviour owner, string name, float delay, float rate)
        {
            s_entries.Add(new Entry { Owner = owner, Name = name, Time = UnityEngine.Time.time + Math.Max(0f, delay), Rate = rate });
        }

        internal static void Cancel(MonoBehaviour owner, string name)
        {
            foreach (Entry e in s_entries)
            {
                if (e.Owner == (object)owner && (name == null || e.Name == name))
                {
                    e.Done = true;
                }
            }
            s_entries.RemoveAll(e => e.Done);
        }

        internal static bool IsInvoking(MonoBehaviour owner, string name)
        {
            foreach (Entry e in s_entries)
            {
                if (!e.Done && e.Owner == (object)owner && (name == null || e.Name == name))
                {
                    return true;
                }
            }
            return false;
        }

        internal static void Run()
        {
            foreach (Entry e in s_entries.ToArray())
            {
                if (e.Done)
                {
                    continue;
                }
                if (e.Owner._destroyed)
                {
                    e.Done = true;
                    continue;
                }
                if (UnityEngine.Time.time < e.Time)
                {
                    continue;
                }
                // A rate of zero or less makes a repeating invoke fire once and end, while Unity
                // rejects such a repeat rate with an exception.
                if (e.Rate > 0f)
                {
                    e.Time += e.Rate;
                }
                else
                {
                    e.Done = true;
                }
                MethodInfo m = LifeMethods.FindMethod(e.Owner.GetType(), e.Name);
                if (m == null)
                {
                    Debug.LogError($"Trying to Invoke method: {e.Owner.GetType().Name}.{e.Name} couldn't be called.");
                    e.Done = true;
                    continue;
                }
                Engine.Call(e.Owner, m);
            }
            s_entries.RemoveAll(e => e.Done);
        }
    }
}
