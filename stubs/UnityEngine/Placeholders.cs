// Stand-in for the art assets a Unity scene would assign: blank placeholders for unassigned asset fields (UnityEngine internals).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Placeholders
    {
        private static readonly HashSet<Type> s_assetTypes = new HashSet<Type>
        {
            typeof(AudioClip), typeof(Sprite), typeof(Material), typeof(AnimationClip),
        };

        private static readonly Dictionary<Type, FieldInfo[]> s_fields = new Dictionary<Type, FieldInfo[]>();

        private static bool IsAsset(Type t) => s_assetTypes.Contains(t) || t.IsArray && s_assetTypes.Contains(t.GetElementType());

        internal static void Fill(object target)
        {
            Type type = target.GetType();
            if (!s_fields.TryGetValue(type, out FieldInfo[] fields))
            {
                var list = new List<FieldInfo>();
                foreach (FieldInfo f in Cloner.SerializedFields(type))
                {
                    if (!f.IsInitOnly && IsAsset(f.FieldType) && f.DeclaringType.Assembly != typeof(Object).Assembly)
                    {
                        list.Add(f);
                    }
                }
                fields = list.ToArray();
                s_fields[type] = fields;
            }
            foreach (FieldInfo f in fields)
            {
                object value = f.GetValue(target);
                if (value is Array existing)
                {
                    for (int i = 0; i < existing.Length; i++)
                    {
                        if (existing.GetValue(i) == null)
                        {
                            existing.SetValue(Make(f.FieldType.GetElementType(), f.Name + i), i);
                        }
                    }
                    continue;
                }
                if (value != null)
                {
                    continue;
                }
                // An unassigned asset field gets a blank instance named after the field, and a
                // null array gets one such element, while in Unity an unassigned reference stays
                // null.
                if (f.FieldType.IsArray)
                {
                    Array a = Array.CreateInstance(f.FieldType.GetElementType(), 1);
                    a.SetValue(Make(f.FieldType.GetElementType(), f.Name), 0);
                    f.SetValue(target, a);
                }
                else
                {
                    f.SetValue(target, Make(f.FieldType, f.Name));
                }
            }
        }

        private static Object Make(Type type, string name)
        {
            var o = (Object)Activator.CreateInstance(type, true);
            o.name = name;
            return o;
        }
    }
}
