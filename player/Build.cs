/*
 * Stands in for a scene file by building game objects in code and wiring components through
 * reflection. Go, Add, Ui and the typed builders make objects; Set, Get and Call reach fields and
 * methods by name, walking up base types. Link fills empty serialized fields from values the
 * caller already has, and Fill then gives each still-empty scene reference a fresh child object,
 * so Link must run first where both are used. Defaults replaces null strings, arrays and lists the
 * way the serializer would leave them.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
    /// <summary>
    /// What a scene file does in the engine: make objects, add components, set serialized fields.
    /// </summary>
    public static class Build
    {
        /// <summary>
        /// Instance fields and methods of every visibility; the lookups add DeclaredOnly and walk
        /// base types themselves, since a base class's private members are not found through the
        /// derived type.
        /// </summary>
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        public static GameObject Go(string name, Transform parent = null, bool active = true)
        {
            var go = new GameObject(name);
            if (parent != null)
            {
                // False keeps the new object's local position, rotation and scale as made rather
                // than preserving its world placement.
                go.transform.SetParent(parent, false);
            }
            if (!active)
            {
                go.SetActive(false);
            }
            return go;
        }

        public static GameObject Go(string name, Vector3 position, Transform parent = null)
        {
            var go = Go(name, parent);
            // The position is set after parenting, so it is the world point whatever the parent's
            // transform.
            go.transform.position = position;
            return go;
        }

        public static T Add<T>(string name, Transform parent = null, bool active = true) where T : Component
        {
            return Go(name, parent, active).AddComponent<T>();
        }

        static FieldInfo Field(Type type, string name)
        {
            // Searches the runtime type first, then each base type, so a derived field hides a
            // base field of the same name; throws MissingFieldException when none matches.
            for (var t = type; t != null; t = t.BaseType)
            {
                var f = t.GetField(name, Fields | BindingFlags.DeclaredOnly);
                if (f != null)
                {
                    return f;
                }
            }
            throw new MissingFieldException(type.Name, name);
        }

        /// <summary>Sets a serialized field, public or private, as the inspector would.</summary>
        public static T Set<T>(this T target, string name, object value)
        {
            // Returns the target so calls chain, as in x.Set("a", 1).Set("b", 2); SetValue throws
            // if the value's type does not fit the field.
            Field(target.GetType(), name).SetValue(target, value);
            return target;
        }

        public static object Get(this object target, string name)
        {
            return Field(target.GetType(), name).GetValue(target);
        }

        /// <summary>Calls a method by name, as an inspector-wired event would.</summary>
        public static object Call(this object target, string name, params object[] args)
        {
            for (var t = target.GetType(); t != null; t = t.BaseType)
            {
                foreach (var m in t.GetMethods(Fields | BindingFlags.DeclaredOnly))
                {
                    // Matches only by name and argument count, taking the first such method found
                    // from the most derived type down, so overloads of equal arity are not told
                    // apart by argument types.
                    if (m.Name == name && m.GetParameters().Length == args.Length)
                    {
                        return m.Invoke(target, args);
                    }
                }
            }
            throw new MissingMethodException(target.GetType().Name, name);
        }

        static bool Serialized(FieldInfo f)
        {
            // A field counts as serialized when it is an instance, non-readonly field, not marked
            // NonSerialized, and either public or marked SerializeField.
            if (f.IsStatic || f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false))
            {
                return false;
            }
            return f.IsPublic || f.IsDefined(typeof(SerializeField), false);
        }

        /// <summary>
        /// Gives each empty serialized field the one of the values that fits its type, as a scene
        /// wires a component to its neighbours; named pairs ("field", value) go to that field only, before any typed value.
        /// </summary>
        public static T Link<T>(this T component, params object[] values) where T : Component
        {
            // Stops at the first base type from the engine's own assembly, so only the game's
            // fields are linked.
            for (var t = component.GetType(); t != null && t.Assembly != typeof(GameObject).Assembly; t = t.BaseType)
            {
                foreach (var f in t.GetFields(Fields | BindingFlags.DeclaredOnly))
                {
                    if (!Serialized(f) || f.GetValue(component) != null)
                    {
                        continue;
                    }
                    // Named pairs sort ahead of plain values, and OrderBy keeps the caller's order
                    // within each group, so a field named in a pair takes that value even when an
                    // earlier plain value would also fit.
                    foreach (var v in values.OrderBy(v => v is System.Runtime.CompilerServices.ITuple ? 0 : 1))
                    {
                        if (v is System.Runtime.CompilerServices.ITuple named && named.Length == 2 && named[0] is string key)
                        {
                            if (key == f.Name && f.FieldType.IsInstanceOfType(named[1]))
                            {
                                f.SetValue(component, named[1]);
                                break;
                            }
                        }
                        else if (v != null && !(v is GameObject) && !(v is Transform) && f.FieldType.IsInstanceOfType(v))
                        {
                            f.SetValue(component, v);
                            break;
                        }
                    }
                }
            }
            return component;
        }

        /// <summary>The UI name of a field: "_closeButton" and "p_closeButton" give "CloseButton".</summary>
        public static string NameOf(string field)
        {
            // Example: "_closeButton" trims to "closeButton"; "p_closeButton" loses "p_"; both
            // capitalise to "CloseButton". A name of only underscores comes back unchanged.
            string n = field.TrimStart('_');
            if (n.StartsWith("p_"))
            {
                n = n.Substring(2);
            }
            return n.Length == 0 ? field : char.ToUpperInvariant(n[0]) + n.Substring(1);
        }

        /// <summary>
        /// What the engine's serializer gives every serialized field of the game's components that
        /// the scene leaves empty: an empty list, array or string rather than null.
        /// </summary>
        public static void Defaults(IEnumerable<Component> components)
        {
            foreach (var c in components)
            {
                // Skips null components and the engine's own component types; the loop below also
                // stops at the first engine base type.
                if (c == null || c.GetType().Assembly == typeof(GameObject).Assembly)
                {
                    continue;
                }
                for (var t = c.GetType(); t != null && t.Assembly != typeof(GameObject).Assembly; t = t.BaseType)
                {
                    foreach (var f in t.GetFields(Fields | BindingFlags.DeclaredOnly))
                    {
                        if (!Serialized(f) || f.GetValue(c) != null)
                        {
                            continue;
                        }
                        if (f.FieldType == typeof(string))
                        {
                            f.SetValue(c, "");
                        }
                        else if (f.FieldType.IsArray)
                        {
                            // A zero-length array of the field's element type; field types not
                            // handled here that are left null stay null.
                            f.SetValue(c, Array.CreateInstance(f.FieldType.GetElementType(), 0));
                        }
                        else if (f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(List<>))
                        {
                            // Only List<T> itself is handled; other generic collections keep null.
                            f.SetValue(c, Activator.CreateInstance(f.FieldType));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gives every unassigned scene reference of a component (texts, buttons, sliders, toggles,
        /// inputs, dropdowns, images, plain objects and transforms) an object of its own under the
        /// component's object, named after the field. Prefab fields get a blank prefab. Project
        /// components and lists are wired by the scene builders.
        /// </summary>
        public static T Fill<T>(this T component, params string[] except) where T : Component
        {
            var skip = new HashSet<string>(except);
            // Also stops at types from the UI assembly, so inherited UI fields of a Button
            // subclass are not filled.
            for (var t = component.GetType(); t != null && t.Assembly != typeof(GameObject).Assembly && t.Assembly != typeof(Button).Assembly; t = t.BaseType)
            {
                foreach (var f in t.GetFields(Fields | BindingFlags.DeclaredOnly))
                {
                    // Names in except keep their null, as do fields that already hold a value, so
                    // Fill never replaces wiring done before it.
                    if (!Serialized(f) || skip.Contains(f.Name) || f.GetValue(component) != null)
                    {
                        continue;
                    }
                    // Make returns null for types it does not build, leaving those fields for the
                    // scene builders.
                    object value = Make(f.FieldType, f.Name, component.transform);
                    if (value != null)
                    {
                        f.SetValue(component, value);
                    }
                }
            }
            return component;
        }

        /// <summary>
        /// The only field types Make builds; the match is exact, so a field whose type is a
        /// subclass not listed here stays empty.
        /// </summary>
        static readonly Type[] UiTypes =
        {
            typeof(Button), typeof(Toggle), typeof(Slider), typeof(TMP_InputField), typeof(TMP_Dropdown),
            typeof(TextMeshProUGUI), typeof(TMP_Text), typeof(TextMeshPro), typeof(Image),
            typeof(RectTransform), typeof(Transform), typeof(Animator), typeof(Animation), typeof(CanvasGroup),
            typeof(AudioSource), typeof(Camera), typeof(ParticleSystem), typeof(SpriteRenderer),
            typeof(BoxCollider), typeof(SphereCollider),
        };

        static object Make(Type type, string field, Transform parent)
        {
            string name = NameOf(field);
            if (type == typeof(GameObject))
            {
                // Fields Prefabs recognises get a prefab instead of a scene child.
                if (Prefabs.IsPrefabField(field))
                {
                    return Prefabs.ForField(field, name);
                }
                // Scene objects of this kind are animated panels and icons: the game plays their Animator.
                var go = Go(name, parent);
                go.AddComponent<Animator>();
                return go;
            }
            if (Array.IndexOf(UiTypes, type) < 0)
            {
                return null;
            }
            if (type == typeof(Transform))
            {
                return Go(name, parent).transform;
            }
            // TMP_Text is abstract, so a field of that type gets the UI text component.
            if (type == typeof(TMP_Text))
            {
                type = typeof(TextMeshProUGUI);
            }
            var made = Ui(type, name, parent);
            // Images made for a field also carry an Animator, like the plain objects above.
            if (made is Image)
            {
                made.gameObject.AddComponent<Animator>();
            }
            return made;
        }

        /// <summary>A UI object of the given kind with what it needs to work (a button's label and image).</summary>
        public static Component Ui(Type type, string name, Transform parent)
        {
            var go = Go(name, parent);
            // Every UI object gets a RectTransform before its component, so a field typed
            // RectTransform is satisfied by that alone.
            var rect = go.AddComponent<RectTransform>();
            if (type == typeof(RectTransform))
            {
                return rect;
            }
            // A component of the type already on the object is returned rather than a second one.
            var c = go.GetComponent(type) ?? go.AddComponent(type);
            if (c is Button b && b.targetGraphic == null)
            {
                // A button with no target graphic gets an Image on the same object to tint.
                b.targetGraphic = go.AddComponent<Image>();
            }
            return c;
        }

        public static Button Button(string name, Transform parent, string label = null)
        {
            var b = (Button)Ui(typeof(Button), name, parent);
            if (label != null)
            {
                // The label is a child text named after the button, for example "OkLabel" under
                // "Ok".
                Text(name + "Label", b.transform, label);
            }
            return b;
        }

        public static Button Button(string name, Transform parent, Action onClick, string label = null)
        {
            var b = Button(name, parent, label);
            b.onClick.AddListener(() => onClick());
            return b;
        }

        public static TextMeshProUGUI Text(string name, Transform parent, string text = "")
        {
            var t = (TextMeshProUGUI)Ui(typeof(TextMeshProUGUI), name, parent);
            t.text = text;
            return t;
        }

        public static Toggle Toggle(string name, Transform parent, bool on = false)
        {
            var t = (Toggle)Ui(typeof(Toggle), name, parent);
            t.isOn = on;
            return t;
        }

        public static Slider Slider(string name, Transform parent, float min, float max, float value, bool whole = true)
        {
            var s = (Slider)Ui(typeof(Slider), name, parent);
            s.minValue = min;
            s.maxValue = max;
            s.wholeNumbers = whole;
            // Range and whole-number mode are set before the value so the slider clamps and rounds
            // the value against the new range rather than its defaults.
            s.value = value;
            return s;
        }

        public static T Child<T>(this Component c, string name) where T : Component
        {
            // Includes inactive children and the component's own object; returns the first with an
            // exact name match, or null.
            foreach (var t in c.GetComponentsInChildren<T>(true))
            {
                if (t.gameObject.name == name)
                {
                    return t;
                }
            }
            return null;
        }
    }
}
