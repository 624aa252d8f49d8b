// Stand-in for the Unity engine: the player loop, driven from a terminal or by tests.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

namespace UnityEngine {
    static class Engine {
        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<Component> comps = new List<Component>();
        internal static List<Call> invokes = new List<Call>();
        internal static List<Coroutine> routines = new List<Coroutine>();
        internal static List<Object> doomed = new List<Object>();
        internal static long seq;
        internal static bool reload;
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        internal sealed class Call {
            internal MonoBehaviour owner; internal string method; internal double due; internal float rate;
            internal Call(MonoBehaviour o, string m, double d, float r) { owner = o; method = m; due = d; rate = r; }
        }

        internal static MethodInfo Method(Type t, string name) {
            if (methods.TryGetValue((t, name), out var m)) return m;
            for (Type b = t; m == null && b != null && b != typeof(MonoBehaviour); b = b.BaseType)
                m = b.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
            return methods[(t, name)] = m;
        }

        // Calls a message on a component; an exception is logged and the game goes on, as in Unity.
        internal static void Send(Component c, string name) {
            MethodInfo m = Method(c.GetType(), name);
            if (m == null) return;
            Safe(() => {
                object r = m.Invoke(c, null);
                if (r is IEnumerator e) ((MonoBehaviour)c).StartCoroutine(e);
            });
        }

        internal static void Safe(Action a) {
            try {
                a();
            } catch (Exception e) {
                Debug.LogError(e is TargetInvocationException t && t.InnerException != null ? t.InnerException : e);
            }
        }

        // Awake for every not yet awoken component of an active subtree, in creation order.
        internal static void Wake(GameObject root) {
            var list = new List<Component>();
            void Collect(GameObject g) {
                if (!g.activeInHierarchy) return;
                list.AddRange(g.comps.Where(c => !c.awoken));
                foreach (Transform k in g.transform.kids) Collect(k.gameObject);
            }
            Collect(root);
            foreach (Component c in list.OrderBy(c => c.seq)) {
                if (c.awoken || c.destroyed || !c.go.activeInHierarchy) continue;
                c.awoken = true;
                // Only Awake is sent; Unity also sends OnEnable to each enabled behaviour right
                // after its Awake.
                if (c is MonoBehaviour) Send(c, "Awake");
            }
        }

        internal static void Step(Coroutine r) {
            bool more = false;
            Safe(() => more = r.routine.MoveNext());
            if (!more) { routines.Remove(r); return; }
            r.frame = Time.frames;
            // Only WaitForSeconds delays a coroutine here, and any other yielded value resumes it
            // next frame; Unity runs a yielded IEnumerator as a nested coroutine and resumes the
            // outer one only when that finishes.
            r.wakeAt = Time.now + (r.routine.Current is WaitForSeconds w ? w.seconds : 0);
        }

        static bool Running(Behaviour b) => !b.destroyed && b.awoken && b.enabled && b.go.activeInHierarchy;

        // Start runs at the beginning of a frame, before that frame's Updates and input (e.g. after a scene reload).
        internal static void Starts(Component[] snap) {
            foreach (Component c in snap)
                if (c is MonoBehaviour b && !b.started && Running(b)) { b.started = true; Send(b, "Start"); }
        }

