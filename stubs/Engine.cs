// Stand-in for the Unity engine's player loop: scenes, script messages, coroutines, Invoke,
// copies and destroys, run one frame (1/30 s) at a time; and the device, typed commands in place
// of mouse, keyboard and screen.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

namespace StandIn {
    public static class Engine {
        public const float FrameTime = 1f / 30;
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Object> destroyQueue = new List<Object>();
        static readonly List<Routine> routines = new List<Routine>();
        static readonly List<(MonoBehaviour owner, string method, double due)> invokes = new List<(MonoBehaviour, string, double)>();
        static readonly Dictionary<string, (int index, Action build)> scenes = new Dictionary<string, (int, Action)>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static bool building;
        static int frame;
        static double clock, realClock;
        internal static string pendingScene;
        internal static GameObject mouseTarget;
        internal static string mouseMessage;

        public static string sceneName { get; private set; }
        public static int sceneIndex { get; private set; }

        class Routine {
            public MonoBehaviour owner;
            public IEnumerator body;
            public string name;
            public double wake;
            public int frame;
            public bool done;
        }

        public static void RegisterScene (string name, int buildIndex, Action build) { scenes[name] = (buildIndex, build); }
        public static string SceneName (int buildIndex) => scenes.FirstOrDefault(s => s.Value.index == buildIndex).Key;

        // Drops every object and run-time state, and the saved preferences: a new run of the game.
        public static void Reset () {
            Unload();
            sceneName = null;
            PlayerPrefs.DeleteAll();
            Time.timeScale = 1;
            AudioListener.volume = 1;
            Screen.SetResolution(1920, 1080, false);
        }

        static void Unload () {
            objects.ForEach(o => o.destroyed = true);
            objects.Clear();
            behaviours.Clear();
            routines.Clear();
            invokes.Clear();
            destroyQueue.Clear();
            Physics.Clear();
            GUI.drawn.Clear();
            pendingScene = null;
        }

        public static void LoadScene (string name) {
            if (name == null || !scenes.TryGetValue(name, out var scene)) {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
                return;
            }
            Unload();
            sceneName = name;
            sceneIndex = scene.index;
            building = true;
            try {
                scene.build();
            } finally {
                building = false;
            }
            objects.Where(o => o.transform.parent == null).ToList().ForEach(Refresh);
        }

        // One frame, in Unity's order.
        public static void Frame () {
            frame++;
            // Each frame lasts exactly FrameTime times Time.timeScale, so deltaTime never varies
            // between frames as it does in Unity. With a time scale of 0.5, every frame adds 1/60
            // s to Time.time.
            Time.deltaTime = FrameTime * Time.timeScale;
            clock += Time.deltaTime;
            realClock += FrameTime;
            Time.time = (float)clock;
            Time.realtimeSinceStartup = (float)realClock;
            foreach (MonoBehaviour b in behaviours.ToList().Where(b => b.live && !b.started)) {
                b.started = true;
                Send(b, "Start");
            }
            // FixedUpdate runs exactly once per frame here, with no separate fixed time step.
            // Unity runs it zero or more times per frame, at Time.fixedDeltaTime.
            Call("FixedUpdate");
            Physics.Step();
            if (mouseTarget != null && !mouseTarget.destroyed) {
                SendAll(mouseTarget, mouseMessage);
            }
            Call("Update");
            foreach (Routine r in routines.ToList().Where(r => !r.done && r.frame < frame && clock >= r.wake - 1e-6)) {
                Step(r);
            }
            routines.RemoveAll(r => r.done);
            // A method name the owner doesn't have is passed over silently, because Send returns
            // when no method is found. Unity logs an error saying the method couldn't be called.
            foreach (var call in invokes.Where(i => clock >= i.due - 1e-6).ToList()) {
                invokes.Remove(call);
                if (!call.owner.destroyed) {
                    Send(call.owner, call.method);
                }
            }
            foreach (GameObject o in objects.ToList()) {
                foreach (Animation a in o.components.OfType<Animation>().ToList()) {
                    if (o.activeInHierarchy) {
                        a.Advance(Time.deltaTime);
                    } else {
                        a.current = null;
                    }
                }
            }
            Call("LateUpdate");
            GUI.drawn.Clear();
            Call("OnGUI");
            foreach (Object o in destroyQueue.ToList()) {
                DestroyNow(o);
            }
            destroyQueue.Clear();
            if (pendingScene != null) {
                LoadScene(pendingScene);
            }
        }

