// Stand-in for the Unity engine: the player loop that the host and the tests drive. Each Step is one
// frame: input, Start, Update, posted continuations, coroutines, Invoke, LateUpdate, then the
// objects destroyed during the frame.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace UnityEngine
{
    /// <summary>
    /// A running coroutine, and what it waits for.
    /// </summary>
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal string methodName;
        internal object waitingFor;
        internal float resumeAt;
        internal bool done;
    }

    /// <summary>
    /// Runs frames of the game: the engine's main loop, stepped by the host or a test.
    /// </summary>
    public static class PlayerLoop
    {
        private class PendingInvoke
        {
            public MonoBehaviour target;
            public string methodName;
            public float dueAt;
            public float repeatRate;
        }

        private class LoopContext : SynchronizationContext
        {
            public readonly ConcurrentQueue<(SendOrPostCallback, object)> posted = new ConcurrentQueue<(SendOrPostCallback, object)>();

            public override void Post(SendOrPostCallback d, object state)
            {
                posted.Enqueue((d, state));
            }

            public override void Send(SendOrPostCallback d, object state)
            {
                if (Thread.CurrentThread == mainThread)
                {
                    d(state);
                    return;
                }
                using (var done = new ManualResetEventSlim())
                {
                    Post(s => { d(s); done.Set(); }, state);
                    done.Wait();
                }
            }

            public override SynchronizationContext CreateCopy()
            {
                return this;
            }
        }

        private static readonly List<GameObject> _objects = new List<GameObject>();
        private static readonly List<MonoBehaviour> _behaviours = new List<MonoBehaviour>();
        private static readonly HashSet<MonoBehaviour> _tracked = new HashSet<MonoBehaviour>();
        private static readonly List<Coroutine> _coroutines = new List<Coroutine>();
        private static readonly List<PendingInvoke> _invokes = new List<PendingInvoke>();
        private static readonly List<(Object, float)> _destroys = new List<(Object, float)>();
        private static LoopContext _context = new LoopContext();
        private static Thread mainThread;

        /// <summary>Frame length used by Run.</summary>
        public static float frameTime = 1f / 30f;

        /// <summary>Set by Application.Quit.</summary>
        public static bool quitRequested { get; internal set; }

        internal static void Register(GameObject go)
        {
            if (SynchronizationContext.Current == null)
                BindToCurrentThread();
            _objects.Add(go);
        }

        internal static IEnumerable<GameObject> SceneObjects()
        {
            return _objects.Where(go => !go.destroyed).ToArray();
        }

        internal static void Track(MonoBehaviour mb)
        {
            if (_tracked.Add(mb))
                _behaviours.Add(mb);
        }

        private static void BindToCurrentThread()
        {
            mainThread = Thread.CurrentThread;
            SynchronizationContext.SetSynchronizationContext(_context);
        }

        /// <summary>Runs one frame of the given length in seconds.</summary>
        public static void Step(float deltaTime)
        {
            BindToCurrentThread();
            Time.Advance(deltaTime);
            SceneManagement.SceneManager.LoadPending();
            InputDevice.BeginFrame();

            MonoBehaviour[] behaviours = _behaviours.ToArray();
            foreach (MonoBehaviour mb in behaviours)
            {
                if (!mb.started && Runs(mb))
                {
                    mb.started = true;
                    mb.CallMessage("Start", null);
                }
            }
            foreach (MonoBehaviour mb in behaviours)
                if (mb.started && Runs(mb))
                    mb.CallMessage("Update", null);

            RunPosted();
            RunCoroutines();
            RunInvokes();

            foreach (MonoBehaviour mb in behaviours)
                if (mb.started && Runs(mb))
                    mb.CallMessage("LateUpdate", null);

            RunDestroys();
            _behaviours.RemoveAll(mb => mb.destroyed);
            _tracked.RemoveWhere(mb => mb.destroyed);
        }

        /// <summary>Runs frames for the given seconds of game time.</summary>
        public static void Run(float seconds)
        {
            for (float t = 0f; t < seconds; t += frameTime)
                Step(frameTime);
        }

        /// <summary>
        /// Runs frames at the pace of real time, as the game would run, until the condition holds or
        /// the seconds pass: a wait for what happens outside the loop (network replies, threads).
        /// </summary>
        public static bool RunUntil(Func<bool> condition, float seconds)
        {
            var clock = System.Diagnostics.Stopwatch.StartNew();
            for (int frame = 1; clock.Elapsed.TotalSeconds < seconds; frame++)
            {
                if (condition())
                    return true;
                Step(frameTime);
                int ahead = (int)(frame * frameTime * 1000 - clock.ElapsedMilliseconds);
                if (ahead > 0)
                    Thread.Sleep(ahead);
            }
            return condition();
        }

        /// <summary>Destroys every object and forgets all timers, as on a fresh start.</summary>
        public static void Reset()
        {
            // A new context: what the tasks of the earlier run post from now on is dropped with the old one.
            _context = new LoopContext();
            BindToCurrentThread();
            foreach (GameObject go in SceneObjects())
                if (go.transform.parent == null)
                    DestroyNow(go);
            _objects.Clear();
            _behaviours.Clear();
            _tracked.Clear();
            _coroutines.Clear();
            _invokes.Clear();
            _destroys.Clear();
            while (_context.posted.TryDequeue(out _))
            {
            }
            Time.Reset();
            InputDevice.Reset();
            quitRequested = false;
            SceneManagement.SceneManager.activeSceneName = SceneManagement.SceneManager.firstSceneName;
        }

        /// <summary>Sends OnApplicationQuit to every script, as the engine does before it exits.</summary>
        internal static void Quit()
        {
            foreach (MonoBehaviour mb in AllBehaviours())
                mb.CallMessage("OnApplicationQuit", null);
            quitRequested = true;
        }

        /// <summary>Sends OnApplicationPause to every script, as the engine does when the app is sent back or brought up.</summary>
        public static void Pause(bool paused)
        {
            foreach (MonoBehaviour mb in AllBehaviours())
                mb.CallMessage("OnApplicationPause", paused);
        }

        private static IEnumerable<MonoBehaviour> AllBehaviours()
        {
            return SceneObjects().Where(go => go.activeInHierarchy).SelectMany(go => go.GetComponents<MonoBehaviour>()).Where(mb => mb.awoken).ToArray();
        }

        private static bool Runs(MonoBehaviour mb)
        {
            return !mb.destroyed && mb.enabled && mb.gameObject.activeInHierarchy && mb.gameObject.live;
        }

        private static void RunPosted()
        {
            int count = _context.posted.Count;
            for (int i = 0; i < count && _context.posted.TryDequeue(out var item); i++)
            {
                try
                {
                    item.Item1(item.Item2);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }

        #region Coroutines
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            // A null routine gives null in this stub; Unity throws a NullReferenceException
            // instead.
            if (routine == null)
                return null;
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var coroutine = new Coroutine { owner = owner, routine = routine, methodName = methodName };
            _coroutines.Add(coroutine);
            Advance(coroutine);
            return coroutine;
        }

        internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which)
        {
            foreach (Coroutine c in _coroutines.Where(c => c.owner == (object)owner && (which == null || which(c))).ToArray())
                Finish(c);
        }

        private static void Finish(Coroutine c)
        {
            c.done = true;
            _coroutines.Remove(c);
        }

        private static void Advance(Coroutine c)
        {
            bool more;
            try
            {
                more = c.routine.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                more = false;
            }
            if (!more)
            {
                Finish(c);
                return;
            }
            object current = c.routine.Current;
            if (current is IEnumerator nested)
                current = StartCoroutine(c.owner, nested, null);
            c.waitingFor = current;
            if (current is WaitForSeconds wait)
                c.resumeAt = Time.time + wait.seconds;
        }

        private static bool Waiting(Coroutine c)
        {
            switch (c.waitingFor)
            {
                case WaitForSeconds _:
                    return Time.time < c.resumeAt;
                case Coroutine other:
                    return !other.done;
                case AsyncOperation operation:
                    return !operation.isDone;
                // Any other yielded value, WaitForEndOfFrame among them, resumes in the next
                // frame's pass here; Unity resumes WaitForEndOfFrame at the end of the same frame.
                default:
                    return false;
            }
        }

        private static void RunCoroutines()
        {
            foreach (Coroutine c in _coroutines.ToArray())
            {
                if (c.done)
                    continue;
                if (!c.owner || !c.owner.gameObject.activeInHierarchy)
                {
                    Finish(c);
                    continue;
                }
                if (!Waiting(c))
                    Advance(c);
            }
        }
        #endregion

        #region Invoke
        internal static void AddInvoke(MonoBehaviour target, string methodName, float time, float repeatRate)
        {
            _invokes.Add(new PendingInvoke { target = target, methodName = methodName, dueAt = Time.time + time, repeatRate = repeatRate });
        }

        internal static void CancelInvoke(MonoBehaviour target, string methodName)
        {
            _invokes.RemoveAll(i => i.target == (object)target && (methodName == null || i.methodName == methodName));
        }

        internal static bool IsInvoking(MonoBehaviour target, string methodName)
        {
            return _invokes.Any(i => i.target == (object)target && (methodName == null || i.methodName == methodName));
        }

        private static void RunInvokes()
        {
            foreach (PendingInvoke invoke in _invokes.ToArray())
            {
                if (!_invokes.Contains(invoke) || Time.time < invoke.dueAt)
                    continue;
                if (!invoke.target)
                {
                    _invokes.Remove(invoke);
                    continue;
                }
                if (invoke.repeatRate < 0f)
                    _invokes.Remove(invoke);
                else
                    invoke.dueAt += Math.Max(invoke.repeatRate, Time.deltaTime);
                if (!invoke.target.CallMessage(invoke.methodName, null))
                    Debug.LogError("Trying to Invoke method: " + invoke.target.GetType().Name + "." + invoke.methodName + " couldn't be called.");
            }
        }
        #endregion

        #region Destroy
        internal static void ScheduleDestroy(Object obj, float delay)
        {
            _destroys.Add((obj, Time.time + delay));
        }

        private static void RunDestroys()
        {
            foreach (var (obj, at) in _destroys.ToArray())
            {
                if (at > Time.time)
                    continue;
                _destroys.Remove((obj, at));
                if (obj)
                    DestroyNow(obj);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            switch (obj)
            {
                case GameObject go:
                    foreach (Transform child in go.transform.Children())
                        DestroyNow(child.gameObject);
                    foreach (Component c in go.components.ToArray())
                        DestroyComponent(c);
                    go.destroyed = true;
                    go.transform.parent?.RemoveChild(go.transform);
                    _objects.Remove(go);
                    break;
                case Transform _:
                    Debug.LogError("Destroying the transform component is not permitted.");
                    break;
                case Component c:
                    DestroyComponent(c);
                    c.gameObject.components.Remove(c);
                    break;
                default:
                    obj.destroyed = true;
                    break;
            }
        }

        private static void DestroyComponent(Component c)
        {
            if (c is MonoBehaviour mb && mb.awoken && !mb.destroyed)
            {
                if (mb.enabled && mb.gameObject.activeInHierarchy)
                    mb.Disabled();
                mb.CallMessage("OnDestroy", null);
                StopCoroutines(mb, null);
                CancelInvoke(mb, null);
            }
            c.destroyed = true;
        }
        #endregion
    }
}
