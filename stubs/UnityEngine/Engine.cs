// Part of the engine stand-in: the scene's objects and the frame loop that the player and the tests step (messages, Invoke, coroutines, late destroy, scene loads).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Engine
    {
        static readonly List<GameObject> scene = new List<GameObject>();
        static readonly List<(Object obj, float left)> toDestroy = new List<(Object, float)>();
        static readonly Dictionary<string, object[]> sceneTypes = new Dictionary<string, object[]>();
        static string pendingScene;
        static float fixedAccumulator;

        /// <summary>The name of the scene that is loaded now.</summary>
        public static string sceneName { get; private set; } = "";

        /// <summary>
        /// Registers a scene: the behaviour types that stand at its root, each made as a blank prefab and named after
        /// its type, or a (type, object name) pair for a root object named otherwise.
        /// </summary>
        public static void RegisterScene(string name, params object[] roots) { sceneTypes[name] = roots; }

        /// <summary>Clears every object, loaded prefab, pending destroy, touch and time, as a fresh start of the program.</summary>
        public static void Reset()
        {
            foreach (GameObject go in scene.ToArray())
                if (go.transform.parent == null)
                    DestroyNow(go);
            scene.Clear();
            toDestroy.Clear();
            pendingScene = null;
            sceneName = "";
            fixedAccumulator = 0;
            Prefabs.Clear();
            Time.Reset();
            Input.Reset();
        }

        /// <summary>Loads a registered scene at once (SceneManager.LoadScene waits for the end of the frame).</summary>
        public static void LoadScene(string name)
        {
            if (!sceneTypes.TryGetValue(name, out object[] roots))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
                return;
            }
            foreach (GameObject go in scene.ToArray())
                if (go.transform.parent == null && !go.destroyed && !go.keepOnLoad)
                    DestroyNow(go);
            toDestroy.Clear();
            sceneName = name;
            foreach (object root in roots)
            {
                (Type t, string objectName) = root is Type type ? (type, type.Name) : ((Type, string))root;
                Object.Instantiate(Prefabs.Blank(t)).name = objectName;
            }
        }

        internal static void RequestScene(string name) { pendingScene = name; }

        /// <summary>Sends OnApplicationQuit to every running behaviour, as the engine does when the program ends.</summary>
        public static void Quit()
        {
            foreach (MonoBehaviour mb in Running())
                Messages.Send(mb, "OnApplicationQuit");
        }

        /// <summary>Sends OnCollisionEnter2D to both objects' behaviours, as the physics engine would on contact.</summary>
        public static void Collide(GameObject a, GameObject b)
        {
            // Only active, enabled behaviours get the message, and no collider or Rigidbody2D is
            // needed; Unity also sends collision messages to disabled behaviours, and reports
            // contacts only between colliders where a Rigidbody2D is involved.
            foreach (var pair in new[] { (a, b), (b, a) })
                foreach (Component c in pair.Item1.components.ToArray())
                    if (c is MonoBehaviour mb && mb.isActiveAndEnabled)
                        Messages.Send(mb, "OnCollisionEnter2D", new Collision2D(pair.Item2));
        }

        /// <summary>Runs one frame of dt seconds (before timeScale).</summary>
        public static void Step(float dt)
        {
            Time.Advance(dt);
            Input.NextFrame();
            foreach (MonoBehaviour mb in Running())
                if (!mb.started && mb.isActiveAndEnabled && !mb.destroyed)
                {
                    mb.started = true;
                    object r = Messages.Send(mb, "Start");
                    if (r is IEnumerator e)
                        mb.StartCoroutine(e);
                }
            fixedAccumulator += Time.deltaTime;
            while (fixedAccumulator >= Time.fixedDeltaTime && Time.fixedDeltaTime > 0)
            {
                fixedAccumulator -= Time.fixedDeltaTime;
                foreach (MonoBehaviour mb in Running())
                    if (mb.started && mb.isActiveAndEnabled && !mb.destroyed)
                        Messages.Send(mb, "FixedUpdate");
            }
            foreach (MonoBehaviour mb in Running())
                if (mb.started && mb.isActiveAndEnabled && !mb.destroyed)
                    Messages.Send(mb, "Update");
            foreach (MonoBehaviour mb in Running())
                if (!mb.destroyed && mb.gameObject.activeInHierarchy)
                {
                    RunInvokes(mb);
                    RunCoroutines(mb);
                }
            foreach (MonoBehaviour mb in Running())
                if (mb.started && mb.isActiveAndEnabled && !mb.destroyed)
                    Messages.Send(mb, "LateUpdate");
            for (int i = 0; i < toDestroy.Count; i++)
                toDestroy[i] = (toDestroy[i].obj, toDestroy[i].left - Time.deltaTime);
            foreach (var d in toDestroy.ToArray())
                if (d.left <= 0)
                {
                    toDestroy.Remove(d);
                    DestroyNow(d.obj);
                }
            if (pendingScene != null)
            {
                string s = pendingScene;
                pendingScene = null;
                LoadScene(s);
            }
        }

        /// <summary>Runs frames for the given seconds of unscaled time with a fixed step.</summary>
        public static void Run(float seconds, float step = 1f / 30)
        {
            for (float t = 0; t < seconds - 1e-4f; t += step)
                Step(step);
        }

        static void RunInvokes(MonoBehaviour mb)
        {
            foreach (MonoBehaviour.Invocation inv in mb.invokes.ToArray())
            {
                inv.left -= Time.deltaTime;
                if (inv.left > 0 || !mb.invokes.Contains(inv))
                    continue;
                if (inv.repeat > 0)
                    inv.left += inv.repeat;
                else
                    mb.invokes.Remove(inv);
                Messages.Send(mb, inv.method);
                if (mb.destroyed)
                    return;
            }
        }

        static void RunCoroutines(MonoBehaviour mb)
        {
            foreach (Coroutine co in mb.coroutines.ToArray())
            {
                if (!mb.coroutines.Contains(co))
                    continue;
                co.Step(mb, Time.deltaTime);
                if (co.done)
                    mb.coroutines.Remove(co);
            }
        }

        static List<MonoBehaviour> Running()
        {
            List<MonoBehaviour> list = new List<MonoBehaviour>();
            foreach (GameObject go in scene.ToArray())
                if (go.inScene)
                    foreach (Component c in go.components.ToArray())
                        if (c is MonoBehaviour mb)
                            list.Add(mb);
            return list;
        }

        internal static IEnumerable<GameObject> SceneObjects()
        {
            foreach (GameObject go in scene.ToArray())
                if (go.inScene)
                    yield return go;
        }

        internal static void Register(GameObject go)
        {
            if (!scene.Contains(go))
                scene.Add(go);
        }

        /// <summary>Awake and OnEnable for a component added to an active scene object.</summary>
        internal static void ComponentAdded(Component c)
        {
            if (c is MonoBehaviour mb && c.gameObject.inScene)
                Wake(mb);
        }

        static void Wake(MonoBehaviour mb)
        {
            if (mb.destroyed || !mb.gameObject.activeInHierarchy)
                return;
            if (!mb.awoken)
            {
                mb.awoken = true;
                Messages.Send(mb, "Awake");
            }
            if (mb.enabledValue && !mb.onEnableCalled && !mb.destroyed && mb.gameObject.activeInHierarchy)
            {
                mb.onEnableCalled = true;
                Messages.Send(mb, "OnEnable");
            }
        }

        static void Sleep(MonoBehaviour mb)
        {
            if (!mb.onEnableCalled)
                return;
            mb.onEnableCalled = false;
            Messages.Send(mb, "OnDisable");
        }

        /// <summary>A subtree was put in the scene, activated or deactivated: wake or sleep its behaviours.</summary>
        internal static void ActiveChanged(GameObject root)
        {
            foreach (GameObject go in Subtree(root))
            {
                if (go.inScene)
                    Register(go);
                foreach (Component c in go.components.ToArray())
                    if (c is MonoBehaviour mb)
                    {
                        if (go.inScene && go.activeInHierarchy)
                            Wake(mb);
                        else
                        {
                            Sleep(mb);
                            mb.coroutines.Clear();
                        }
                    }
            }
        }

        internal static void EnabledChanged(MonoBehaviour mb)
        {
            if (!mb.gameObject.inScene)
                return;
            if (mb.enabledValue)
                Wake(mb);
            else
                Sleep(mb);
        }

        internal static List<GameObject> Subtree(GameObject root)
        {
            List<GameObject> list = new List<GameObject> { root };
            for (int i = 0; i < list.Count; i++)
                foreach (Transform c in list[i].transform.children)
                    list.Add(c.gameObject);
            return list;
        }

        internal static void DestroyLater(Object obj, float t) { toDestroy.Add((obj, t)); }

        internal static void DestroyNow(Object obj)
        {
            if (obj == null)
                return;
            if (obj is GameObject go)
            {
                List<GameObject> all = Subtree(go);
                foreach (GameObject g in all)
                    foreach (Component c in g.components.ToArray())
                        if (c is MonoBehaviour mb)
                        {
                            Sleep(mb);
                            if (mb.awoken)
                                Messages.Send(mb, "OnDestroy");
                        }
                if (go.transform.parentRef != null)
                    go.transform.parentRef.children.Remove(go.transform);
                go.transform.parentRef = null;
                foreach (GameObject g in all)
                {
                    g.destroyed = true;
                    foreach (Component c in g.components)
                        c.destroyed = true;
                    scene.Remove(g);
                }
            }
            else if (obj is Transform)
                Debug.LogError("Can't destroy Transform component of '" + obj.name + "'.");
            else if (obj is Component comp)
            {
                if (comp is MonoBehaviour mb)
                {
                    Sleep(mb);
                    if (mb.awoken)
                        Messages.Send(mb, "OnDestroy");
                }
                comp.destroyed = true;
                comp.gameObject.components.Remove(comp);
            }
            else
                obj.destroyed = true;
        }
    }
}
