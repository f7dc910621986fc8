/*
 * Runs the game from typed commands. The constructor clears engine and static state, routes the
 * game's log into a buffer, points the clock host at a local time server, opens the save and loads
 * the first scene. Exec splits a line and Run sends it to a handler. Handlers locate objects by
 * path with Find, put Input.mousePosition at the object's screen point, call the game's handler
 * through Engine.Guard and step a frame. Logged lines gather in output until Drain returns them
 * ahead of each answer. The paused flag limits which commands run, and a press is kept in pressed
 * until release.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Threading;
using Player.Scenes;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityStandIn;

namespace Player
{
    /// <summary>
    /// One run of the game, as the Unity player on a phone would run it: a fresh process (no
    /// script's static state kept), the save file, the clock service, the two scenes, and a
    /// person's taps, drags and keys as typed commands. Each command answers with what the game
    /// logged while it ran and one line of its own.
    /// </summary>
    public sealed class Session
    {
        /// <summary>The clock service the game asks for network time; sent to the time server here.</summary>
        public const string ClockHost = "www.hko.gov.hk";

        /// <summary>
        /// Filled by Engine.LogSink; Drain empties it, so each Exec returns only what that command
        /// logged.
        /// </summary>
        readonly List<string> output = new List<string>();
        /// <summary>
        /// paused limits Run to wait, resume, show and quit; once quit is set, Run refuses every
        /// command.
        /// </summary>
        bool paused, quit;
        /// <summary>
        /// The object whose IPointerDownHandler took the last press; Release sends the pointer-up
        /// there and clears it.
        /// </summary>
        GameObject pressed;

        public Session(string saveFile, bool adsAvailable = true, int? seed = null)
        {
            // Runs first: it resets the engine and static fields, so a setting made before it
            // could be wiped.
            RestartProcess();
            Engine.LogSink = line => output.Add("log: " + line);
            PhoneActivity.AdsAvailable = adsAvailable;
            // WWW requests to the clock host go to the local time server instead.
            WWW.Redirect[ClockHost] = TimeServer.Start();
            PlayerPrefs.Open(saveFile);
            // With a seed, Random gives the same sequence each run.
            if (seed.HasValue) UnityEngine.Random.InitState(seed.Value);
            // Scene names map to builders, and both must be registered before LoadScene asks for
            // one.
            Engine.RegisterScene("SampleScene", SampleScene.Build);
            Engine.RegisterScene("Challenge", ChallengeScene.Build);
            Engine.LoadScene("SampleScene");
        }

        /// <summary>A new process: the engine is empty and the scripts' static fields hold their initial values.</summary>
        static void RestartProcess()
        {
            Engine.Reset();
            foreach (var type in typeof(Progress).Assembly.GetTypes())
            {
                // Open generic types are skipped because their static fields cannot be set without
                // type arguments; names starting with "<" are skipped too.
                if (type.IsGenericTypeDefinition || type.Name.StartsWith("<")) continue;
                foreach (var f in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsLiteral && !f.IsInitOnly) f.SetValue(null, f.FieldType.IsValueType ? Activator.CreateInstance(f.FieldType) : null);
                // Rerunning the static constructor puts back the field initializers, as a fresh
                // load would.
                type.TypeInitializer?.Invoke(null, null);
            }
        }

        public bool HasQuit => quit;

        /// <summary>Everything logged since the last call.</summary>
        public List<string> Drain()
        {
            // Copied before Clear so the returned list keeps the lines.
            var lines = output.ToList();
            output.Clear();
            return lines;
        }

        /// <summary>Runs one command line; returns the lines it printed (logs, then its answer).</summary>
        public List<string> Exec(string line)
        {
            line = line.Trim();
            // Blank lines and lines starting with "#" return an empty list, not even an answer.
            if (line.Length == 0 || line.StartsWith("#")) return new List<string>();
            // A count of 2 keeps the rest intact: "type a/b hello world" gives cmd "type", rest
            // "a/b hello world".
            var parts = line.Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
            string cmd = parts[0], rest = parts.Length > 1 ? parts[1].Trim() : "";
            string answer;
            // Only CommandError becomes the answer; any other exception reaches the caller.
            try { answer = Run(cmd, rest); }
            catch (CommandError e) { answer = e.Message; }
            // Logs come first, then the answer as the last line.
            var lines = Drain();
            lines.Add(answer);
            return lines;
        }

        sealed class CommandError : Exception
        {
            public CommandError(string message) : base(message) { }
        }

        string Run(string cmd, string rest)
        {
            if (quit) return "the game has quit";
            if (paused && cmd != "wait" && cmd != "resume" && cmd != "show" && cmd != "quit")
                return "the app is in the background: resume first";
            switch (cmd)
            {
                case "wait": return Wait(Number(rest));
                case "click": return Click(rest);
                case "drag": return Drag(rest);
                case "press": return Press(rest);
                case "point": return Point(rest);
                case "release": return Release();
                case "type": return Type(rest);
                case "key": return Key(rest);
                case "pause":
                    Engine.Pause(true);
                    paused = true;
                    return "paused: the app is in the background";
                case "resume":
                    if (!paused) return "not paused";
                    paused = false;
                    // Unpause before stepping, so the game runs one frame awake before "resumed"
                    // is reported.
                    Engine.Pause(false);
                    Engine.Step();
                    return "resumed";
                case "show": return Show(rest);
                case "quit":
                    Quit();
                    // A null FilePath prints "memory".
                    return "quit: saved to " + (PlayerPrefs.FilePath ?? "memory");
                default: return $"unknown command '{cmd}'";
            }
        }

        public void Quit()
        {
            // A second call returns at once, so Engine.Quit runs once from here.
            if (quit) return;
            quit = true;
            Engine.Quit();
        }

        static float Number(string s)
        {
            // Invariant culture reads "1.5" the same on every locale; "-1" or "abc" throws a
            // CommandError.
            if (!float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out float v) || v < 0)
                throw new CommandError($"not a number of seconds: '{s}'");
            return v;
        }

        /// <summary>
        /// Plays S seconds of frames. In the background the app runs no frames: the time away
        /// passes for real, since the game reads the machine's clock.
        /// </summary>
        string Wait(float seconds)
        {
            if (paused)
            {
                // Blocks this thread for the full time and runs no frames; real time passes for
                // the game's clock.
                Thread.Sleep(TimeSpan.FromSeconds(seconds));
                return $"away {seconds} s";
            }
            Engine.Run(seconds);
            return $"waited {seconds} s";
        }

        string Click(string path)
        {
            // Find throws when the path matches nothing, so go is never null here.
            var go = Find(path);
            var button = go.GetComponent<Button>();
            if (button == null) return $"no button at {path}";
            if (!go.activeInHierarchy) return $"{path} is not active";
            if (!button.enabled || !button.interactable) return $"{path} is not interactable";
            // Checked last: a covered button still fails the earlier checks first.
            if (CoveredBy(button) is GameObject cover) return $"{path} is covered by {cover.name}";
            // Code reading Input.mousePosition during onClick sees the button's place.
            Input.mousePosition = ScreenPoint(go);
            Engine.Guard(() => button.onClick.Invoke());
            Engine.Step();
            return "clicked " + path;
        }

        /// <summary>
        /// An overlay in the button (a lock, say) with a button of its own that takes a tap at the
        /// button's place, as Unity's event system finds it: the first button upward from the
        /// topmost raycast target there.
        /// </summary>
        static GameObject CoveredBy(Button button)
        {
            // Topmost raycast target at the button's world position.
            var top = Engine.RaycastTargets(button.gameObject, button.transform.position).FirstOrDefault();
            // Handler walks up from the hit object to the first Button.
            var handler = top ? Handler<Button>(top.gameObject) : null;
            // Null when nothing is hit, nothing handles it, or the handler is this button itself.
            return handler != null && handler != button ? handler.gameObject : null;
        }

        string Drag(string args)
        {
            var ends = args.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (ends.Length != 2) throw new CommandError("drag takes two paths: drag PATH TO");
            var from = Find(ends[0]);
            var to = Find(ends[1]);
            // The target may be an object other than from, found by MouseTarget.
            var target = MouseTarget(from);
            if (target == null) return $"nothing to drag at {ends[0]}";
            Vector3 start = ScreenPoint(from), end = ScreenPoint(to);
            Input.mousePosition = start;
            target.SendMessage("OnMouseDown");
            Engine.Step();
            const int steps = 10;
            // Ten moves at i/10 of the way: from x 0 to x 100 gives 10, 20, …, 100, ending exactly
            // on the end point.
            for (int i = 1; i <= steps; i++)
            {
                Input.mousePosition = Vector3.Lerp(start, end, (float)i / steps);
                // The truth test skips the message once the target has been destroyed mid-drag.
                if (target) target.SendMessage("OnMouseDrag");
                Engine.Step();
            }
            if (target) target.SendMessage("OnMouseUp");
            Engine.Step();
            return $"dragged {target.name} to {ends[1]}";
        }

        /// <summary>The object a press at go's place reaches: go itself, or the nearest collider there that takes mouse events.</summary>
        static GameObject MouseTarget(GameObject go)
        {
            // Null for inactive objects, so Drag reports nothing to drag.
            if (!go.activeInHierarchy) return null;
            // go's own enabled collider wins over any other.
            if (go.GetComponent<Collider2D>() is Collider2D own && own.enabled) return go;
            Vector2 point = go.transform.position;
            // Otherwise the active object with an enabled collider over go's 2D point that has a
            // behaviour declaring OnMouseDown, public or not; lowest z first.
            return Engine.SceneObjects()
                .Where(g => g.activeInHierarchy && g.GetComponents<Collider2D>().Any(c => c.enabled && c.OverlapPoint(point)))
                .Where(g => g.GetComponents<MonoBehaviour>().Any(b => b.GetType().GetMethod("OnMouseDown", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic) != null))
                .OrderBy(g => g.transform.position.z)
                .FirstOrDefault();
        }

        string Press(string path)
        {
            var go = Find(path);
            if (!go.activeInHierarchy) return $"{path} is not active";
            // The handler may sit on go or on any ancestor.
            var handler = Handler<IPointerDownHandler>(go);
            if (handler == null) return $"nothing at {path} takes a press";
            Input.mousePosition = ScreenPoint(go);
            // Keeps the handler's object, not go, so the release reaches the same component.
            pressed = ((Component)handler).gameObject;
            Engine.Guard(() => handler.OnPointerDown(Pointer()));
            Engine.Step();
            return "pressed " + path;
        }

        string Point(string path)
        {
            Input.mousePosition = ScreenPoint(Find(path));
            Engine.Step();
            return "pointing at " + path;
        }

        string Release()
        {
            // A destroyed or absent press sends no pointer-up, but a frame still steps.
            var handler = pressed ? Handler<IPointerUpHandler>(pressed) : null;
            pressed = null;
            if (handler != null) Engine.Guard(() => handler.OnPointerUp(Pointer()));
            Engine.Step();
            return "released";
        }

        /// <summary>
        /// New pointer data each call, at the current mouse position.
        /// </summary>
        static PointerEventData Pointer() => new PointerEventData(EventSystem.current) { position = Input.mousePosition };

        static T Handler<T>(GameObject go) where T : class
        {
            // First match from go upward wins; null when no ancestor up to the root has one.
            for (var t = go.transform; t != null; t = t.parent)
                if (t.GetComponent<T>() is T h) return h;
            return null;
        }

        string Type(string args)
        {
            var parts = args.Split(' ', 2);
            var field = Find(parts[0]).GetComponent<InputField>();
            if (field == null) return $"no input field at {parts[0]}";
            // No text after the path clears the field; no frame is stepped.
            field.text = parts.Length > 1 ? parts[1] : "";
            return $"typed '{field.text}' into {parts[0]}";
        }

        string Key(string name)
        {
            // Case-insensitive, so "space" gives KeyCode.Space; KeyCode.None is refused.
            if (!Enum.TryParse(name, true, out KeyCode key) || key == KeyCode.None) return $"no key '{name}'";
            Input.PressKey(key);
            Engine.Step();
            return "pressed key " + key;
        }

        /// <summary>An object by its path from a root object, "a/b/c"; "name#2" is the second of that name.</summary>
        public static GameObject Find(string path)
        {
            if (string.IsNullOrEmpty(path)) throw new CommandError("a path is needed");
            GameObject found = null;
            foreach (var segment in path.Split('/'))
            {
                string name = segment;
                int index = 1;
                int hash = segment.LastIndexOf('#');
                // "Button#2" gives name "Button", index 2; a "#" at the start or a suffix that is
                // not a number keeps the whole segment as the name.
                if (hash > 0 && int.TryParse(segment.Substring(hash + 1), out index)) name = segment.Substring(0, hash);
                // Roots for the first segment, then only direct children of the previous match.
                var candidates = found == null ? Engine.Roots : found.transform.Cast<Transform>().Select(t => t.gameObject).ToList();
                // TryParse leaves index 0 on failure, and Skip(-1) skips nothing, so that acts as
                // the first match.
                found = candidates.Where(g => g.name == name).Skip(index - 1).FirstOrDefault();
                if (found == null) throw new CommandError($"nothing at {path}");
            }
            return found;
        }

        /// <summary>
        /// World position through the main camera into screen pixels.
        /// </summary>
        static Vector3 ScreenPoint(GameObject go) => Camera.main.WorldToScreenPoint(go.transform.position);

        string Show(string path)
        {
            // An empty path lists the root objects, marking inactive ones.
            if (path.Length == 0) return string.Join("\n", Engine.Roots.Select(r => r.name + (r.activeSelf ? "" : " (inactive)")));
            var lines = new List<string>();
            Describe(Find(path), 0, lines);
            return string.Join("\n", lines);
        }

        static void Describe(GameObject go, int depth, List<string> lines)
        {
            // Two spaces of indent per depth level.
            var parts = new List<string> { new string(' ', depth * 2) + go.name };
            if (!go.activeSelf) parts.Add("(inactive)");
            if (go.GetComponent<Text>() is Text text) parts.Add($"text=\"{text.text}\"");
            if (go.GetComponent<TextMesh>() is TextMesh mesh) parts.Add($"text=\"{mesh.text}\"");
            if (go.GetComponent<InputField>() is InputField input) parts.Add($"input=\"{input.text}\"");
            if (go.GetComponent<Slider>() is Slider slider) parts.Add($"value={Format(slider.value)}/{Format(slider.maxValue)}");
            if (go.GetComponent<Selectable>() is Selectable sel && !sel.interactable) parts.Add("not interactable");
            if (go.GetComponent<Image>() is Image image)
            {
                // Ui.Image names each sprite after its object, so only a swapped sprite is shown.
                if (image.sprite != null && image.sprite.name != go.name) parts.Add("sprite=" + image.sprite.name);
                // Alpha is shown only when below fully opaque.
                if (image.color.a < 1) parts.Add("alpha=" + Format(image.color.a));
            }
            var p = go.transform.position;
            parts.Add($"at ({Format(p.x)}, {Format(p.y)})");
            lines.Add(string.Join(" ", parts));
            // Recurses into every child, inactive ones included.
            foreach (Transform child in go.transform) Describe(child.gameObject, depth + 1, lines);
        }

        /// <summary>
        /// Two decimals, invariant culture: 3.14159 gives "3.14", 2.0 gives "2".
        /// </summary>
        static string Format(float f) => Math.Round(f, 2).ToString(CultureInfo.InvariantCulture);
    }
}
