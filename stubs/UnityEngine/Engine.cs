// Stand-in for the Unity player loop: the scene's objects, the life cycle (Awake, OnEnable, Start, Update,
// OnDisable, OnDestroy), coroutines, frames, input, scene loads and destroys. Host, at the bottom, is the
// small part only a host (the example, the tests) calls: it does Unity's part of building scenes and feeding taps.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    static class Engine
    {
        internal enum Wait { None, Frame, Fixed, EndOfFrame }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<KeyValuePair<Object, double>> destroyQueue = new List<KeyValuePair<Object, double>>();
        internal static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
        internal static bool building;
        internal static int frame;
        internal static double time;
        internal static string pendingLevel;

        internal static void Send(Component c, string message)
        {
            if (!(c is MonoBehaviour)) return;
            string key = c.GetType().FullName + "." + message;
            if (!methods.TryGetValue(key, out MethodInfo m))
            {
                for (Type t = c.GetType(); m == null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    m = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                }
                methods[key] = m;
            }
            if (m == null) return;
            try
            {
                m.Invoke(c, null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }

        internal static void Wake(Component c)
        {
            if (c.destroyed) return;
            if (!c.awoken)
            {
                c.awoken = true;
                Send(c, "Awake");
            }
            if (!c.enabledCalled && !c.destroyed && (!(c is Behaviour b) || b.enabled))
            {
                c.enabledCalled = true;
                Send(c, "OnEnable");
            }
        }

        internal static void Sleep(Component c, bool stopCoroutines)
        {
            if (c.enabledCalled)
            {
                c.enabledCalled = false;
                Send(c, "OnDisable");
            }
            if (stopCoroutines) coroutines.ForEach(co => co.done |= co.owner == c);
        }

        internal static void Propagate(GameObject go, bool active)
        {
            if (!go.inScene || building) return;
            foreach (Transform t in go.GetComponentsInChildren<Transform>(true))
            {
                if (active && !t.gameObject.activeInHierarchy) continue;
                foreach (Component c in t.gameObject.components.ToArray())
                {
                    if (active) Wake(c);
                    else Sleep(c, true);
                }
            }
        }

        internal static void WakeAll()
        {
            foreach (GameObject go in objects.ToArray())
            {
                if (!go.activeInHierarchy) continue;
                foreach (Component c in go.components.ToArray()) Wake(c);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (!obj) return;
            if (obj is GameObject go)
            {
                foreach (Transform child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
                foreach (Component c in go.components.ToArray()) DestroyNow(c);
                go.destroyed = true;
                if (go.transform.parent) go.transform.parent.children.Remove(go.transform);
                objects.Remove(go);
            }
            else if (obj is Component c)
            {
                Sleep(c, true);
                if (c.awoken) Send(c, "OnDestroy");
                c.destroyed = true;
                if (!(c is Transform)) c.gameObject.components.Remove(c);
            }
            else obj.destroyed = true;
        }

        internal static GameObject Clone(GameObject source)
        {
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            bool wasBuilding = building;
            building = true;
            GameObject copy = CloneTree(source, null, map);
            building = wasBuilding;
            copy.name = source.name + "(Clone)";
            foreach (KeyValuePair<Object, Object> pair in map)
            {
                if (pair.Key is Component && !(pair.Key is Transform)) CopyFields(pair.Key, pair.Value, map);
            }
            Propagate(copy, true);
            return copy;
        }

        static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            GameObject copy = new GameObject(source.name);
            copy.SetActive(source.activeSelf);
            map[source] = copy;
            map[source.transform] = copy.transform;
            copy.transform.parent = parent;
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localRotation = source.transform.localRotation;
            copy.transform.localScale = source.transform.localScale;
            foreach (Component c in source.components.Skip(1))
            {
                Component made = (Component)Activator.CreateInstance(c.GetType(), true);
                made.gameObject = copy;
                copy.components.Add(made);
                map[c] = made;
            }
            foreach (Transform child in source.transform.children) CloneTree(child.gameObject, copy.transform, map);
            return copy;
        }

        static void CopyFields(Object from, Object to, Dictionary<Object, Object> map)
        {
            for (Type t = from.GetType(); t != typeof(Component); t = t.BaseType)
            {
                bool engine = t.Assembly == typeof(Engine).Assembly;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    object value = f.GetValue(from);
                    // For the game's types only public fields are copied, so a private
                    // [SerializeField] field starts at its default in the copy, whereas Unity's
                    // Instantiate copies it too.
                    if (engine ? value != null && !(value is Object) && !(value is string) && !f.FieldType.IsValueType : !f.IsPublic) continue;
                    f.SetValue(to, Remap(value, map));
                }
            }
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o) return o != null && map.TryGetValue(o, out Object mapped) ? mapped : value;
            // Only generic lists get a fresh copy with remapped items. An array is returned as is,
            // so the clone shares it and its references still point into the original, whereas
            // Unity gives the clone its own array.
            if (value is System.Collections.IList list && value.GetType().IsGenericType)
            {
                System.Collections.IList copy = (System.Collections.IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list) copy.Add(Remap(item, map));
                return copy;
            }
            return value;
        }

        internal static void Resume(Coroutine co)
        {
            co.wait = Wait.None;
            try
            {
                if (!co.routine.MoveNext())
                {
                    co.done = true;
                    return;
                }
            }
            catch (Exception e)
            {
                co.done = true;
                Debug.LogException(e);
                return;
            }
            object current = co.routine.Current;
            co.frame = frame;
            co.until = 0;
            co.waitWhile = null;
            co.child = null;
            co.wait = current is WaitForEndOfFrame ? Wait.EndOfFrame : current is WaitForFixedUpdate ? Wait.Fixed : Wait.Frame;
            if (current is WaitForSeconds w) co.until = time + w.seconds - 1e-6;
            if (current is WaitWhile ww) co.waitWhile = ww.predicate;
            if (current is Coroutine c) co.child = c;
        }

        static void RunCoroutines(Wait wait)
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.done || co.wait != wait || (wait != Wait.EndOfFrame && co.frame >= frame)) continue;
                if (time < co.until || (co.child != null && !co.child.done)) continue;
                if (co.waitWhile != null && co.waitWhile()) continue;
                Resume(co);
            }
        }

        static IEnumerable<Component> Live()
        {
            return objects.ToArray().Where(go => go.activeInHierarchy).SelectMany(go => go.components.ToArray());
        }

        internal static void Step()
        {
            frame++;
            time += Host.DeltaTime;
            Input.NextFrame();
            foreach (Component c in Live())
            {
                if (c is MonoBehaviour m && m.awoken && m.enabled && !m.started && !m.destroyed)
                {
                    m.started = true;
                    Send(m, "Start");
                }
            }
            // Coroutines waiting on WaitForFixedUpdate resume once per frame here. Unity resumes
            // them after each fixed step, and a frame may have none or several.
            RunCoroutines(Wait.Fixed);
            foreach (Component c in Live())
            {
                // Each frame sends only Start and Update; unlike Unity, no FixedUpdate or
                // LateUpdate message is sent.
                if (c is MonoBehaviour m && m.started && m.enabled && !m.destroyed && m.gameObject.activeInHierarchy) Send(m, "Update");
            }
            foreach (Component c in Live())
            {
                if (c is Animator a) a.Advance();
                if (c is AudioSource s) s.Advance();
            }
            RunCoroutines(Wait.Frame);
            RunCoroutines(Wait.EndOfFrame);
            Input.MouseUpAsButton();
            if (pendingLevel != null)
            {
                string level = pendingLevel;
                pendingLevel = null;
                Load(level);
            }
            foreach (KeyValuePair<Object, double> due in destroyQueue.ToArray())
            {
                if (due.Value > time + 1e-6) continue;
                destroyQueue.Remove(due);
                DestroyNow(due.Key);
            }
            coroutines.RemoveAll(co => co.done);
        }

        internal static void Load(string level)
        {
            foreach (GameObject go in objects.ToArray())
            {
                if (go.transform.parent == null && !go.dontDestroy) DestroyNow(go);
            }
            Application.loadedLevelName = level;
            Host.Say("Scene loaded: " + level);
            building = true;
            try
            {
                if (builders.TryGetValue(level, out Action build)) build();
            }
            finally
            {
                building = false;
            }
            WakeAll();
        }
    }

    /// <summary>The host's part: what Unity itself does around the game's scripts. Only hosts call it.</summary>
    public static class Host
    {
        public static float DeltaTime = 1f / 30f;
        public static int ScreenWidth = 1280, ScreenHeight = 720;
        public static NetworkReachability Reachability = NetworkReachability.NotReachable;
        public static string BundleIdentifier = "com.example.pepa";
        public static bool Echo = true;
        public static readonly List<string> Log = new List<string>();

        internal static void Say(string line)
        {
            Log.Add(line);
            if (Echo) Console.WriteLine(line);
        }

        /// <summary>Destroys every object and forgets scenes, resources, preferences, purchases and the log.</summary>
        public static void Reset()
        {
            foreach (GameObject go in Engine.objects.ToArray()) Engine.DestroyNow(go);
            Engine.coroutines.Clear();
            Engine.destroyQueue.Clear();
            Engine.builders.Clear();
            Engine.pendingLevel = null;
            Engine.frame = 0;
            Engine.time = 0;
            Resources.assets.Clear();
            PlayerPrefs.DeleteAll();
            OBTAVEL_Prototype.BillingManager.purchased.Clear();
            Input.Reset();
            Random.state = new System.Random(0);
            Reachability = NetworkReachability.NotReachable;
            Log.Clear();
        }

        /// <summary>Registers what a scene's file would hold: build runs each time the scene loads.</summary>
        public static void Scene(string name, Action build)
        {
            Engine.builders[name] = build;
        }

        /// <summary>Loads a scene at once, as the player does with the first scene.</summary>
        public static void LoadScene(string name)
        {
            Engine.Load(name);
        }

        /// <summary>Takes an object out of the scene: it becomes a prefab, an asset that Instantiate copies.</summary>
        public static T Prefab<T>(T obj) where T : Object
        {
            GameObject go = obj as GameObject ?? ((Component)(Object)obj).gameObject;
            foreach (Transform t in go.GetComponentsInChildren<Transform>(true))
            {
                t.gameObject.inScene = false;
                Engine.objects.Remove(t.gameObject);
            }
            return obj;
        }

        /// <summary>Puts an asset (a prefab, a clip) into Resources under path.</summary>
        public static void Resource(string path, Object asset)
        {
            Resources.assets[path] = asset is GameObject || asset is Component ? Prefab(asset) : asset;
        }

        public static void Step(int frames = 1)
        {
            for (int i = 0; i < frames; i++) Engine.Step();
        }

        public static void Run(float seconds)
        {
            Step((int)Math.Ceiling(seconds / DeltaTime - 1e-4));
        }

        /// <summary>Advances frames until condition holds; false if it still does not after maxSeconds.</summary>
        public static bool RunUntil(Func<bool> condition, float maxSeconds)
        {
            for (float t = 0; t < maxSeconds; t += DeltaTime)
            {
                if (condition()) return true;
                Engine.Step();
            }
            return condition();
        }

        public static void Press(Vector3 world)
        {
            Input.Press(ToScreen(world));
        }

        public static void Move(Vector3 world)
        {
            Input.pointer = ToScreen(world);
        }

        public static void Release()
        {
            Input.Release();
        }

        /// <summary>Presses and releases the pointer on a world position, one frame each.</summary>
        public static void Tap(Vector3 world)
        {
            Press(world);
            Step();
            Release();
            Step();
        }

        public static void Key(KeyCode key)
        {
            Input.Key(key);
        }

        static Vector3 ToScreen(Vector3 world)
        {
            Camera cam = Camera.main;
            float unit = ScreenHeight / 2f / cam.orthographicSize;
            Vector3 p = cam.transform.position;
            return new Vector3(ScreenWidth / 2f + (world.x - p.x) * unit, ScreenHeight / 2f + (world.y - p.y) * unit, 0);
        }
    }
}
