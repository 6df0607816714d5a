// Stand-in for the Unity engine's ScriptableObject (UnityEngine).
using System;
using System.Reflection;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));

        public static ScriptableObject CreateInstance(Type type)
        {
            // A type that is not a ScriptableObject makes this cast throw, whereas Unity logs an
            // error and returns null.
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            so.name = "";
            Placeholders.Fill(so);
            so.CallHook("Awake");
            so.CallHook("OnEnable");
            return so;
        }

        internal void CallHook(string method)
        {
            for (Type t = GetType(); t != null && t != typeof(ScriptableObject); t = t.BaseType)
            {
                MethodInfo m = t.GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                if (m != null)
                {
                    try
                    {
                        m.Invoke(this, null);
                    }
                    catch (TargetInvocationException e)
                    {
                        Debug.LogException(e.InnerException ?? e);
                    }
                    return;
                }
            }
        }
    }
}