        internal static void Frame() {
            Component[] snap = comps.ToArray();
            Starts(snap);
            foreach (Component c in snap)
                if (c is MonoBehaviour b && b.started && Running(b)) Send(b, "Update");
            double eps = 1e-6;
            while (true) {
                Call next = null;
                foreach (Call i in invokes) if (i.due <= Time.now + eps && (next == null || i.due < next.due)) next = i;
                if (next == null) break;
                if (next.rate > 0) next.due += next.rate; else invokes.Remove(next);
                if (next.owner.destroyed) { invokes.Remove(next); continue; }
                MethodInfo m = Method(next.owner.GetType(), next.method);
                if (m == null) Debug.LogError("Trying to Invoke method: " + next.owner.GetType().Name + "." + next.method + " couldn't be called.");
                else Safe(() => m.Invoke(next.owner, null));
            }
            foreach (Coroutine r in routines.ToArray()) {
                if (r.owner.destroyed || !r.owner.go.activeInHierarchy) routines.Remove(r);
                else if (r.frame < Time.frames && r.wakeAt <= Time.now + eps) Step(r);
            }
            // Sources keep advancing while disabled or on inactive objects, whereas Unity stops an
            // AudioSource when it is disabled or its object is deactivated.
            foreach (Component c in comps) if (c is AudioSource a && a.isPlaying && !a.destroyed) a.Advance();
            Safe(() => Player.FrameEnd?.Invoke());
            while (doomed.Count > 0) {
                Object[] d = doomed.ToArray();
                doomed.Clear();
                foreach (Object o in d) Kill(o);
                objects.RemoveAll(o => o.destroyed);
                comps.RemoveAll(c => c.destroyed);
            }
            if (reload) {
                Wipe();
                Safe(Player.builder);
            }
            Time.frames++;
            Input.keys.Clear();
            Input.click = false;
        }

        /// <summary>
        /// Destroyed objects and components get no OnDisable or OnDestroy message here, unlike
        /// Unity.
        /// </summary>
        static void Kill(Object o) {
            if (o.destroyed) return;
            if (o is Component c) {
                c.destroyed = true;
                c.go.comps.Remove(c);
            } else if (o is GameObject g) {
                g.transform._parent?.kids.Remove(g.transform);
                g.transform._parent = null;
                Mark(g);
            }
        }

        static void Mark(GameObject g) {
            g.destroyed = true;
            foreach (Component c in g.comps) c.destroyed = true;
            foreach (Transform k in g.transform.kids) Mark(k.gameObject);
        }

        internal static void Wipe() {
            foreach (GameObject g in objects) Mark(g);
            objects.Clear();
            comps.Clear();
            invokes.Clear();
            routines.Clear();
            doomed.Clear();
            reload = false;
        }
    }

    public static class Player {
        internal static Action builder;
        internal static Action FrameEnd;

        public static void Load(Action buildScene) {
            Engine.Wipe();
            Time.frames = 0;
            Input.keys.Clear();
            Input.click = false;
            Input.mousePosition = default;
            builder = buildScene;
            buildScene();
            Frame();
        }

        public static void Frame() => Engine.Frame();

        public static void Wait(float seconds) {
            long n = Math.Max(1, (long)Math.Round(seconds * 30));
            for (long i = 0; i < n; i++) Frame();
        }

        public static void Key(KeyCode key) {
            Input.keys.Add(key);
            Frame();
        }

        public static bool Click(string nOrPath) {
            GameObject g = Target(nOrPath);
            bool ok = false;
            if (g != null && g.activeInHierarchy) {
                Input.click = true;
                if (g.GetComponent<Button>() is Button b && b.enabled) {
                    ok = true;
                    Engine.Safe(() => b.OnPointerClick(new PointerEventData()));
                } else if (g.GetComponent<Toggle>() is Toggle t && t.enabled) {
                    ok = true;
                    Engine.Safe(() => t.isOn = !t.isOn);
                }
            }
            return Done(ok, g, nOrPath, "clickable");
        }

        public static bool Slide(string nOrPath, float value) {
            GameObject g = Target(nOrPath);
            Slider s = g != null && g.activeInHierarchy ? g.GetComponent<Slider>() : null;
            if (s != null && s.enabled) {
                var e = new PointerEventData();
                Engine.Safe(() => { s.OnPointerDown(e); s.value = value; s.OnPointerUp(e); });
            }
            return Done(s != null && s.enabled, g, nOrPath, "an active slider");
        }

        public static bool Swipe(string nOrPath, int page) {
            GameObject g = Target(nOrPath);
            HorizontalScrollSnap h = g != null && g.activeInHierarchy ? g.GetComponent<HorizontalScrollSnap>() : null;
            if (h != null) Engine.Safe(() => h.Swipe(page));
            return Done(h != null, g, nOrPath, "an active scroll snap");
        }

        static bool Done(bool ok, GameObject g, string target, string what) {
            if (!ok) Console.Out.WriteLine(g == null ? "error: no object " + target : "error: " + target + " is not " + what);
            Frame();
            return ok;
        }

