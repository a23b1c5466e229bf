// The host: does Unity's player's part. It reads the table, answers scene and asset loads from it, loads the start
// scene, and runs the commands a tester gives (from a file or standard input).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace UnityHost
{
    public static class Host
    {
        /// <summary>
        /// Built by Start from the table text and then consulted by the scene and asset hooks, so
        /// it must be set before any scene loads.
        /// </summary>
        public static Table table;
        /// <summary>
        /// Counts failed commands: Fail increments it and Start resets it to zero, and Program
        /// turns any nonzero count into exit code 1.
        /// </summary>
        public static int failures;

        /// <summary>The update host is a setting: unless one is given, it is the shipped data/ folder.</summary>
        static Host()
        {
            if (Environment.GetEnvironmentVariable("SLOT_UPDATE_URL") == null)
                Environment.SetEnvironmentVariable("SLOT_UPDATE_URL", new Uri(Path.Combine(AppContext.BaseDirectory, "data")).AbsoluteUri);
        }

        /// <summary>Starts the program as Unity's player would: a fresh loop, the table, then the start scene.</summary>
        public static void Start(string tableText = null)
        {
            // The reset calls run before the new table is read, and the failure count is cleared,
            // so a second Start in the same process does not keep the earlier run's counted
            // failures.
            Loop.Reset();
            GameServer.Server.Reset();
            Facebook.Unity.SignInStandIn.Clear();
            failures = 0;
            // With no text given, the table is read from scenes.txt next to the program.
            table = new Table(tableText ?? File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "scenes.txt")));
            // These hooks send the loop's scene builds and asset loads to the table; the requested
            // asset type is ignored, so assets are looked up by path alone.
            Loop.sceneBuilder = table.BuildScene;
            Loop.assetLoader = (path, type) => table.Asset(path);
            // With no start scene nothing is loaded; otherwise one loop frame runs after the load,
            // as the load command also does, before any command is read.
            if (table.startScene != null) { SceneManager.LoadScene(table.startScene); Loop.Frame(); }
        }

        /// <summary>An object by path ("Root/Child"), inactive ones included; the first name may be any object's.</summary>
        public static GameObject Find(string path)
        {
            // Splits at the first slash only: "Root/Child/Leaf" gives "Root" and "Child/Leaf", and
            // Transform.Find resolves the rest of the path; leading and trailing slashes are
            // removed first.
            string[] parts = path.Trim('/').Split(new[] { '/' }, 2);
            // Every transform at every depth is tried as the first name, so "Button" matches a
            // nested object; the first one whose remaining path resolves wins, in root order and
            // then parent before child.
            foreach (GameObject root in AllRoots())
                foreach (Transform t in Walk(root.transform))
                {
                    if (t.name != parts[0]) continue;
                    // If the rest of the path is missing under this match, the search goes on with
                    // other objects of the same name instead of giving up.
                    Transform hit = parts.Length == 1 ? t : t.Find(parts[1]);
                    if (hit != null) return hit.gameObject;
                }
            return null;
        }

        static IEnumerable<GameObject> AllRoots()
        {
            // Resources.FindObjectsOfTypeAll also returns inactive objects; keeping parentless
            // transforms in loaded scenes limits the result to scene roots. The list is built at
            // once, so later changes to the scene do not affect it.
            return Resources.FindObjectsOfTypeAll<Transform>().Where(t => t.parent == null && t.gameObject.scene.isLoaded).Select(t => t.gameObject).ToList();
        }

        /// <summary>
        /// Yields depth-first, each transform before its children and the children in their sibling
        /// order.
        /// </summary>
        static IEnumerable<Transform> Walk(Transform t)
        {
            yield return t;
            foreach (Transform c in t) foreach (Transform d in Walk(c)) yield return d;
        }

        // ---- commands ----
        public static void Run(TextReader input)
        {
            string line;
            // Reading stops at the end of the input or once the application has asked to quit.
            while ((line = input.ReadLine()) != null && !Application.quitRequested)
            {
                line = line.Trim();
                // Blank lines and lines starting with # are skipped without being echoed.
                if (line.Length == 0 || line.StartsWith("#")) continue;
                Console.WriteLine("> " + line);
                // A throwing command becomes a counted failure and the run continues. For
                // reflective calls the wrapping TargetInvocationException is unwrapped, and the
                // inner exception's full text is printed.
                try { Execute(line); }
                catch (Exception e) { Fail(e is TargetInvocationException && e.InnerException != null ? e.InnerException.ToString() : e.Message); }
            }
        }

        static void Fail(string message) { failures++; Console.WriteLine("[player] " + message); }

        public static void Execute(string line)
        {
            // Only the first space separates command and argument: "type Panel/Name hello world"
            // gives "type" and "Panel/Name hello world".
            string[] w = line.Split(new[] { ' ' }, 2);
            string arg = w.Length > 1 ? w[1].Trim() : "";
            switch (w[0])
            {
                case "load": SceneManager.LoadScene(arg); Loop.Frame(); break;
                // Seconds are parsed with the invariant culture, so "0.5" works whatever the
                // system locale.
                case "wait": Loop.Run(float.Parse(arg, CultureInfo.InvariantCulture)); break;
                case "frames": Loop.Frames(int.Parse(arg)); break;
                case "click": Click(arg); break;
                case "type": Type(arg); break;
                case "call": Call(arg); break;
                case "tree": Tree(arg); break;
                case "rule": GameServer.Server.AddRule(arg); break;
                case "push": GameServer.Server.Push(arg); break;
                // The argument splits at every space: the first word is required, the second
                // defaults to "", and any further words are passed as an array.
                case "fbuser": string[] u = arg.Split(' '); Facebook.Unity.SignInStandIn.Give(u[0], u.Length > 1 ? u[1] : "", u.Skip(2).ToArray()); break;
                // An unknown command is counted as a failure directly instead of throwing.
                default: Fail("unknown command " + w[0]); break;
            }
        }

        static GameObject Target(string path)
        {
            GameObject go = Find(path);
            // Throwing ArgumentException here lets Run report a missing object as an ordinary
            // failure.
            if (go == null) throw new ArgumentException("no object at " + path);
            return go;
        }

        /// <summary>A tap: pointer down, up and click, each to the object or its nearest parent that handles it.</summary>
        public static void Click(string path)
        {
            GameObject go = Target(path);
            // An inactive object fails the command without throwing, so nothing is sent to it.
            if (!go.activeInHierarchy) { Fail(path + " is not active"); return; }
            PointerEventData data = new PointerEventData(EventSystem.current) { button = PointerEventData.InputButton.Left, clickCount = 1 };
            // The press target is the object that handled pointer-down. If none did, it is the
            // nearest object up the hierarchy with a click handler, so pointerPress is set before
            // up and click are sent.
            data.pointerPress = ExecuteEvents.ExecuteHierarchy(go, data, ExecuteEvents.pointerDownHandler) ?? ExecuteEvents.GetEventHandler<IPointerClickHandler>(go);
            ExecuteEvents.ExecuteHierarchy(go, data, ExecuteEvents.pointerUpHandler);
            // Fails only when no click handler ran and no press target was found; an object that
            // handles only pointer-down still counts as clicked.
            if (ExecuteEvents.ExecuteHierarchy(go, data, ExecuteEvents.pointerClickHandler) == null && data.pointerPress == null)
                Fail("nothing at " + path + " takes a click");
        }

        static void Type(string arg)
        {
            // Only the path is split off, so the typed text may contain spaces; without text the
            // field is given "".
            string[] w = arg.Split(new[] { ' ' }, 2);
            InputField field = Target(w[0]).GetComponent<InputField>();
            if (field == null) throw new ArgumentException("no InputField at " + w[0]);
            field.Type(w.Length > 1 ? w[1] : "");
        }

        /// <summary>call PATH Component.Method [args]: a method a designer would have wired to a UI event.</summary>
        static void Call(string arg)
        {
            // Splits at every space, so a call argument cannot contain a space.
            string[] w = arg.Split(' ');
            GameObject go = Target(w[0]);
            // The last dot separates type from method, so "UITools.UICharGenerator.ShowWork" names
            // the type "UITools.UICharGenerator" and the method "ShowWork".
            int dot = w[1].LastIndexOf('.');
            Component c = go.GetComponent(Table.FindType(w[1].Substring(0, dot)));
            if (c == null) throw new ArgumentException("no " + w[1].Substring(0, dot) + " at " + w[0]);
            string[] args = w.Skip(2).ToArray();
            MethodInfo m = null;
            object[] values = null;
            // Starts at the component's runtime type and moves up through base types. DeclaredOnly
            // makes each level offer only its own methods, private ones included, so a derived
            // class's method is found before a base one.
            for (System.Type t = c.GetType(); t != null && m == null; t = t.BaseType)
                foreach (MethodInfo x in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // Candidates must match both name and argument count; overloads with the same
                    // count are tried in turn.
                    if (x.Name != w[1].Substring(dot + 1) || x.GetParameters().Length != args.Length) continue;
                    // values is assigned only once every argument converts. A conversion error
                    // skips to the next overload, and break leaves the inner loop while m set ends
                    // the outer one.
                    try { values = x.GetParameters().Select((p, i) => Argument(args[i], p.ParameterType)).ToArray(); m = x; break; }
                    catch (Exception e) when (e is InvalidCastException || e is FormatException || e is ArgumentException) { }
                }
            if (m == null) throw new ArgumentException(c.GetType().Name + " has no method " + w[1].Substring(dot + 1) + " taking " + string.Join(" ", args));
            // An exception thrown by the called method arrives wrapped in
            // TargetInvocationException, which Run unwraps.
            m.Invoke(c, values);
        }

        /// <summary>An argument of a called method: an enum name, a pointer event, or a number, bool or text.</summary>
        static object Argument(string arg, System.Type type)
        {
            // Enum.Parse matches the member name, case-sensitively.
            if (type.IsEnum) return Enum.Parse(type, arg);
            if (type == typeof(PointerEventData)) return Pointer(arg);
            // Uses the invariant culture: "1.5" becomes a float, "true" a bool, and a string
            // parameter gets the text as it is.
            return Convert.ChangeType(arg, type, CultureInfo.InvariantCulture);
        }

        /// <summary>A pointer event for a drag handler: "DX,DY" is its delta.</summary>
        static PointerEventData Pointer(string arg)
        {
            // "3,-2" gives a delta of (3, -2).
            float[] d = arg.Split(',').Select(x => float.Parse(x, CultureInfo.InvariantCulture)).ToArray();
            return new PointerEventData(EventSystem.current) { button = PointerEventData.InputButton.Left, delta = new Vector2(d[0], d[1]) };
        }

        /// <summary>Prints the objects: a "-" for an inactive one, components, and the values a tester looks at.</summary>
        public static void Tree(string path)
        {
            // An empty path prints every root in the loaded scenes, inactive ones included;
            // otherwise Target throws when the path is not found.
            IEnumerable<GameObject> roots = path.Length == 0 ? AllRoots() : new[] { Target(path) };
            foreach (GameObject go in roots) Print(go.transform, 0);
        }

        static void Print(Transform t, int depth)
        {
            // Indents two spaces per level.
            StringBuilder sb = new StringBuilder(new string(' ', depth * 2));
            // The "-" reflects activeSelf, the object's own flag, so a child under an inactive
            // parent prints without "-".
            sb.Append(t.gameObject.activeSelf ? "" : "-").Append(t.name);
            // Skip(1) drops the first component, which Unity always returns as the Transform.
            Component[] comps = t.GetComponents<Component>().Skip(1).ToArray();
            if (comps.Length > 0) sb.Append(" [").Append(string.Join(", ", comps.Select(c => c.GetType().Name))).Append("]");
            // Position is printed only when it differs from zero.
            if (t.localPosition != Vector3.zero) sb.Append(" pos=").Append(t.localPosition);
            foreach (Component c in comps)
            {
                // The else-if chain adds at most one value per component. Newlines in text are
                // escaped so each object stays on one line.
                if (c is Text text) sb.Append(" text=\"").Append(text.text.Replace("\n", "\\n")).Append('"');
                else if (c is InputField input) sb.Append(" input=\"").Append(input.text).Append('"');
                else if (c is Toggle toggle) sb.Append(" isOn=").Append(toggle.isOn);
                else if (c is UITools.UICharGenerator chars) sb.Append(" words=\"").Append(chars.sWork).Append('"');
                else if (c is Image image)
                {
                    if (image.sprite != null) sb.Append(" sprite=").Append(image.sprite.name);
                    if (image.type == Image.Type.Filled) sb.Append(" fill=").Append(image.fillAmount.ToString("0.##", CultureInfo.InvariantCulture));
                }
                else if (c is SpriteRenderer sr && sr.sprite != null) sb.Append(" sprite=").Append(sr.sprite.name);
                else if (c is AudioSource audio && audio.clip != null) sb.Append(" clip=").Append(audio.clip.name);
                // These two checks stand apart from the chain above, so they apply to any
                // component as well as its printed value.
                if (c is Selectable s && !s.interactable) sb.Append(" (not interactable)");
                if (c is Behaviour b && !b.enabled) sb.Append(" (" + c.GetType().Name + " disabled)");
            }
            Console.WriteLine(sb.ToString());
            // Children print after their parent, one level deeper, in sibling order.
            foreach (Transform child in t) Print(child, depth + 1);
        }
    }
}
