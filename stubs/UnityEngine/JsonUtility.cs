// Stand-in for the Unity engine's JsonUtility: public and [SerializeField] fields, arrays, lists, nested serializable types, enums (UnityEngine).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace UnityEngine
{
    public static class JsonUtility
    {
        private static readonly Dictionary<Type, FieldInfo[]> s_fields = new Dictionary<Type, FieldInfo[]>();

        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null)
            {
                return "";
            }
            JsonNode node = ToNode(obj, obj.GetType(), 0);
            return node.ToJsonString(new JsonSerializerOptions { WriteIndented = prettyPrint, IndentSize = 4 });
        }

        public static T FromJson<T>(string json) => (T)FromJson(json, typeof(T));

        public static object FromJson(string json, Type type)
        {
            if (string.IsNullOrEmpty(json))
            {
                return null;
            }
            // Unity's FromJson throws an ArgumentException for a MonoBehaviour or ScriptableObject
            // type and points callers to FromJsonOverwrite. This stub builds an instance instead,
            // making a ScriptableObject through CreateInstance.
            object obj = Create(type);
            obj = Read(JsonNode.Parse(json), type, obj);
            return obj;
        }

        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            if (string.IsNullOrEmpty(json) || objectToOverwrite == null)
            {
                return;
            }
            if (JsonNode.Parse(json) is JsonObject o)
            {
                ReadFields(o, objectToOverwrite);
            }
        }

        private static FieldInfo[] Fields(Type type)
        {
            if (s_fields.TryGetValue(type, out FieldInfo[] fields))
            {
                return fields;
            }
            var chain = new List<Type>();
            for (Type t = type; t != null && t != typeof(object) && t != typeof(Object) && t != typeof(ValueType); t = t.BaseType)
            {
                chain.Insert(0, t);
            }
            var list = new List<FieldInfo>();
            foreach (Type t in chain)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if ((f.Attributes & FieldAttributes.NotSerialized) != 0 || f.IsInitOnly)
                    {
                        continue;
                    }
                    if ((f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && Supported(f.FieldType))
                    {
                        list.Add(f);
                    }
                }
            }
            fields = list.ToArray();
            s_fields[type] = fields;
            return fields;
        }

        private static bool Supported(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t))
            {
                return true;
            }
            if (t.IsArray)
            {
                return t.GetArrayRank() == 1 && Supported(t.GetElementType()) && !t.GetElementType().IsArray;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                return Supported(t.GetGenericArguments()[0]);
            }
            if (typeof(Delegate).IsAssignableFrom(t) || t.IsInterface || t.IsAbstract)
            {
                return false;
            }
            return (t.Attributes & TypeAttributes.Serializable) != 0 && !(t.Namespace ?? "").StartsWith("System", StringComparison.Ordinal);
        }

        private static object Create(Type type)
        {
            if (type == typeof(string))
            {
                return "";
            }
            if (typeof(ScriptableObject).IsAssignableFrom(type))
            {
                return ScriptableObject.CreateInstance(type);
            }
            if (type.IsArray)
            {
                return Array.CreateInstance(type.GetElementType(), 0);
            }
            return Activator.CreateInstance(type, true);
        }

        private static JsonNode ToNode(object v, Type type, int depth)
        {
            if (type.IsEnum)
            {
                return JsonValue.Create(Convert.ToInt64(v));
            }
            if (type == typeof(string))
            {
                return JsonValue.Create((string)v ?? "");
            }
            if (type == typeof(bool))
            {
                return JsonValue.Create((bool)v);
            }
            if (type == typeof(float))
            {
                return JsonValue.Create((float)v);
            }
            if (type == typeof(double))
            {
                return JsonValue.Create((double)v);
            }
            if (type == typeof(char))
            {
                return JsonValue.Create((int)(char)v);
            }
            if (type.IsPrimitive)
            {
                return JsonValue.Create(Convert.ToDecimal(v));
            }
            if (typeof(Object).IsAssignableFrom(type))
            {
                return new JsonObject { ["instanceID"] = v is Object o && o != null ? o.GetInstanceID() : 0 };
            }
            if (type.IsArray || type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                Type et = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
                var a = new JsonArray();
                if (v != null)
                {
                    foreach (object item in (IList)v)
                    {
                        a.Add(ToNode(item, et, depth + 1));
                    }
                }
                return a;
            }
            var obj = new JsonObject();
            if (depth > 10)
            {
                return obj;
            }
            if (v == null)
            {
                v = Create(type);
            }
            foreach (FieldInfo f in Fields(v.GetType()))
            {
                obj[f.Name] = ToNode(f.GetValue(v), f.FieldType, depth + 1);
            }
            return obj;
        }

        private static void ReadFields(JsonObject o, object target)
        {
            foreach (FieldInfo f in Fields(target.GetType()))
            {
                if (o.TryGetPropertyValue(f.Name, out JsonNode n))
                {
                    f.SetValue(target, Read(n, f.FieldType, f.GetValue(target)));
                }
            }
        }

        private static object Read(JsonNode n, Type type, object existing)
        {
            if (type.IsEnum)
            {
                if (n is JsonValue ev)
                {
                    if (ev.TryGetValue(out long l))
                    {
                        return Enum.ToObject(type, l);
                    }
                    if (ev.TryGetValue(out string name) && Enum.TryParse(type, name, true, out object parsed))
                    {
                        return parsed;
                    }
                }
                return existing;
            }
            if (type == typeof(string))
            {
                return n == null ? "" : n is JsonValue sv && sv.TryGetValue(out string s) ? s : n.ToJsonString();
            }
            if (type.IsPrimitive)
            {
                if (!(n is JsonValue pv))
                {
                    return existing;
                }
                if (type == typeof(bool))
                {
                    return pv.TryGetValue(out bool b) ? b : existing;
                }
                if (type == typeof(char))
                {
                    return pv.TryGetValue(out int c) ? (char)c : existing;
                }
                if (type != typeof(float) && type != typeof(double) && pv.TryGetValue(out long whole))
                {
                    return Convert.ChangeType(whole, type, System.Globalization.CultureInfo.InvariantCulture);
                }
                return pv.TryGetValue(out double d) ? Convert.ChangeType(d, type, System.Globalization.CultureInfo.InvariantCulture) : existing;
            }
            if (typeof(Object).IsAssignableFrom(type))
            {
                return existing;
            }
            if (type.IsArray || type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                Type et = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
                var items = new List<object>();
                if (n is JsonArray arr)
                {
                    foreach (JsonNode item in arr)
                    {
                        items.Add(Read(item, et, Default(et)));
                    }
                }
                if (type.IsArray)
                {
                    Array a = Array.CreateInstance(et, items.Count);
                    for (int i = 0; i < items.Count; i++)
                    {
                        a.SetValue(items[i], i);
                    }
                    return a;
                }
                var list = (IList)Activator.CreateInstance(type);
                foreach (object item in items)
                {
                    list.Add(item);
                }
                return list;
            }
            if (!(n is JsonObject o))
            {
                return existing;
            }
            object target = existing ?? Create(type);
            ReadFields(o, target);
            return target;
        }

        private static object Default(Type t)
        {
            if (t == typeof(string))
            {
                return "";
            }
            if (t.IsValueType)
            {
                return Activator.CreateInstance(t);
            }
            return null;
        }
    }
}