        public static GameObject Find(string path) {
            string[] p = path.Split('/', 2);
            foreach (GameObject root in Engine.objects)
                if (!root.destroyed && root.transform.parent is null && root.name == p[0]) {
                    if (p.Length == 1) return root;
                    Transform t = root.transform.Find(p[1]);
                    if (t != null) return t.gameObject;
                }
            return null;
        }

        static GameObject Target(string s) {
            Engine.Starts(Engine.comps.ToArray());
            if (int.TryParse(s, out int n)) {
                var list = new List<GameObject>();
                Print(null, list);
                return n >= 1 && n <= list.Count ? list[n - 1] : null;
            }
            return Find(s);
        }

        static bool Numbered(GameObject g) => g.GetComponent<Button>() != null || g.GetComponent<Toggle>() != null
            || g.GetComponent<Slider>() != null || g.GetComponent<HorizontalScrollSnap>() != null;

        public static string Screen() {
            var sb = new StringBuilder();
            Print(sb, new List<GameObject>());
            return sb.ToString();
        }

        static void Print(StringBuilder sb, List<GameObject> numbered) {
            foreach (GameObject g in Engine.objects.ToArray())
                if (!g.destroyed && g.transform.parent is null) Print(g, 0, sb, numbered);
        }

        static void Print(GameObject g, int depth, StringBuilder sb, List<GameObject> numbered) {
            if (!g.activeInHierarchy) return;
            if (Numbered(g)) numbered.Add(g);
            if (sb != null) {
                sb.Append(' ', depth * 2);
                if (Numbered(g)) sb.Append('[').Append(numbered.Count).Append("] ");
                sb.Append(g.name);
                if (g.GetComponent<Text>() is Text t) sb.Append(" \"").Append(t.text?.Replace("\n", "\\n")).Append('"');
                if (g.GetComponent<Image>() is Image i && i.enabled && i.sprite != null) sb.Append(" <").Append(i.sprite.name).Append('>');
                if (g.GetComponent<Toggle>() is Toggle o) sb.Append(o.isOn ? " (on)" : " (off)");
                if (g.GetComponent<Slider>() is Slider s) sb.Append(" =").Append(s.value.ToString("0.00", CultureInfo.InvariantCulture));
                if (g.GetComponent<HorizontalScrollSnap>() is HorizontalScrollSnap h) sb.Append(" page ").Append(h.CurrentPage);
                if (g.GetComponent<Selectable>() is Selectable e && !e.enabled) sb.Append(" (disabled)");
                sb.Append('\n');
            }
            foreach (Transform k in g.transform.kids.ToArray()) Print(k.gameObject, depth + 1, sb, numbered);
        }

        public static void Run(Action buildScene) {
            Load(buildScene);
            string line;
            while ((line = Console.ReadLine()) != null) {
                string[] w = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
                if (w.Length == 0) continue;
                string rest = string.Join(" ", w.Skip(1)), head = string.Join(" ", w.Skip(1).Take(w.Length - 2));
                float f = 0;
                bool num = w.Length > 2 && float.TryParse(w[w.Length - 1], NumberStyles.Float, CultureInfo.InvariantCulture, out f);
                switch (w[0]) {
                    case "quit": return;
                    case "screen": Frame(); Console.Out.Write(Screen()); break;
                    case "click" when w.Length > 1: Click(rest); break;
                    case "slide" when num: Slide(head, f); break;
                    case "swipe" when num: Swipe(head, (int)f); break;
                    case "key" when w.Length == 2 && Enum.TryParse(w[1], true, out KeyCode k) && Enum.IsDefined(k) && !char.IsDigit(w[1][0]):
                        Key(k); break;
                    case "wait" when w.Length == 2 && float.TryParse(w[1], NumberStyles.Float, CultureInfo.InvariantCulture, out f):
                        Wait(f); break;
                    default:
                        Console.Out.WriteLine("error: unknown command: " + line.Trim());
                        Frame();
                        break;
                }
            }
        }
    }
}
