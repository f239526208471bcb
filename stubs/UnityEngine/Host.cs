// Stand-in for Unity: the player loop that a Unity build runs. It keeps every live object, calls
// the MonoBehaviour messages by name in Unity's order, runs coroutines, destroys at the end of the
// frame and loads scenes through the builders that the host program registers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Host
    {
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<(GameObject target, float time)> pendingDestroys = new List<(GameObject, float)>();
        static readonly Dictionary<int, Action> sceneBuilders = new Dictionary<int, Action>();
        static readonly Dictionary<(System.Type, string), MethodInfo> messages = new Dictionary<(System.Type, string), MethodInfo>();
        static int holdWake;
        static int pendingScene = -1;

        internal static int activeScene = -1;

        /// <summary>True once Application.Quit was called; the host then ends its loop and calls Quit.</summary>
        public static bool QuitRequested { get; internal set; }

        /// <summary>The host registers what builds each scene, as a scene file would hold it.</summary>
        public static void RegisterScene(int buildIndex, Action build) => sceneBuilders[buildIndex] = build;

        /// <summary>Builds objects whose components wake only after the build, as a scene file's objects do.</summary>
        public static void Build(Action build) => Build(build, null);

        internal static void Build(Action build, Func<GameObject> wake)
        {
            holdWake++;
            try { build(); }
            finally { holdWake--; }
            foreach (var go in wake != null ? new List<GameObject> { wake() } : Roots())
                UpdateActivation(go);
        }

        /// <summary>Forgets every object, coroutine and scene, as a new run of the player would start.</summary>
        public static void Reset()
        {
            objects.Clear();
            coroutines.Clear();
            pendingDestroys.Clear();
            sceneBuilders.Clear();
            holdWake = 0;
            pendingScene = activeScene = -1;
            QuitRequested = false;
            Time.Reset();
            Input.mousePosition = Vector3.zero;
        }

        public static IEnumerable<GameObject> LiveObjects() => objects.Where(g => !g.destroyed);

        internal static void Register(GameObject go) => objects.Add(go);

        static List<GameObject> Roots() => LiveObjects().Where(g => g.transform.parent is null).ToList();

        internal static int RootIndex(Transform t) => Roots().IndexOf(t.gameObject);

        internal static void RequestScene(int buildIndex) => pendingScene = buildIndex;

        /// <summary>Loads a scene at once: the objects not kept are destroyed, the new ones built and woken.</summary>
        public static void LoadScene(int buildIndex)
        {
            foreach (var go in Roots().Where(g => !g.keptOnLoad))
                DestroyNow(go);
            activeScene = buildIndex;
            Build(sceneBuilders[buildIndex]);
            SceneManager.RaiseSceneLoaded(new Scene { buildIndex = buildIndex });
        }

        /// <summary>Destroys every object, as Unity does when the player quits.</summary>
        public static void Quit()
        {
            foreach (var go in Roots())
                DestroyNow(go);
        }

        /// <summary>Runs one frame: Start, FixedUpdate, Update, destruction, layout, end of frame, scene load.</summary>
        public static void Frame()
        {
            DestroyPending();
            foreach (var b in Behaviours().Where(b => b.onEnabled && !b.started).ToList())
            {
                if (!b.onEnabled || b.started) continue;
                b.started = true;
                if (Send(b, "Start") is IEnumerator routine) StartCoroutine(b, routine);
            }

            // FixedUpdate is sent exactly once a frame and LateUpdate is never sent, unlike Unity,
            // which runs FixedUpdate as often as the fixed timestep requires and sends LateUpdate
            // after Update.
            SendAll("FixedUpdate");
            Resume(w => w is WaitForFixedUpdate);
            SendAll("Update");
            // A yielded int or AsyncOperation matches none of these and never resumes in this
            // stub, unlike Unity, which resumes after one frame or when the load ends.
            Resume(w => w is null || w is WaitForSeconds s && Time.time >= s.until || w is WaitUntil u && u.predicate()
                        || w is Coroutine c && c.done);

            DestroyPending();
            UI.LayoutGroup.ApplyAll();
            Resume(w => w is WaitForEndOfFrame);

            if (pendingScene >= 0)
            {
                int scene = pendingScene;
                pendingScene = -1;
                LoadScene(scene);
            }
            Time.Advance();
        }

        static void DestroyPending()
        {
            foreach (var pending in pendingDestroys.Where(p => p.time <= Time.time).ToList())
            {
                pendingDestroys.Remove(pending);
                DestroyNow(pending.target);
            }
        }

        static IEnumerable<MonoBehaviour> Behaviours() => LiveObjects().SelectMany(g => g.components).OfType<MonoBehaviour>();

        static void SendAll(string message)
        {
            foreach (var b in Behaviours().Where(b => b.started && b.onEnabled).ToList())
                if (b.onEnabled && !b.destroyed) Send(b, message);
        }

        static object Send(MonoBehaviour target, string message)
        {
            var type = target.GetType();
            if (!messages.TryGetValue((type, message), out var method))
            {
                for (var t = type; method is null && t != typeof(MonoBehaviour); t = t.BaseType)
                    method = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, System.Type.EmptyTypes, null);
                messages[(type, message)] = method;
            }
            try { return method?.Invoke(target, null); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException, target); }
            return null;
        }

        /// <summary>Wakes what became active (Awake, OnEnable) and disables what became inactive.</summary>
        internal static void UpdateActivation(GameObject go)
        {
            if (holdWake > 0 || go.destroyed) return;
            bool active = go.activeInHierarchy;
            foreach (var b in go.components.OfType<MonoBehaviour>().ToList())
            {
                if (b.destroyed) continue;
                if (active && !b.awoken)
                {
                    b.awoken = true;
                    Send(b, "Awake");
                }
                if (go.destroyed) return;
                if (active && b.enabled && !b.onEnabled)
                {
                    b.onEnabled = true;
                    Send(b, "OnEnable");
                }
                else if (b.onEnabled && !(active && b.enabled))
                {
                    b.onEnabled = false;
                    // Coroutines also stop here when only the component is disabled, unlike Unity,
                    // which stops them only when the GameObject is deactivated or destroyed.
                    StopCoroutines(b);
                    Send(b, "OnDisable");
                }
            }
            foreach (var child in go.transform.children.ToList())
                UpdateActivation(child.gameObject);
        }

        internal static void Destroy(Object obj, float delay)
        {
            // A component, whatever the delay, goes at once with no OnDisable or OnDestroy, and
            // its coroutines keep running, unlike Unity, which destroys it after the frame's
            // updates and sends those messages; a Transform here destroys its GameObject, which
            // Unity refuses with an error.
            if (obj is Component component and not Transform)
            {
                component.destroyed = true;
                component.gameObject.components.Remove(component);
                return;
            }
            var go = obj as GameObject ?? (obj as Component)?.gameObject;
            if (go is null || go.destroyed) return;
            pendingDestroys.Add((go, Time.time + delay));
        }

        static void DestroyNow(GameObject go)
        {
            if (go.destroyed) return;
            foreach (var b in go.components.OfType<MonoBehaviour>().ToList())
            {
                StopCoroutines(b);
                if (b.onEnabled)
                {
                    b.onEnabled = false;
                    Send(b, "OnDisable");
                }
                if (b.awoken) Send(b, "OnDestroy");
            }
            foreach (var child in go.transform.children.ToList())
                DestroyNow(child.gameObject);
            go.destroyed = true;
            go.components.ForEach(c => c.destroyed = true);
            go.transform.parent?.children.Remove(go.transform);
            objects.Remove(go);
        }

        /// <summary>
        /// A coroutine starts here even when its owner is inactive, unlike Unity, which refuses and
        /// logs an error.
        /// </summary>
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var coroutine = new Coroutine(owner, routine);
            coroutines.Add(coroutine);
            coroutine.Step();
            return coroutine;
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (var c in coroutines.Where(c => c.owner == (object)owner).ToList())
                c.Stop();
        }

        internal static void Forget(Coroutine c) => coroutines.Remove(c);

        static void Resume(Func<object, bool> ready)
        {
            foreach (var c in coroutines.ToList())
                if (!c.done && c.started && ready(c.wait)) c.Step();
            foreach (var c in coroutines) c.started = true;
        }
    }

    public class YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal readonly MonoBehaviour owner;
        internal object wait;
        internal bool done, started;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            stack.Push(routine);
        }

        internal void Stop()
        {
            done = true;
            Host.Forget(this);
        }

        internal void Step()
        {
            while (!done)
            {
                var top = stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e)
                {
                    Debug.LogException(e, owner);
                    Stop();
                    return;
                }
                if (!more)
                {
                    stack.Pop();
                    if (stack.Count == 0) Stop();
                    continue;
                }
                if (top.Current is IEnumerator nested)
                {
                    stack.Push(nested);
                    continue;
                }
                wait = top.Current;
                started = false;
                return;
            }
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public sealed class WaitForFixedUpdate : YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float until;

        /// <summary>
        /// The end time is fixed when the instance is made, so a cached instance yielded again does
        /// not wait, unlike Unity, which times from each yield.
        /// </summary>
        public WaitForSeconds(float seconds) => until = Time.time + seconds;
    }

    public sealed class WaitUntil
    {
        internal readonly Func<bool> predicate;

        public WaitUntil(Func<bool> predicate) => this.predicate = predicate;
    }
}
