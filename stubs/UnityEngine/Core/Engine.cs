// Stand-in for the Unity engine's player loop. Not Unity API: the host (example or test) drives it with Engine.Frame
// and registers prefabs with Engine.RegisterAsset, since engine scenes and prefabs are not written.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> gameObjects = new List<GameObject>();
        private static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        private static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly List<PendingInvoke> invokes = new List<PendingInvoke>();
        private static readonly List<KeyValuePair<Object, float>> timedDestroys = new List<KeyValuePair<Object, float>>();
        private static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>Exceptions that scripts threw inside messages; like Unity, the frame goes on after logging them.</summary>
        public static readonly List<Exception> Exceptions = new List<Exception>();

        private class PendingInvoke
        {
            public MonoBehaviour owner;
            public string methodName;
            public float dueTime;
        }

        /// <summary>Runs one frame: Start, FixedUpdate, Update, Invoke, coroutines, LateUpdate, end of frame.</summary>
        public static void Frame(float deltaTime = 1f / 60f)
        {
            Time.Advance(deltaTime);
            foreach (var pair in timedDestroys.Where(p => p.Value <= Time.time).ToList())
            {
                timedDestroys.Remove(pair);
                Object.DestroyImmediate(pair.Key);
            }
            foreach (MonoBehaviour b in Running(false))
            {
                if (!b.started)
                {
                    b.started = true;
                    Call(b, "Start", null);
                }
            }
            // FixedUpdate runs exactly once per frame here, whatever deltaTime is; Unity runs it
            // zero or more times per frame on a fixed timestep.
            ForEachRunning("FixedUpdate");
            ForEachRunning("Update");
            RunInvokes();
            ResumeCoroutines(YieldPhase.Update);
            ForEachRunning("LateUpdate");
            // OnGUI gets one call per frame here; Unity calls it at least once per GUI event, such
            // as layout and repaint.
            ForEachRunning("OnGUI");
            GUI.click = null;
            ResumeCoroutines(YieldPhase.EndOfFrame);
            Input.released.Clear();
        }

        /// <summary>A key goes up; Input.GetKeyUp sees it until the end of the next frame.</summary>
        public static void ReleaseKey(KeyCode key)
        {
            Input.released.Add(key);
        }

        /// <summary>Runs frames until the given (scaled) seconds have passed.</summary>
        public static void Run(float seconds, float deltaTime = 1f / 60f)
        {
            int frames = (int)Math.Ceiling(seconds / deltaTime - 0.0001f);
            for (int i = 0; i < frames; i++)
            {
                Frame(deltaTime);
            }
        }

        /// <summary>An asset that Resources.Load finds under the path. A GameObject (built inactive, so that no Awake ran)
        /// becomes a prefab: it leaves the scene, and its clones start active.</summary>
        public static void RegisterAsset(string path, Object asset)
        {
            if (asset is GameObject prefab)
            {
                prefab.activeSelfValue = true;
                MakeAsset(prefab);
            }
            Resources.Register(path, asset);
        }

        private static void MakeAsset(GameObject go)
        {
            go.isAsset = true;
            gameObjects.Remove(go);
            foreach (Component c in go.components)
            {
                Untrack(c);
            }
            foreach (Transform child in go.transform.children)
            {
                MakeAsset(child.gameObject);
            }
        }

        /// <summary>Destroys every object and clears time, prefs, prefabs and pending work, for a fresh start.</summary>
        public static void Reset()
        {
            foreach (GameObject go in gameObjects.Where(g => g.transform.parent == null).ToList())
            {
                Object.DestroyImmediate(go);
            }
            gameObjects.Clear();
            behaviours.Clear();
            coroutines.Clear();
            invokes.Clear();
            timedDestroys.Clear();
            Exceptions.Clear();
            Resources.Clear();
            PlayerPrefs.DeleteAll();
            GUI.click = null;
            Time.Reset();
        }

        internal static IEnumerable<GameObject> LiveGameObjects()
        {
            return gameObjects.ToArray().Where(g => !g.destroyed);
        }

        internal static void Track(Component c)
        {
            if (c is MonoBehaviour b && !behaviours.Contains(b))
            {
                behaviours.Add(b);
            }
        }

        internal static void Untrack(Component c)
        {
            if (c is MonoBehaviour b)
            {
                behaviours.Remove(b);
                StopCoroutines(b, null);
                CancelInvokes(b);
            }
        }

        internal static void ScheduleDestroy(Object obj, float when)
        {
            timedDestroys.Add(new KeyValuePair<Object, float>(obj, when));
        }

        private static IEnumerable<MonoBehaviour> Running(bool mustHaveStarted)
        {
            return behaviours.ToArray().Where(b => !b.destroyed && b.enabledValue && b.gameObject.activeInHierarchy
                                                   && (!mustHaveStarted || b.started));
        }

        private static void ForEachRunning(string message)
        {
            foreach (MonoBehaviour b in Running(true))
            {
                if (!b.destroyed && b.enabledValue && b.gameObject.activeInHierarchy)
                {
                    Call(b, message, null);
                }
            }
        }

        private static MethodInfo FindMethod(Type type, string name, bool withArgument)
        {
            var key = (type, name + (withArgument ? "/1" : "/0"));
            if (!methods.TryGetValue(key, out MethodInfo found))
            {
                for (Type t = type; t != null && found == null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .Where(m => m.Name == name && m.GetParameters().Length <= 1)
                        .OrderBy(m => m.GetParameters().Length == (withArgument ? 1 : 0) ? 0 : 1)
                        .FirstOrDefault();
                }
                methods[key] = found;
            }
            return found;
        }

        /// <summary>Calls the named method of a script, private ones too; a method that returns IEnumerator runs as a coroutine.</summary>
        internal static void Call(Component target, string methodName, object value)
        {
            if (!(target is MonoBehaviour behaviour))
            {
                return;
            }
            MethodInfo method = FindMethod(target.GetType(), methodName, value != null);
            if (method == null)
            {
                return;
            }
            object result;
            try
            {
                result = method.Invoke(target, method.GetParameters().Length == 1 ? new[] { value } : null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
                Exceptions.Add(e.InnerException);
                return;
            }
            // Any message that returns IEnumerator becomes a coroutine here, Awake and Update too;
            // Unity lets only some messages, such as Start, act as coroutines.
            if (result is IEnumerator routine)
            {
                StartCoroutine(behaviour, routine, methodName);
            }
        }

        /// <summary>Calls a method by name and gives its result (StartCoroutine(string) uses it).</summary>
        internal static object Invoke(MonoBehaviour target, string methodName, object value)
        {
            MethodInfo method = FindMethod(target.GetType(), methodName, value != null);
            if (method == null)
            {
                throw new MissingMethodException(target.GetType().Name, methodName);
            }
            return method.Invoke(target, method.GetParameters().Length == 1 ? new[] { value } : null);
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            var coroutine = new Coroutine { owner = owner, routine = routine, methodName = methodName };
            if (owner.destroyed || !owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                coroutine.finished = true;
                return coroutine;
            }
            coroutines.Add(coroutine);
            Step(coroutine);
            return coroutine;
        }

        internal static void StopCoroutines(Component owner, Func<Coroutine, bool> which)
        {
            foreach (Coroutine c in coroutines.Where(c => c.owner == (object)owner && (which == null || which(c))).ToList())
            {
                c.finished = true;
                coroutines.Remove(c);
            }
        }

        private static void Step(Coroutine c)
        {
            bool more;
            try
            {
                more = c.routine.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                Exceptions.Add(e);
                more = false;
            }
            if (!more || c.finished)
            {
                c.finished = true;
                coroutines.Remove(c);
                // As in Unity, a coroutine that yielded this one goes on in the same frame.
                foreach (Coroutine waiting in coroutines.Where(w => w.waitingFor == (object)c).ToList())
                {
                    Step(waiting);
                }
                return;
            }
            c.waitingFor = c.routine.Current;
            c.yieldFrame = Time.frameCount;
            c.yieldTime = Time.time;
            c.yieldRealtime = Time.realtimeSinceStartup;
        }

        private enum YieldPhase
        {
            Update,
            EndOfFrame
        }

        private static void ResumeCoroutines(YieldPhase phase)
        {
            foreach (Coroutine c in coroutines.ToList())
            {
                if (!c.finished && coroutines.Contains(c) && IsReady(c, phase))
                {
                    Step(c);
                }
            }
        }

        private static bool IsReady(Coroutine c, YieldPhase phase)
        {
            object wait = c.waitingFor;
            if (wait is WaitForEndOfFrame)
            {
                return phase == YieldPhase.EndOfFrame;
            }
            if (phase != YieldPhase.Update || c.yieldFrame >= Time.frameCount)
            {
                return false;
            }
            switch (wait)
            {
                case WaitForSeconds seconds:
                    return Time.time - c.yieldTime >= seconds.seconds - 0.00001f;
                case WaitForSecondsRealtime seconds:
                    return Time.realtimeSinceStartup - c.yieldRealtime >= seconds.seconds - 0.00001f;
                case Coroutine other:
                    return other.finished;
                case WWW www:
                    return www.isDone;
                case AsyncOperation operation:
                    return operation.isDone;
                default:
                    return true;
            }
        }

        internal static void ScheduleInvoke(MonoBehaviour owner, string methodName, float time)
        {
            invokes.Add(new PendingInvoke { owner = owner, methodName = methodName, dueTime = Time.time + time });
        }

        internal static void CancelInvokes(MonoBehaviour owner)
        {
            invokes.RemoveAll(i => i.owner == (object)owner);
        }

        private static void RunInvokes()
        {
            foreach (PendingInvoke pending in invokes.Where(i => i.dueTime <= Time.time + 0.00001f).ToList())
            {
                if (!invokes.Contains(pending) || !pending.owner.gameObject.activeInHierarchy)
                {
                    continue;
                }
                invokes.Remove(pending);
                Call(pending.owner, pending.methodName, null);
            }
        }

        /// <summary>A click at a GUI point (pixels from the top left of the screen) that the GUI.Button calls of the next
        /// frame's OnGUI pass see.</summary>
        public static void ClickGUI(Vector2 position)
        {
            GUI.click = position;
        }
    }
}
