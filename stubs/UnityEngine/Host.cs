// Stand-in for the Unity player around the game: frames, lifecycle, input, scenes. Used only by example/ and tests/.
//   Reset()                                   destroy everything (OnDisable/OnDestroy sent), forget scenes, input, prefs, time, quit
//   Step(float deltaTime = 1/60) -> bool      one frame; false (and nothing run) once the application quit
//   NewPrefab(name) -> GameObject             a prefab asset outside the world; Instantiate makes live copies
//   RegisterScene(name, build)                a scene for SceneManager/Application loads; build index = registration order
//   Press/Release(KeyCode), MoveMouse(Vector2), PressMouse/ReleaseMouse(int), Touch(fingerId, position, phase)
//   settings: platform, isEditor, installerName, version, mousePresent; readouts: lastOpenedUrl, hasQuit
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static partial class Host
    {
        public static RuntimePlatform platform = RuntimePlatform.LinuxPlayer;
        public static bool isEditor;
        public static string installerName = "", version = "1.0";
        public static bool mousePresent = true;
        public static string lastOpenedUrl { get; internal set; }
        public static bool hasQuit { get; private set; }
        internal static bool quitRequested;

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Component> components = new List<Component>();
        internal static readonly List<Object> pendingDestroy = new List<Object>();
        internal static readonly List<Component> pendingStart = new List<Component>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<Component> held = new List<Component>();
        internal static int hold;
        internal static GameObject creating;

        static readonly List<(string name, Action build)> builds = new List<(string, Action)>();
        internal static readonly List<SceneData> loaded = new List<SceneData>();
        static readonly List<Action> sceneOps = new List<Action>();
        static SceneData active = FirstScene(), building, ddol;
        internal static SceneData CurrentScene => building ?? active;
        internal static SceneData DontDestroyScene => ddol ?? (ddol = new SceneData("DontDestroyOnLoad", -1) { isLoaded = true });
        internal static int levelCount => builds.Count;

        static partial void ResetAreas();

        public static void Reset()
        {
            // as in Unity, an exception in one object's OnDisable/OnDestroy is logged and the others still go (and unhook)
            try { foreach (var g in objects.ToArray()) if ((object)g.transform.parentT == null) try { DestroyNow(g); } catch (Exception e) { Debug.LogException(e); } }
            finally
            {
                objects.Clear(); components.Clear(); pendingDestroy.Clear(); pendingStart.Clear(); coroutines.Clear();
                held.Clear(); hold = 0; creating = null;
                builds.Clear(); sceneOps.Clear(); building = ddol = null; active = FirstScene();
                SceneManager.ClearEvents();
                Time.Reset(); Input.Reset(); PlayerPrefs.DeleteAll(); Random.InitState(0);
                platform = RuntimePlatform.LinuxPlayer; isEditor = false; installerName = ""; version = "1.0"; mousePresent = true;
                lastOpenedUrl = null; hasQuit = quitRequested = false; Application.targetFrameRate = -1;
                ResetAreas();
            }
        }

        public static bool Step(float deltaTime = 1f / 60f)
        {
            if (hasQuit) return false;
            Time.Advance(deltaTime);
            Input.NextFrame();
            for (int i = 0; i < pendingStart.Count; i++)
            {
                var c = pendingStart[i];
                if (c.on && !c.started) { c.started = true; c.Send("Start"); }
            }
            pendingStart.Clear();
            // FixedUpdate runs exactly once per Step while timeScale is above zero, whatever
            // deltaTime is, unlike Unity, which runs it as many times as fixed timesteps fit in
            // the frame.
            if (Time.timeScale > 0) Broadcast("FixedUpdate");
            Broadcast("Update");
            foreach (var co in coroutines.ToArray()) if (co.Ready(false)) co.Advance();
            Broadcast("LateUpdate");
            foreach (var co in coroutines.ToArray()) if (co.Ready(true)) co.Advance();
            while (pendingDestroy.Count > 0)
            {
                var list = pendingDestroy.ToArray();
                pendingDestroy.Clear();
                foreach (var o in list) DestroyNow(o);
            }
            var ops = sceneOps.ToArray();
            sceneOps.Clear();
            foreach (var op in ops) op();
            if (!quitRequested) return true;
            foreach (var mb in Live<MonoBehaviour>()) if (mb.on) mb.Send("OnApplicationQuit");
            hasQuit = true;
            return false;
        }

        static void Broadcast(string message)
        {
            // as in Unity, a component switched on during this phase gets the message from the next frame on
            foreach (var c in components.FindAll(c => c.on && c.started)) if (c.on) c.Send(message);
        }

        public static GameObject NewPrefab(string name)
        {
            var g = new GameObject(name) { prefab = true };
            g.sceneData = null;
            return g;
        }

        // components of type T on world objects, active in hierarchy, not destroyed, in creation order
        internal static List<T> Live<T>() where T : Component
        {
            var r = new List<T>();
            foreach (var c in components) if (c is T t && !c.destroyed && c.go.activeInHierarchy && c.go.InWorld) r.Add(t);
            return r;
        }

        // ---- lifecycle
        internal static Component Create(GameObject g, Type type)
        {
            var prev = creating;
            creating = g;
            try
            {
                var c = (Component)Activator.CreateInstance(type, true);
                g.components.Add(c);
                components.Add(c);
                return c;
            }
            finally { creating = prev; }
        }

        internal static void Added(Component c)
        {
            if (hold > 0) { c.held = true; held.Add(c); }
            else Sync(c);
        }

        // objects made while a scene builds or a copy is made wake together afterwards, in creation order
        internal static void Release()
        {
            if (--hold > 0) return;
            var list = held.ToArray();
            held.Clear();
            foreach (var c in list) c.held = false;
            foreach (var c in list) Sync(c);
        }

        // brings a component's Awake/OnEnable/OnDisable state in line with its object
        internal static void Sync(Component c)
        {
            if (c.destroyed || c.held || c is Transform) return;
            var g = c.go;
            if (!c.awoken && g.activeInHierarchy && g.InWorld)
            {
                c.awoken = true;
                c.Send("Awake");
                if (c.destroyed) return;
            }
            bool want = c.awoken && g.activeInHierarchy && g.InWorld && (!(c is Behaviour b) || b._enabled);
            if (want != c.on)
            {
                c.on = want;
                if (!want) c.Send("OnDisable");
                else { c.Send("OnEnable"); if (!c.started) pendingStart.Add(c); }
            }
            if (c is MonoBehaviour mb && !g.activeInHierarchy) StopCoroutines(mb);
        }

        internal static void UpdateTree(GameObject g)
        {
            foreach (var c in g.components.ToArray()) Sync(c);
            foreach (var t in g.transform.children.ToArray()) UpdateTree(t.go);
        }

        internal static void StopCoroutines(MonoBehaviour mb)
        {
            for (int i = coroutines.Count - 1; i >= 0; i--) if ((object)coroutines[i].owner == mb) coroutines[i].Stop();
        }

        internal static void DestroyNow(Object o)
        {
            if (Object.Dead(o)) return;
            switch (o)
            {
                case GameObject g:
                    var all = new List<GameObject>();
                    Subtree(g, all);
                    foreach (var x in all) foreach (var c in x.components.ToArray()) Kill(c);
                    foreach (var x in all)
                    {
                        x.destroyed = true;
                        objects.Remove(x);
                        foreach (var c in x.components) { c.destroyed = true; components.Remove(c); }
                    }
                    g.transform.parentT?.children.Remove(g.transform);
                    break;
                case Transform _: break;
                case Component c:
                    Kill(c);
                    c.destroyed = true;
                    c.go.components.Remove(c);
                    components.Remove(c);
                    break;
                default:
                    o.Send("OnDisable");
                    o.Send("OnDestroy");
                    o.destroyed = true;
                    break;
            }
        }
        static void Subtree(GameObject g, List<GameObject> all)
        {
            all.Add(g);
            foreach (var t in g.transform.children) Subtree(t.go, all);
        }
        static void Kill(Component c)
        {
            if (c.on) { c.on = false; c.Send("OnDisable"); }
            if (c.awoken) { c.awoken = false; c.Send("OnDestroy"); }
            if (c is MonoBehaviour mb) StopCoroutines(mb);
        }

        // ---- scenes
        static SceneData FirstScene()
        {
            loaded.Clear();
            var s = new SceneData("first", -1) { isLoaded = true };
            loaded.Add(s);
            return s;
        }

        public static void RegisterScene(string name, Action build) => builds.Add((name, build));
        internal static int SceneIndex(string name) => builds.FindIndex(b => b.name == name);

        internal static AsyncOperation LoadScene(int index, LoadSceneMode mode)
        {
            if (index < 0 || index >= builds.Count)
            {
                Debug.LogError($"Scene with build index {index} couldn't be loaded because it has not been registered");
                return null;
            }
            var op = new AsyncOperation();
            // The load runs all at once at the end of the Step that asked for it, and the
            // operation is done then, whereas Unity completes an async load only in a later frame.
            sceneOps.Add(() =>
            {
                if (mode == LoadSceneMode.Single) foreach (var s in loaded.ToArray()) Unload(s);
                var scene = new SceneData(builds[index].name, index);
                loaded.Add(scene);
                if (mode == LoadSceneMode.Single) active = scene;
                var prev = building;
                building = scene;
                hold++;
                try { builds[index].build(); }
                finally { building = prev; Release(); }
                scene.isLoaded = true;
                op.isDone = true;
                SceneManager.RaiseLoaded(new Scene(scene), mode);
            });
            return op;
        }

        internal static AsyncOperation UnloadScene(string name)
        {
            var scene = loaded.Find(s => s.name == name);
            if (scene == null) { Debug.LogError($"Scene '{name}' to unload is invalid"); return null; }
            var op = new AsyncOperation();
            sceneOps.Add(() => { Unload(scene); op.isDone = true; });
            return op;
        }

        static void Unload(SceneData scene)
        {
            foreach (var g in objects.ToArray())
                if (!g.destroyed && (object)g.transform.parentT == null && g.sceneData == scene) DestroyNow(g);
            scene.isLoaded = false;
            loaded.Remove(scene);
            if (active == scene && loaded.Count > 0) active = loaded[0];
        }

        // ---- input
        public static void Press(KeyCode key) { Input.held.Add(key); Input.pressed.Add(key); }
        public static void Release(KeyCode key) { Input.held.Remove(key); Input.released.Add(key); }
        public static void PressMouse(int button) => Press(KeyCode.Mouse0 + button);
        public static void ReleaseMouse(int button) => Release(KeyCode.Mouse0 + button);
        public static void MoveMouse(Vector2 position) => Input.mousePosition = position;
        public static void Touch(int fingerId, Vector2 position, TouchPhase phase)
        {
            int i = Input.touchList.FindIndex(t => t.fingerId == fingerId);
            var touch = i >= 0 ? Input.touchList[i] : new Touch { fingerId = fingerId, position = position };
            touch.deltaPosition = position - touch.position;
            touch.position = position;
            touch.phase = phase;
            if (i >= 0) Input.touchList[i] = touch; else Input.touchList.Add(touch);
            Input.freshTouches.Add(fingerId);
        }
    }
}
