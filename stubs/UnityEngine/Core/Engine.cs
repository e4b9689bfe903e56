// Part of the stand-in for the Unity engine: the stand-in-only host entry (Engine) and the frame loop behind it.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Stand-in only. The host (player, tests) drives the engine through this class: the scene
    /// table, the first scene, one frame per Step, and a fresh start with Reset.
    /// </summary>
    public static class Engine
    {
        sealed class Timer
        {
            public float due;
            public int frame;
            public Action action;
            public MonoBehaviour owner;     // for Invoke: cancelled with it
        }

        sealed class PendingLoad
        {
            public string scene;
            public AsyncOperation operation;
        }

        static readonly List<GameObject> s_gameObjects = new List<GameObject>();
        static readonly List<Component> s_components = new List<Component>();
        static readonly List<Object> s_destroyQueue = new List<Object>();
        static readonly List<Coroutine> s_coroutines = new List<Coroutine>();
        static readonly List<Timer> s_timers = new List<Timer>();
        static readonly List<PendingLoad> s_pendingLoads = new List<PendingLoad>();
        static readonly Dictionary<string, int> s_levelIndices = new Dictionary<string, int>();
        static bool s_quitSent;

        /// <summary>Set by the host: scene name -> Resources paths of the scene's root prefabs.</summary>
        public static Func<string, string[]> SceneContent;

        /// <summary>Set by Application.Quit.</summary>
        public static bool QuitRequested { get; internal set; }

        /// <summary>Every Debug.Log/LogWarning/LogError (and logged exception), with its text.</summary>
        public static event Action<LogType, string> Log;

        internal static void RaiseLog(LogType type, string text)
        {
            Log?.Invoke(type, text);
        }

        #region Host entries

        /// <summary>Loads the first scene at once.</summary>
        public static void Start(string firstScene)
        {
            LoadSceneNow(firstScene, null);
            ProcessDestroyQueue();
        }

        /// <summary>Runs one frame of that many seconds.</summary>
        public static void Step(float seconds)
        {
            Time.Advance(seconds);
            Input.BeginFrame();

            // Start for behaviours enabled since the last frame.
            foreach (Component c in s_components.ToArray())
            {
                if (c.m_destroyed || c.m_started || !c.m_enableSent) continue;
                c.m_started = true;
                Messages.Send(c, "Start");
            }

            // FixedUpdate and the physics steps run exactly once per Step, with the whole frame
            // time, unlike Unity, which runs them zero or more times per frame at its fixed
            // timestep.
            SendToStarted("FixedUpdate");
            Guarded(() => Physics.Simulate(seconds));
            Guarded(() => Physics2D.Simulate(seconds));
            Guarded(MouseMessages.Process);
            SendToStarted("Update");
            RunCoroutines(false);
            RunTimers();
            SendToStarted("LateUpdate");

            // End of frame.
            RunCoroutines(true);
            ProcessDestroyQueue();
            // A requested load, async ones included, finishes at the end of the same Step that
            // asked for it, so its AsyncOperation reports isDone from the next frame on, whereas
            // an async load in Unity runs over one or more later frames.
            while (s_pendingLoads.Count > 0)
            {
                PendingLoad load = s_pendingLoads[0];
                s_pendingLoads.RemoveAt(0);
                LoadSceneNow(load.scene, load.operation);
                ProcessDestroyQueue();
            }
            if (QuitRequested && !s_quitSent)
            {
                s_quitSent = true;
                foreach (Component c in s_components.ToArray())
                {
                    if (!c.m_destroyed && c is MonoBehaviour && c.m_gameObject.IsLive) Messages.Send(c, "OnApplicationQuit");
                }
                ProcessDestroyQueue();
            }
            Compact();
        }

        static void Guarded(Action step)
        {
            try
            {
                step();
            }
            catch (Exception e)
            {
                Debug.LogError(e);
            }
        }

        /// <summary>
        /// Destroys every object (DontDestroyOnLoad ones too, with OnDisable/OnDestroy), drops
        /// coroutines, timers, pending loads, the Resources cache and the PlayerPrefs cache (the file
        /// stays), and resets Time and Input. SceneContent and Log handlers are kept.
        /// </summary>
        public static void Reset()
        {
            // Objects made while others are destroyed (a singleton asked for in OnDestroy) go in a later pass.
            for (int pass = 0; pass < 5; pass++)
            {
                List<GameObject> roots = Roots(true);
                if (roots.Count == 0) break;
                foreach (GameObject root in roots) DestroyNow(root);
            }
            foreach (GameObject go in s_gameObjects) MarkDestroyed(go);
            foreach (Component c in s_components) c.m_destroyed = true;
            s_gameObjects.Clear();
            s_components.Clear();
            s_destroyQueue.Clear();
            s_coroutines.Clear();
            s_timers.Clear();
            s_pendingLoads.Clear();
            s_levelIndices.Clear();
            AssetLoader.ClearCache();
            PlayerPrefs.ClearCache();
            Time.Reset();
            Input.Reset();
            Application.s_loadedLevelName = "";
            QuitRequested = false;
            s_quitSent = false;
        }

        /// <summary>Runs action after that many seconds of game time (0 = next frame), in the coroutine phase.</summary>
        internal static void After(float seconds, Action action)
        {
            s_timers.Add(new Timer { due = Time.time + seconds, frame = Time.frameCount, action = action });
        }

        #endregion

        #region Registry

        internal static void RegisterGameObject(GameObject go) { s_gameObjects.Add(go); }
        internal static void RegisterComponent(Component c) { s_components.Add(c); }

        internal static void ScriptableObjectCreated(ScriptableObject so)
        {
            Messages.Send(so, "Awake");
            Messages.Send(so, "OnEnable");
        }

        static List<GameObject> Roots(bool includeKept)
        {
            List<GameObject> list = new List<GameObject>();
            foreach (GameObject go in s_gameObjects)
            {
                if (go.m_destroyed || go.m_transform.m_parent != null) continue;
                if (!includeKept && go.m_dontDestroyOnLoad) continue;
                list.Add(go);
            }
            return list;
        }

        // Scene objects of that type (GameObject or a component type) on active objects. Prefab
        // templates loaded by Resources are not part of the scene.
        internal static IEnumerable<Object> FindObjects(Type type)
        {
            if (type == typeof(GameObject))
            {
                foreach (GameObject go in s_gameObjects.ToArray())
                {
                    if (!go.m_destroyed && go.activeInHierarchy) yield return go;
                }
                yield break;
            }
            foreach (Component c in s_components.ToArray())
            {
                if (!c.m_destroyed && type.IsInstanceOfType(c) && c.m_gameObject.activeInHierarchy) yield return c;
            }
        }

        static void Compact()
        {
            s_gameObjects.RemoveAll(go => go.m_destroyed);
            s_components.RemoveAll(c => c.m_destroyed);
            s_coroutines.RemoveAll(co => co.m_done);
        }

        #endregion

        #region Activation

        // The object became active in the hierarchy: Awake (first time) and OnEnable for every
        // component on it and its active children, parents first.
        internal static void Activate(GameObject go)
        {
            List<GameObject> objects = new List<GameObject>();
            CollectActive(go, objects);
            foreach (GameObject o in objects)
            {
                foreach (Component c in o.m_components.ToArray())
                {
                    if (!o.IsLive) break;
                    if (!c.m_destroyed) ActivateComponent(c);
                }
            }
        }

        static void CollectActive(GameObject go, List<GameObject> list)
        {
            if (!go.m_activeSelf) return;
            list.Add(go);
            foreach (Transform child in go.m_transform.m_children) CollectActive(child.m_gameObject, list);
        }

        internal static void ActivateComponent(Component c)
        {
            if (!c.m_gameObject.IsLive) return;
            if (!c.m_awoken)
            {
                c.m_awoken = true;
                Messages.Send(c, "Awake");
            }
            if (!c.m_destroyed && !c.m_enableSent && c.IsEnabledFlag && c.m_gameObject.IsLive)
            {
                c.m_enableSent = true;
                Messages.Send(c, "OnEnable");
            }
        }

        // The object stopped being active in the hierarchy: OnDisable for every enabled component
        // on it and its children; their coroutines stop.
        internal static void Deactivate(GameObject go)
        {
            List<GameObject> objects = new List<GameObject>();
            CollectAll(go, objects);
            foreach (GameObject o in objects)
            {
                foreach (Component c in o.m_components.ToArray())
                {
                    if (c.m_destroyed) continue;
                    if (c is MonoBehaviour) StopAllCoroutines((MonoBehaviour)c);
                    if (c.m_enableSent && !o.activeInHierarchy)
                    {
                        c.m_enableSent = false;
                        Messages.Send(c, "OnDisable");
                    }
                }
            }
        }

        static void CollectAll(GameObject go, List<GameObject> list)
        {
            list.Add(go);
            foreach (Transform child in go.m_transform.m_children) CollectAll(child.m_gameObject, list);
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (b.m_destroyed || b.m_gameObject == null || !b.m_gameObject.IsLive) return;
            if (b.enabled && !b.m_enableSent)
            {
                ActivateComponent(b);
            }
            else if (!b.enabled && b.m_enableSent)
            {
                b.m_enableSent = false;
                Messages.Send(b, "OnDisable");
            }
        }

        static void SendToStarted(string message)
        {
            // A behaviour enabled during this pass waits for the next frame, as in the engine.
            List<Component> running = s_components.FindAll(c => !c.m_destroyed && c.m_started && c.m_enableSent);
            foreach (Component c in running)
            {
                if (c.m_destroyed || !c.m_started || !c.m_enableSent) continue;
                Messages.Send(c, message);
            }
        }

        #endregion

        #region Destroy

        internal static void QueueDestroy(Object obj)
        {
            GameObject go = obj as GameObject;
            if (go != null && go.m_isAsset)
            {
                Debug.LogError("Destroying assets is not permitted to avoid data loss.");
                return;
            }
            if (!s_destroyQueue.Contains(obj)) s_destroyQueue.Add(obj);
        }

        static void ProcessDestroyQueue()
        {
            int guard = 0;
            while (s_destroyQueue.Count > 0 && guard++ < 100)
            {
                Object[] batch = s_destroyQueue.ToArray();
                s_destroyQueue.Clear();
                foreach (Object o in batch) DestroyNow(o);
            }
        }

        static void DestroyNow(Object obj)
        {
            if (obj == null || obj.m_destroyed) return;
            GameObject go = obj as GameObject;
            if (go != null)
            {
                List<GameObject> objects = new List<GameObject>();
                CollectAll(go, objects);
                foreach (GameObject o in objects)
                {
                    foreach (Component c in o.m_components.ToArray()) SendDestroyMessages(c);
                }
                if (go.m_transform.m_parent != null) go.m_transform.m_parent.m_children.Remove(go.m_transform);
                go.m_transform.m_parent = null;
                foreach (GameObject o in objects) MarkDestroyed(o);
                return;
            }
            Component comp = obj as Component;
            if (comp != null)
            {
                // Destroying a Transform is silently ignored in this stub, unlike Unity, which
                // logs an error that a Transform can't be destroyed and the GameObject should be
                // destroyed instead.
                if (comp is Transform) return;
                SendDestroyMessages(comp);
                comp.m_destroyed = true;
                comp.m_gameObject.m_components.Remove(comp);
                return;
            }
            obj.m_destroyed = true;
        }

        static void SendDestroyMessages(Component c)
        {
            if (c.m_destroyed) return;
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null)
            {
                StopAllCoroutines(mb);
                s_timers.RemoveAll(t => ReferenceEquals(t.owner, mb));
            }
            if (c.m_enableSent)
            {
                c.m_enableSent = false;
                Messages.Send(c, "OnDisable");
            }
            if (c.m_awoken) Messages.Send(c, "OnDestroy");
        }

        static void MarkDestroyed(GameObject go)
        {
            go.m_destroyed = true;
            foreach (Component c in go.m_components) c.m_destroyed = true;
        }

        #endregion

        #region Coroutines and timers

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine co = new Coroutine();
            co.m_routine = routine;
            co.m_owner = owner;
            s_coroutines.Add(co);
            Advance(co);
            return co;
        }

        static void StopAllCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine c in s_coroutines)
            {
                if (ReferenceEquals(c.m_owner, owner)) c.m_done = true;
            }
        }

        // Runs the routine until its next yield and records what it waits for.
        static void Advance(Coroutine co)
        {
            bool more;
            try
            {
                more = co.m_routine.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogError(e);
                more = false;
            }
            if (!more)
            {
                co.m_done = true;
                return;
            }
            object current = co.m_routine.Current;
            co.m_yieldFrame = Time.frameCount;
            WaitForSeconds wait = current as WaitForSeconds;
            if (wait != null) co.m_resumeTime = Time.time + wait.m_Seconds;
            co.m_wait = current;
        }

        static bool OwnerLive(Coroutine co)
        {
            return !co.m_owner.m_destroyed && co.m_owner.m_gameObject != null && co.m_owner.m_gameObject.IsLive;
        }

        // The game yields WaitForSeconds, WaitForEndOfFrame, an AsyncOperation and a WWW (read at
        // once, so it resumes the next frame, as anything else does).
        static bool Ready(Coroutine co)
        {
            if (co.m_wait is WaitForSeconds) return Time.time + 1E-04f >= co.m_resumeTime;
            AsyncOperation op = co.m_wait as AsyncOperation;
            if (op != null) return op.isDone;
            return co.m_yieldFrame < Time.frameCount;
        }

        // The routines waiting for the end of the frame run apart, after LateUpdate.
        static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine co in s_coroutines.ToArray())
            {
                if (co.m_done || (co.m_wait is WaitForEndOfFrame) != endOfFrame) continue;
                if (!OwnerLive(co)) co.m_done = true;
                else if (endOfFrame || Ready(co)) Advance(co);
            }
            s_coroutines.RemoveAll(co => co.m_done);
        }

        internal static void AddInvoke(MonoBehaviour owner, string method, float time)
        {
            Action call = () =>
            {
                if (!Messages.Send(owner, method))
                    Debug.LogError("Trying to Invoke method: " + owner.GetType().Name + "." + method + " couldn't be called.");
            };
            s_timers.Add(new Timer { due = Time.time + time, frame = Time.frameCount, action = call, owner = owner });
        }

        static void RunTimers()
        {
            foreach (Timer t in s_timers.ToArray())
            {
                if (t.frame >= Time.frameCount || Time.time + 1E-04f < t.due) continue;
                if (!s_timers.Remove(t) || (t.owner != null && t.owner.m_destroyed)) continue;
                try
                {
                    t.action();
                }
                catch (Exception e)
                {
                    Debug.LogError(e);
                }
            }
        }

        #endregion

        #region Scenes

        internal static AsyncOperation RequestLoad(string scene)
        {
            AsyncOperation op = new AsyncOperation();
            s_pendingLoads.Add(new PendingLoad { scene = scene, operation = op });
            return op;
        }

        static void LoadSceneNow(string scene, AsyncOperation op)
        {
            string[] content = SceneContent == null || scene == null ? null : SceneContent(scene);
            if (content == null)
            {
                Debug.LogError("Level '" + scene + "' (-1) couldn't be loaded because it has not been added to the build settings.");
                if (op != null) op.m_done = true;
                return;
            }

            foreach (GameObject root in Roots(false)) DestroyNow(root);

            int index;
            // Indices are handed out in the order scenes are first loaded (the first scene 0, the
            // next new one 1), unlike Unity, where the index is the scene's place in the build
            // settings; OnLevelWasLoaded receives this number.
            if (!s_levelIndices.TryGetValue(scene, out index))
            {
                index = s_levelIndices.Count;
                s_levelIndices[scene] = index;
            }
            Application.s_loadedLevelName = scene;

            // Every root exists before the first Awake, as in a loaded scene.
            List<GameObject> created = new List<GameObject>();
            foreach (string path in content)
            {
                GameObject prefab = Resources.Load(path) as GameObject;
                if (prefab == null)
                {
                    Debug.LogError("Scene '" + scene + "': no prefab at Resources path '" + path + "'.");
                    continue;
                }
                created.Add(Cloner.CloneGameObject(prefab, prefab.name));
            }
            foreach (GameObject go in created)
            {
                if (!go.m_destroyed && go.activeInHierarchy) Activate(go);
            }

            foreach (Component c in s_components.ToArray())
            {
                if (!c.m_destroyed && c is MonoBehaviour && c.m_gameObject.IsLive) Messages.Send(c, "OnLevelWasLoaded", index, true);
            }
            if (op != null) op.m_done = true;
        }

        #endregion
    }
}
