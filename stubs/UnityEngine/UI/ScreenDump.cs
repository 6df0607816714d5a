// Stand-in for the screen (a renderer stand-in, UnityEngine.UI): the active UI written out as text, one widget a line.
using System.Globalization;
using System.Text;
using TMPro;

namespace UnityEngine.UI
{
    public static class ScreenDump
    {
        // Each active text and each active button, toggle, slider, input field and dropdown, in hierarchy order:
        //   text  Name: "shown text"      button Name      toggle Name: on|off      slider Name: 0.5
        //   input Name: "typed text"      dropdown Name: 2 (High)
        // A widget that cannot be used (not interactable or its component disabled) ends with " (disabled)".
        public static string Text()
        {
            var sb = new StringBuilder();
            foreach (GameObject go in Engine.Objects.ToArray())
            {
                if (go != null && go.transform.parent == null)
                {
                    Write(go, sb);
                }
            }
            return sb.ToString();
        }

        private static void Write(GameObject go, StringBuilder sb)
        {
            if (go == null || !go.activeInHierarchy)
            {
                return;
            }
            foreach (Component c in go.GetComponents<Component>())
            {
                string line = Describe(c);
                if (line != null)
                {
                    sb.Append(line).Append('\n');
                }
            }
            Transform t = go.transform;
            for (int i = 0; i < t.childCount; i++)
            {
                Write(t.GetChild(i).gameObject, sb);
            }
        }

        private static string Describe(Component c)
        {
            if (c == null)
            {
                return null;
            }
            string name = c.gameObject.name;
            switch (c)
            {
                case TMP_Text t:
                    return t.enabled ? Line("text", name, Quote(t.text)) : null;
                case Button b:
                    return Line("button", name, null) + Disabled(b);
                case Toggle t:
                    return Line("toggle", name, t.isOn ? "on" : "off") + Disabled(t);
                case Slider s:
                    return Line("slider", name, s.value.ToString(CultureInfo.InvariantCulture)) + Disabled(s);
                case TMP_InputField i:
                    return Line("input", name, Quote(i.text)) + Disabled(i);
                case TMP_Dropdown d:
                    string shown = d.value.ToString(CultureInfo.InvariantCulture);
                    if (d.value >= 0 && d.value < d.options.Count)
                    {
                        shown += " (" + d.options[d.value].text + ")";
                    }
                    return Line("dropdown", name, shown) + Disabled(d);
                default:
                    return null;
            }
        }

        private static string Line(string kind, string name, string value)
        {
            return kind.PadRight(5) + " " + name + (value == null ? "" : ": " + value);
        }

        private static string Disabled(Selectable s)
        {
            return s.interactable && s.enabled ? "" : " (disabled)";
        }

        private static string Quote(string text)
        {
            return "\"" + (text ?? "").Replace("\r", "").Replace("\n", "\\n") + "\"";
        }
    }
}