        static void Call (string message) {
            foreach (MonoBehaviour b in behaviours.ToList()) {
                if (b.live && b.started) {
                    Send(b, message);
                }
            }
        }

        internal static MethodInfo Method (Type type, string name) {
            if (!methods.TryGetValue((type, name), out MethodInfo found)) {
                for (Type t = type; found == null && t != typeof(MonoBehaviour); t = t.BaseType) {
                    found = t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                        .FirstOrDefault(m => m.Name == name && m.GetParameters().Length <= 1);
                }
                methods[(type, name)] = found;
            }
            return found;
        }

        // A message is found by name on the script, whatever its access.
        internal static void Send (MonoBehaviour b, string message, object arg = null) {
            MethodInfo m = Method(b.GetType(), message);
            if (m == null) {
                return;
            }
            try {
                m.Invoke(b, m.GetParameters().Length == 0 ? null : new[] { arg });
            } catch (TargetInvocationException e) {
                Report(e.InnerException);
            }
        }

        internal static void SendAll (GameObject target, string message, object arg = null) {
            foreach (MonoBehaviour b in target.components.OfType<MonoBehaviour>().ToList()) {
                if (b.live) {
                    Send(b, message, arg);
                }
            }
        }

        // As Unity's console shows it; the frame goes on.
        static void Report (Exception e) {
            string where = e.StackTrace?.Split('\n').FirstOrDefault()?.Trim();
            Console.WriteLine(e.GetType().Name + ": " + e.Message + (where == null ? "" : "\n  " + where));
        }

        static IEnumerable<Transform> Subtree (Transform t) => new[] { t }.Concat(t.children.ToList().SelectMany(Subtree));

        // Awake and OnEnable when an object becomes active, OnDisable when it stops being so.
        internal static void Refresh (GameObject go) {
            if (building) {
                return;
            }
            foreach (Transform t in Subtree(go.transform).ToList()) {
                foreach (Component c in t.gameObject.components.ToList()) {
                    if (c is MonoBehaviour b && !b.destroyed) {
                        if (t.gameObject.activeInHierarchy && !b.awoken) {
                            b.awoken = true;
                            Send(b, "Awake");
                        }
                        bool on = t.gameObject.activeInHierarchy;
                        if (on && !b.live) {
                            b.live = true;
                            Send(b, "OnEnable");
                        } else if (!on && b.live) {
                            b.live = false;
                            Send(b, "OnDisable");
                            StopRoutines(b, null);
                        }
                    } else if (c is Animation a && t.gameObject.activeInHierarchy && a.playAutomatically && a.lastPlayed == null) {
                        a.Play();
                    }
                }
            }
        }

        internal static Component AddComponent (GameObject go, Type type) {
            Component c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = go;
            go.components.Add(c);
            if (c is MonoBehaviour b) {
                Fill(b);
                behaviours.Add(b);
                Refresh(go);
            }
            return c;
        }

