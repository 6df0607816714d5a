// Stand-in for the Unity engine's object copying behind Object.Instantiate (UnityEngine internals).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Cloner
    {
        private static readonly Dictionary<Type, FieldInfo[]> s_fields = new Dictionary<Type, FieldInfo[]>();
        private static readonly object Skip = new object();

        internal static Object Clone(Object original, Transform parent, bool worldSpace, (Vector3 position, Quaternion rotation)? placement)
        {
            if (Object.IsNull(original))
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            if (!(original is GameObject) && !(original is Component))
            {
                Object copy = (Object)Create(original.GetType());
                map[original] = copy;
                CopyFields(original, copy, map);
                copy.name = original.name + "(Clone)";
                (copy as ScriptableObject)?.CallHook("Awake");
                (copy as ScriptableObject)?.CallHook("OnEnable");
                return copy;
            }
            GameObject src = original as GameObject ?? ((Component)original)._gameObject;
            GameObject root = CopyTree(src, map);
            foreach (KeyValuePair<object, object> pair in new List<KeyValuePair<object, object>>(map))
            {
                if (pair.Key is Component c)
                {
                    CopyFields(c, pair.Value, map);
                }
            }
            root.name = src.name + "(Clone)";
            Transform t = root._transform;
            Transform st = src._transform;
            if (parent != null)
            {
                t._parent = parent;
                parent._children.Add(t);
                if (parent._gameObject._isPrefab)
                {
                    Engine.MakePrefab(root);
                }
            }
            if (placement.HasValue)
            {
                t.position = placement.Value.position;
                t.rotation = placement.Value.rotation;
            }
            else if (parent == null || worldSpace)
            {
                t.position = st.position;
                t.rotation = st.rotation;
            }
            if (!root._isPrefab && root.activeInHierarchy)
            {
                Engine.Activate(root);
            }
            return map[original] as Object;
        }

        private static GameObject CopyTree(GameObject src, Dictionary<object, object> map)
        {
            var t = (Transform)Create(src._transform.GetType());
            var go = new GameObject(src.name, t)
            {
                _activeSelf = src._activeSelf,
                _tag = src._tag,
                _layer = src._layer,
            };
            map[src] = go;
            map[src._transform] = t;
            Engine.Register(go);
            foreach (Component c in src._components)
            {
                if (c is Transform || c._destroyed)
                {
                    continue;
                }
                var copy = (Component)Create(c.GetType());
                map[c] = copy;
                go.AttachComponent(copy);
            }
            foreach (Transform child in src._transform._children)
            {
                GameObject cc = CopyTree(child._gameObject, map);
                cc._transform._parent = t;
                t._children.Add(cc._transform);
            }
            return go;
        }

        private static object Create(Type type)
        {
            if (type.IsValueType)
            {
                return Activator.CreateInstance(type);
            }
            ConstructorInfo ctor = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            return ctor != null ? ctor.Invoke(null) : RuntimeHelpers.GetUninitializedObject(type);
        }

        internal static FieldInfo[] SerializedFields(Type type)
        {
            if (s_fields.TryGetValue(type, out FieldInfo[] fields))
            {
                return fields;
            }
            var list = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(object) && t != typeof(Object); t = t.BaseType)
            {
                bool engine = t.Assembly == typeof(Object).Assembly;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if ((f.Attributes & FieldAttributes.NotSerialized) != 0 || f.IsInitOnly && !engine)
                    {
                        continue;
                    }
                    if (engine || f.IsPublic || f.IsDefined(typeof(SerializeField), false))
                    {
                        list.Add(f);
                    }
                }
            }
            fields = list.ToArray();
            s_fields[type] = fields;
            return fields;
        }

        private static void CopyFields(object src, object dst, Dictionary<object, object> map)
        {
            foreach (FieldInfo f in SerializedFields(src.GetType()))
            {
                object v = CopyValue(f.GetValue(src), f.FieldType, map, 0);
                if (v == Skip)
                {
                    continue;
                }
                if (f.IsInitOnly)
                {
                    CopyInto(f.GetValue(dst), v);
                }
                else
                {
                    f.SetValue(dst, v);
                }
            }
        }

        private static void CopyInto(object target, object value)
        {
            if (target is IList tl && value is IList vl && !(target is Array))
            {
                tl.Clear();
                foreach (object o in vl)
                {
                    tl.Add(o);
                }
            }
        }

        private static object CopyValue(object v, Type declared, Dictionary<object, object> map, int depth)
        {
            if (v == null)
            {
                return null;
            }
            Type type = v.GetType();
            if (type.IsPrimitive || type.IsEnum || v is string || v is decimal)
            {
                return v;
            }
            if (v is Object o)
            {
                return map.TryGetValue(o, out object mapped) ? mapped : o;
            }
            if (depth > 10)
            {
                return Skip;
            }
            if (type.IsValueType)
            {
                if (type.Assembly == typeof(Object).Assembly || type.IsPrimitive || (type.Namespace ?? "").StartsWith("System", StringComparison.Ordinal))
                {
                    return v;
                }
                object boxed = Create(type);
                CopyFields(v, boxed, map);
                return boxed;
            }
            // Delegates are copied here, with any target that was cloned replaced by its clone,
            // while Unity does not serialize delegates, so its clones do not carry them over.
            if (v is Delegate d)
            {
                Delegate result = null;
                foreach (Delegate part in d.GetInvocationList())
                {
                    Delegate copy = part;
                    if (part.Target != null && map.TryGetValue(part.Target, out object newTarget))
                    {
                        copy = Delegate.CreateDelegate(part.GetType(), newTarget, part.Method);
                    }
                    result = Delegate.Combine(result, copy);
                }
                return result;
            }
            // Arrays and lists nested inside other arrays or lists are copied element by element
            // here, while Unity's serializer skips fields whose elements are themselves arrays or
            // lists.
            if (v is Array array)
            {
                Type et = type.GetElementType();
                Array copy = Array.CreateInstance(et, array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    object e = CopyValue(array.GetValue(i), et, map, depth + 1);
                    copy.SetValue(e == Skip ? null : e, i);
                }
                return copy;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                Type et = type.GetGenericArguments()[0];
                var copy = (IList)Activator.CreateInstance(type);
                foreach (object item in (IList)v)
                {
                    object e = CopyValue(item, et, map, depth + 1);
                    copy.Add(e == Skip ? null : e);
                }
                return copy;
            }
            if ((type.Attributes & TypeAttributes.Serializable) != 0 && !(type.Namespace ?? "").StartsWith("System", StringComparison.Ordinal) || v is Events.UnityEventBase)
            {
                object copy = Create(type);
                map[v] = copy;
                CopyFields(v, copy, map);
                return copy;
            }
            return Skip;
        }
    }
}
