/*
 * Drives the running game from text lines, one command per frame, in the order they arrive. Take
 * is called each frame with a shared queue: it first releases keys and mouse buttons whose hold
 * has run out, then honours any pending wait, then runs at most one line through Run, which
 * dispatches on the first word. Commands find their targets by object name among active objects,
 * press UI controls directly, send pointer hover events, hold input, aim the local player's view
 * or print the screen. Quit is only set here, for the caller to read.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Player
{
    /// <summary>
    /// The typed commands (the device and the screen): one a line, run in order at the start of a
    /// frame; "wait" holds the following commands for a number of game seconds.
    /// </summary>
    public class Commands
    {
        public bool Quit;
        /// <summary>
        /// Game time at which a wait ends; -1 means no wait is pending.
        /// </summary>
        float _waitUntil = -1;
        /// <summary>
        /// Pending input releases with the game time each falls due.
        /// </summary>
        readonly List<(Action Release, float At)> _releases = new List<(Action, float)>();
        /// <summary>
        /// The object last sent a pointer-enter, so the next hover can send it a pointer-exit
        /// first.
        /// </summary>
        GameObject _hovered;

        public void Take(BlockingCollection<string> lines)
        {
            // Runs before the wait check so held inputs are released on time even during a wait;
            // walks backwards so RemoveAt does not skip entries.
            for (int i = _releases.Count - 1; i >= 0; i--)
            {
                if (Time.time >= _releases[i].At)
                {
                    _releases[i].Release();
                    _releases.RemoveAt(i);
                }
            }
            if (_waitUntil >= 0)
            {
                if (Time.time < _waitUntil)
                {
                    return;
                }
                _waitUntil = -1;
            }
            // One command a frame, so each sees the frame the one before it led to.
            if (lines.TryTake(out string line))
            {
                try
                {
                    Run(line.Trim());
                }
                catch (Exception e)
                {
                    // A failing command is reported with its root cause and dropped; the next
                    // frame goes on with the next line.
                    Console.WriteLine("error: " + line + ": " + e.GetBaseException().Message);
                }
            }
        }

        void Run(string line)
        {
            // Blank lines and lines starting with # are ignored, but each still uses up that
            // frame's one command.
            if (line.Length == 0 || line.StartsWith("#"))
            {
                return;
            }
            // Example: "type NameInput Ann Lee" gives verb "type" and rest "NameInput Ann Lee";
            // verbs are case-insensitive.
            string[] parts = line.Split(' ', 2);
            string verb = parts[0].ToLowerInvariant();
            string rest = parts.Length > 1 ? parts[1].Trim() : "";
            switch (verb)
            {
                case "click":
                    Click(rest);
                    break;
                case "type":
                    Type(rest);
                    break;
                case "set":
                    SetValue(rest);
                    break;
                case "hover":
                    Hover(rest);
                    break;
                case "key":
                    Key(rest);
                    break;
                case "mouse":
                    Mouse(rest);
                    break;
                case "aim":
                    Aim(rest);
                    break;
                case "wait":
                    // Example: "wait 2.5" at game time 10 holds later lines until 12.5; a
                    // non-number throws and is reported.
                    _waitUntil = Time.time + Number(rest);
                    break;
                case "screen":
                    Console.WriteLine("=== screen ===");
                    Console.WriteLine(ScreenDump.Text().TrimEnd());
                    Console.WriteLine("=== end ===");
                    break;
                case "debug":
                    // Lists every object, active or not, whose name contains the text.
                    foreach (var t in UnityEngine.Object.FindObjectsOfType<Transform>(true).Where(t => t.gameObject.name.Contains(rest)))
                    {
                        Console.WriteLine("debug " + t.gameObject.name + " active=" + t.gameObject.activeInHierarchy + " parent=" + (t.parent ? t.parent.name : "-") + " at=" + t.position);
                    }
                    break;
                case "quit":
                    Quit = true;
                    break;
                default:
                    Console.WriteLine("unknown command: " + line);
                    break;
            }
        }

        static float Number(string s)
        {
            // Invariant culture, so "0.5" parses the same on every system locale.
            return float.Parse(s, NumberStyles.Float, CultureInfo.InvariantCulture);
        }

        /// <summary>The active objects with this name, most recently made first.</summary>
        static IEnumerable<T> Named<T>(string name) where T : Component
        {
            // Only objects active in the hierarchy count; FindObjectsOfType's order is reversed,
            // and callers take the first.
            return UnityEngine.Object.FindObjectsOfType<T>().Where(c => c.gameObject.name == name && c.gameObject.activeInHierarchy).Reverse();
        }

        static (string Name, string Value) Split(string rest)
        {
            int space = rest.IndexOf(' ');
            // Splits at the first space only: "Volume 0.8" gives ("Volume", "0.8"), and a lone
            // name gives an empty value.
            return space < 0 ? (rest, "") : (rest.Substring(0, space), rest.Substring(space + 1));
        }

        static void Missing(string what, string name)
        {
            Console.WriteLine("no active " + what + " named " + name);
        }

        void Click(string name)
        {
            var button = Named<Button>(name).FirstOrDefault();
            if (button != null)
            {
                // A button that is not interactable is reported and its onClick is not raised.
                if (!button.interactable)
                {
                    Console.WriteLine("button " + name + " is not interactable");
                    return;
                }
                button.onClick.Invoke();
                return;
            }
            var toggle = Named<Toggle>(name).FirstOrDefault();
            if (toggle != null)
            {
                // Buttons win over toggles of the same name; a toggle is flipped, which raises its
                // value-changed event.
                toggle.isOn = !toggle.isOn;
                return;
            }
            Missing("button", name);
        }

        void Type(string rest)
        {
            var (name, text) = Split(rest);
            var input = Named<TMP_InputField>(name).FirstOrDefault();
            if (input == null)
            {
                Missing("input", name);
                return;
            }
            // Both end-edit and submit listeners are raised with the new text, as after typing and
            // pressing Enter.
            input.text = text;
            input.onEndEdit.Invoke(input.text);
            input.onSubmit.Invoke(input.text);
        }

        void SetValue(string rest)
        {
            var (name, value) = Split(rest);
            var slider = Named<Slider>(name).FirstOrDefault();
            if (slider != null)
            {
                slider.value = Number(value);
                return;
            }
            var toggle = Named<Toggle>(name).FirstOrDefault();
            if (toggle != null)
            {
                string v = value.ToLowerInvariant();
                // Anything other than true, 1 or on, in any case, switches the toggle off.
                toggle.isOn = v == "true" || v == "1" || v == "on";
                return;
            }
            var dropdown = Named<TMP_Dropdown>(name).FirstOrDefault();
            if (dropdown != null)
            {
                // An option label is tried first, then an index: with options "Low" and "High",
                // "High" selects 1 and "0" selects 0; text that is neither throws in int.Parse.
                int index = dropdown.options.FindIndex(o => o.text == value);
                dropdown.value = index >= 0 ? index : int.Parse(value, CultureInfo.InvariantCulture);
                return;
            }
            Missing("slider, toggle or dropdown", name);
        }

        void Hover(string name)
        {
            // Unlike Named this takes the last matching active object in FindObjectsOfType's
            // order.
            var target = UnityEngine.Object.FindObjectsOfType<Transform>().Select(t => t.gameObject).LastOrDefault(g => g.name == name && g.activeInHierarchy);
            if (target == null)
            {
                Missing("object", name);
                return;
            }
            var data = new PointerEventData();
            // Hovering the same object again sends only a new enter, no exit.
            if (_hovered != null && _hovered != target)
            {
                foreach (var h in _hovered.GetComponents<IPointerExitHandler>())
                {
                    h.OnPointerExit(data);
                }
            }
            _hovered = target;
            foreach (var h in target.GetComponents<IPointerEnterHandler>())
            {
                h.OnPointerEnter(data);
            }
        }

        void Key(string rest)
        {
            var (name, seconds) = Split(rest);
            // Key names match KeyCode members ignoring case, such as "space" or "W".
            if (!Enum.TryParse(name, true, out KeyCode key))
            {
                Console.WriteLine("unknown key: " + name);
                return;
            }
            Input.SetKey(key, true);
            Hold(() => Input.SetKey(key, false), seconds);
        }

        void Mouse(string rest)
        {
            var (name, seconds) = Split(rest);
            // The mouse button is a number; non-numeric text throws and is reported by Take.
            int button = int.Parse(name, CultureInfo.InvariantCulture);
            Input.SetMouseButton(button, true);
            Hold(() => Input.SetMouseButton(button, false), seconds);
        }

        /// <summary>Releases after the given game seconds, or after one frame.</summary>
        void Hold(Action release, string seconds)
        {
            // Example: "key Space 0.5" at game time 3 releases at 3.5; with no seconds the release
            // is half an EngineLoop.FrameStep ahead, so it falls due in a following frame's Take.
            float at = seconds.Length > 0 ? Time.time + Number(seconds) : Time.time + EngineLoop.FrameStep * 0.5f;
            _releases.Add((release, at));
        }

        /// <summary>
        /// Turns the local seeker's scope (its look angles) to face the named object, or the local
        /// hider's camera rig to the nearest such object but itself, or else the main camera.
        /// </summary>
        static void Aim(string rest)
        {
            // "aim NAME LABEL" picks the NAME object that carries a text reading LABEL (e.g. a hider's name tag).
            var (name, label) = Split(rest);
            // The last active object with that name; with a label, only one holding, among its
            // children active or not, a text equal to the label.
            var target = UnityEngine.Object.FindObjectsOfType<Transform>().LastOrDefault(t => t.gameObject.name == name && t.gameObject.activeInHierarchy
                && (label.Length == 0 || t.GetComponentsInChildren<TMP_Text>(true).Any(x => x.text == label)));
            if (target == null)
            {
                Missing("object", name);
                return;
            }
            // The seeker controller used is the first that is enabled and whose camera object is
            // active.
            var seeker = UnityEngine.Object.FindObjectsOfType<InPlainSight.Entity.WatcherShootingController>().FirstOrDefault(w => w.enabled && w.playerCam != null && w.playerCam.gameObject.activeInHierarchy);
            if (seeker != null)
            {
                var cam = seeker.playerCam.transform;
                var look = Quaternion.LookRotation(target.position - cam.position);
                // The world look rotation is expressed in the camera parent's space, since the
                // seeker's angles are local.
                var local = (cam.parent != null ? Quaternion.Inverse(cam.parent.rotation) : Quaternion.identity) * look;
                var e = local.eulerAngles;
                // Euler angles come in 0 to 360; values above 180 are shifted, so 350 becomes -10.
                float x = e.x > 180 ? e.x - 360 : e.x;
                float y = e.y > 180 ? e.y - 360 : e.y;
                // The controller's angle fields and the camera's own local rotation are set to the
                // same values.
                seeker.Set("xRotation", x).Set("yRotation", y);
                cam.localRotation = Quaternion.Euler(x, y, 0);
                return;
            }
            var hider = UnityEngine.Object.FindObjectsOfType<InPlainSight.Entity.PlayerCameraController>().FirstOrDefault(c => c.enabled && c.gameObject.activeInHierarchy);
            if (hider != null)
            {
                var rig = hider.cameraRig.position;
                // Without a label the nearest same-named object to the rig is chosen, skipping the
                // player whose cameraPrefab is this rig; if none qualifies the first target
                // stands.
                target = label.Length > 0 ? target : UnityEngine.Object.FindObjectsOfType<Transform>().Where(t => t.gameObject.name == name && t.gameObject.activeInHierarchy
                    && t.GetComponent<InPlainSight.Entity.PlayerMovementController>()?.cameraPrefab != hider.gameObject).OrderBy(t => (t.position - rig).sqrMagnitude).FirstOrDefault() ?? target;
                var d = target.position - rig;
                var look = target.position - hider.playerCamera.transform.position;
                // Pitch is the negated elevation from the camera: a target one up and one ahead
                // gives atan2(1, 1) = 45 degrees, so pitch -45.
                float pitch = (float)(-Math.Atan2(look.y, Math.Sqrt(look.x * look.x + look.z * look.z)) * 180 / Math.PI);
                // Yaw is measured from the rig around the vertical axis: a target straight along
                // +x gives atan2(1, 0) = 90 degrees.
                hider.Set("m_rotationVector", new Vector2(pitch, (float)(Math.Atan2(d.x, d.z) * 180 / Math.PI)));
                return;
            }
            var camera = Camera.main;
            if (camera == null)
            {
                Console.WriteLine("no main camera");
                return;
            }
            // With neither player present, the main camera turns to face the target.
            camera.transform.LookAt(target.position);
        }
    }
}
