// Stand-in for the Unity engine: the screen printed as text and touch as typed commands.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using TMPro;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
    // Commands: tap PATH, type PATH TEXT (an input's text or a dropdown's option), wait SECONDS, screen, quit. A PATH is an object's path in the
    // hierarchy as printed, or any unique end of it. After each command frames run until no request is in
    // flight and the screen has stayed the same for StillFrames frames (at most MaxFrames), then the
    // screen is printed: one line per active object that shows something.
    public static class TextScreen
    {
        // Under a second, so a countdown ticking once a second (a popup's offer) leaves the screen still.
        public const int StillFrames = 50;
        public const int MaxFrames = 600;

        public static void Run(TextReader input, TextWriter output)
        {
            Settle();
            output.WriteLine(Render());
            string line;
            while ((line = input.ReadLine()) != null)
            {
                line = line.Trim();
                if (line.Length == 0 || line.StartsWith("#"))
                {
                    continue;
                }
                output.WriteLine("> " + line);
                if (line == "quit")
                {
                    break;
                }
                var reply = Do(line);
                if (reply != null)
                {
                    output.WriteLine(reply);
                }
                Settle();
                output.WriteLine(Render());
            }
            Quit();
        }

        // Runs one command; answers why it could not be done, or null.
        public static string Do(string command)
        {
            var parts = command.Split(new[] {' '}, 3, StringSplitOptions.RemoveEmptyEntries);
            switch (parts[0])
            {
                case "tap" when parts.Length >= 2:
                    return Tap(string.Join(" ", parts.Skip(1)));
                case "type" when parts.Length >= 2:
                    return Type(parts[1], parts.Length > 2 ? parts[2] : "");
                case "wait" when parts.Length == 2 && float.TryParse(parts[1], System.Globalization.NumberStyles.Float,
                    System.Globalization.CultureInfo.InvariantCulture, out var seconds):
                    Frames((int) (seconds * 60));
                    return null;
                case "screen":
                    return null;
                default:
                    return "commands: tap PATH | type PATH TEXT | wait SECONDS | screen | quit";
            }
        }

        public static string Tap(string path)
        {
            var found = Find(path, out var error);
            if (found == null)
            {
                return error;
            }
            var target = found.transform;
            while (target != null && !Handlers<IPointerClickHandler>(target.gameObject).Any())
            {
                target = target.parent;
            }
            if (target == null)
            {
                return "nothing to tap at " + path;
            }
            var selectable = target.GetComponent<Selectable>();
            if (selectable != null && !(selectable.isActiveAndEnabled && selectable.IsInteractable()))
            {
                return "not interactable: " + path;
            }
            var data = new PointerEventData();
            Handlers<IPointerDownHandler>(target.gameObject).ToList().ForEach(h => FrameLoop.Run(() => h.OnPointerDown(data)));
            Handlers<IPointerUpHandler>(target.gameObject).ToList().ForEach(h => FrameLoop.Run(() => h.OnPointerUp(data)));
            Handlers<IPointerClickHandler>(target.gameObject).ToList().ForEach(h => FrameLoop.Run(() => h.OnPointerClick(data)));
            return null;
        }

        public static string Type(string path, string text)
        {
            var found = Find(path, out var error);
            if (found == null)
            {
                return error;
            }
            // A dropdown takes the text of one of its options.
            var dropdown = found.GetComponent<Dropdown>();
            if (dropdown != null && dropdown.isActiveAndEnabled && dropdown.IsInteractable())
            {
                var index = dropdown.options.FindIndex(option => option.text == text);
                if (index < 0)
                {
                    return "no option " + text + " at " + path;
                }
                FrameLoop.Run(() => dropdown.value = index);
                return null;
            }
            var tmp = found.GetComponent<TMP_InputField>();
            var field = found.GetComponent<InputField>();
            var selectable = (Selectable) tmp ?? field;
            if (selectable == null)
            {
                return "no input at " + path;
            }
            if (!selectable.isActiveAndEnabled || !selectable.IsInteractable())
            {
                return "not interactable: " + path;
            }
            FrameLoop.Run(() =>
            {
                if (tmp != null)
                {
                    tmp.text = text;
                    tmp.onEndEdit.Invoke(text);
                }
                else
                {
                    field.text = text;
                    field.onEndEdit.Invoke(text);
                }
            });
            return null;
        }

        // Runs frames until no request is in flight and the screen is still, within MaxFrames. Work off
        // the loop (a task's continuation) may still post back, so stillness waits a moment for it.
        public static void Settle()
        {
            var last = Render();
            for (int frames = 0, still = 0; frames < MaxFrames;)
            {
                if (FrameLoop.Waiting)
                {
                    Thread.Sleep(1);
                    continue;
                }
                if (still >= StillFrames && !SpinWait.SpinUntil(() => FrameLoop.Busy, 50))
                {
                    break;
                }
                FrameLoop.Tick();
                frames++;
                var now = Render();
                still = now == last ? still + 1 : 0;
                last = now;
            }
        }

        public static void Frames(int count)
        {
            for (var frame = 0; frame < count;)
            {
                if (FrameLoop.Waiting)
                {
                    Thread.Sleep(1);
                    continue;
                }
                FrameLoop.Tick();
                frame++;
            }
        }

        public static void Quit()
        {
            foreach (var behaviour in FrameLoop.behaviours.ToArray())
            {
                behaviour.Send("OnApplicationQuit");
            }
        }

        public static string Render()
        {
            var lines = new List<string>();
            foreach (var (path, go) in Active())
            {
                var shown = Shows(go);
                if (shown.Length > 0)
                {
                    lines.Add(path + shown);
                }
            }
            return string.Join(Environment.NewLine, lines);
        }

        private static string Shows(GameObject go)
        {
            var shown = "";
            foreach (var component in go.components.OfType<Behaviour>().Where(b => b.enabled))
            {
                switch (component)
                {
                    case Text text when !string.IsNullOrEmpty(text.text):
                        shown += ": " + text.text.Replace("\n", "\\n");
                        break;
                    case TMP_Text text when !string.IsNullOrEmpty(text.text):
                        shown += ": " + text.text.Replace("\n", "\\n");
                        break;
                    case InputField input:
                        shown += " [input] " + input.text;
                        break;
                    case TMP_InputField input:
                        shown += " [input] " + input.text;
                        break;
                    case Toggle toggle:
                        shown += toggle.isOn ? " [toggle on]" : " [toggle off]";
                        break;
                    case Dropdown dropdown:
                        shown += " [dropdown] " + string.Join(" | ", dropdown.options.Select((o, i) => i == dropdown.value ? "*" + o.text : o.text));
                        break;
                    case IPointerClickHandler _:
                        shown += " [button]";
                        break;
                }
            }
            // A state kept in an animator (an animated toggle's slider) shows last, as its true bools.
            var animator = go.GetComponent<Animator>();
            return animator != null && animator.enabled ? shown + string.Concat(animator.TrueBools.Select(name => " [" + name + "]")) : shown;
        }

        // Active objects by path; siblings of the same name are told apart as name#2, name#3...
        private static IEnumerable<(string, GameObject)> Active()
        {
            return Named(GameObject.roots.Where(root => root.activeSelf && !root.destroyed).ToList(), "");
        }

        private static IEnumerable<(string, GameObject)> Named(List<GameObject> objects, string prefix)
        {
            var seen = new Dictionary<string, int>();
            foreach (var go in objects)
            {
                seen[go.name] = seen.TryGetValue(go.name, out var count) ? count + 1 : 1;
                var path = prefix + go.name + (seen[go.name] > 1 ? "#" + seen[go.name] : "");
                yield return (path, go);
                var children = go.transform.children.Select(child => child.gameObject).Where(child => child.activeSelf).ToList();
                foreach (var inner in Named(children, path + "/"))
                {
                    yield return inner;
                }
            }
        }

        private static GameObject Find(string path, out string error)
        {
            var matches = Active().Where(entry => entry.Item1 == path || entry.Item1.EndsWith("/" + path)).ToList();
            var exact = matches.Where(entry => entry.Item1 == path).ToList();
            if (exact.Count == 1 || matches.Count == 1)
            {
                error = null;
                return (exact.Count == 1 ? exact[0] : matches[0]).Item2;
            }
            error = matches.Count == 0
                ? "no active object at " + path
                : "which one? " + string.Join(", ", matches.Select(entry => entry.Item1));
            return null;
        }

        private static IEnumerable<T> Handlers<T>(GameObject go)
        {
            return go.components.Where(c => !(c is Behaviour b) || b.isActiveAndEnabled).OfType<T>();
        }
    }
}