        // As Unity's serializer leaves them: empty arrays and lists, new [Serializable] objects, "".
        static void Fill (object target) {
            foreach (FieldInfo f in target.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance).Where(f => f.GetValue(target) == null)) {
                Type t = f.FieldType;
                if (t == typeof(string)) {
                    f.SetValue(target, "");
                } else if (t.IsArray) {
                    f.SetValue(target, Array.CreateInstance(t.GetElementType(), 0));
                } else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) || t.IsClass && t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Object).IsAssignableFrom(t)) {
                    object value = Activator.CreateInstance(t);
                    Fill(value);
                    f.SetValue(target, value);
                }
            }
        }

        // Copies the object and its children; references inside the copy point at the copy.
        internal static GameObject Clone (GameObject original, Vector3 position, Quaternion rotation) {
            var map = new Dictionary<Object, Object>();
            var pairs = new List<(Component from, Component to)>();
            GameObject Copy (GameObject from, Transform parent) {
                GameObject to = new GameObject(from.name) { tag = from.tag, layer = from.layer, isStatic = from.isStatic, activeSelf = from.activeSelf };
                map[from] = to;
                map[from.transform] = to.transform;
                to.transform.Attach(parent);
                to.transform.localPosition = from.transform.localPosition;
                to.transform.localRotation = from.transform.localRotation;
                to.transform.localScale = from.transform.localScale;
                foreach (Component c in from.components.Where(c => !(c is Transform))) {
                    Component n = (Component)Activator.CreateInstance(c.GetType(), true);
                    n.gameObject = to;
                    to.components.Add(n);
                    map[c] = n;
                    pairs.Add((c, n));
                    if (n is MonoBehaviour b) {
                        behaviours.Add(b);
                    }
                }
                foreach (Transform child in from.transform.children.ToList()) {
                    Copy(child.gameObject, to.transform);
                }
                return to;
            }
            GameObject root = Copy(original, null);
            root.name = original.name + "(Clone)";
            root.transform.localPosition = position;
            root.transform.localRotation = rotation;
            foreach (var (from, to) in pairs) {
                // Every public field is copied, but only Object references and arrays of them are
                // remapped to the copy. Lists and [Serializable] instances end up shared between
                // original and copy, and private [SerializeField] fields are not copied. Unity's
                // Instantiate serializes instead, so the copy gets its own lists and objects and
                // only serialized fields are carried over.
                foreach (FieldInfo f in from.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance)) {
                    f.SetValue(to, Remap(f.GetValue(from), map));
                }
                to.CopiedFrom(from);
            }
            Refresh(root);
            return root;
        }

        static object Remap (object value, Dictionary<Object, Object> map) {
            if (value is Object o) {
                return map.TryGetValue(o, out Object copy) ? copy : o;
            }
            if (value is Array a && typeof(Object).IsAssignableFrom(a.GetType().GetElementType())) {
                Array copy = (Array)a.Clone();
                for (int i = 0; i < a.Length; i++) {
                    copy.SetValue(Remap(a.GetValue(i), map), i);
                }
                return copy;
            }
            return value;
        }

        static void DestroyNow (Object o) {
            if (o.destroyed) {
                return;
            }
            if (o is GameObject g) {
                foreach (Transform t in Subtree(g.transform).ToList()) {
                    t.gameObject.components.ForEach(Kill);
                    t.gameObject.destroyed = true;
                    objects.Remove(t.gameObject);
                }
                g.transform.Attach(null);
            } else if (o is Component c) {
                Kill(c);
                c.gameObject.components.Remove(c);
            }
        }

        /// <summary>
        /// Destroying a script sends only OnDisable here. Unity also sends OnDestroy to a script
        /// that has woken.
        /// </summary>
        static void Kill (Component c) {
            if (c is MonoBehaviour b) {
                if (b.live) {
                    b.live = false;
                    Send(b, "OnDisable");
                }
                StopRoutines(b, null);
                invokes.RemoveAll(i => i.owner == b);
                behaviours.Remove(b);
            }
            c.destroyed = true;
        }

        internal static void StartRoutine (MonoBehaviour owner, IEnumerator body, string name) {
            if (!owner.gameObject.activeInHierarchy) {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return;
            }
            Routine r = new Routine { owner = owner, body = body, name = name };
            routines.Add(r);
            Step(r);
        }

        static void Step (Routine r) {
            try {
                if (!r.body.MoveNext()) {
                    r.done = true;
                    return;
                }
            } catch (Exception e) {
                Report(e);
                r.done = true;
                return;
            }
            r.frame = frame;
            // Only WaitForSeconds delays a routine by time. Any other yielded value, such as null,
            // WaitForEndOfFrame, another IEnumerator or a Coroutine, resumes the routine in the
            // next frame's coroutine pass. Unity instead waits for the end of the frame, or runs
            // the nested routine to its end.
            r.wake = clock + (r.body.Current is WaitForSeconds w ? w.seconds : 0);
        }

        internal static void StopRoutines (MonoBehaviour owner, string name) {
            foreach (Routine r in routines.Where(r => r.owner == owner && (name == null || r.name == name))) {
                r.done = true;
            }
        }

        internal static void Later (MonoBehaviour owner, string method, float delay) { invokes.Add((owner, method, clock + delay)); }
    }
}
