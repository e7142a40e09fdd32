// The frame loop that stands in for the Unity player. The start program and the tests drive it one frame at a time:
// Host.Step runs posted actions, Start, FixedUpdate, Update, coroutines and invokes, LateUpdate, end-of-frame
// coroutines and the deferred Destroy calls, in Unity's order. Exceptions in game code are logged and the frame goes on.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Host
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<MonoBehaviour> pendingStart = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<Invocation> invokes = new List<Invocation>();
        static readonly List<(Object target, float time)> destroys = new List<(Object, float)>();
        static readonly Queue<Action> posted = new Queue<Action>();

        // Exceptions thrown by game code during frames, oldest first (cleared by Reset).
        public static readonly List<Exception> Exceptions = new List<Exception>();

        sealed class Invocation
        {
            internal MonoBehaviour owner;
            internal string name;
            internal float time, rate;
            internal bool cancelled;
        }

        // Thread-safe: the action runs at the start of the next frame.
        public static void Post(Action action)
        {
            lock (posted) posted.Enqueue(action);
        }

        public static void Run(int frames, float deltaTime = 1f / 30f)
        {
            for (int i = 0; i < frames; i++) Step(deltaTime);
        }

        public static void Step(float deltaTime = 1f / 30f)
        {
            Time.BeginFrame(deltaTime);
            while (true)
            {
                Action a;
                lock (posted)
                {
                    if (posted.Count == 0) break;
                    a = posted.Dequeue();
                }
                Call(a);
            }
            RunStarts();
            while (Time.NextFixedStep())
            {
                foreach (var b in behaviours.ToArray())
                    if (b.fixedUpdateCall != null && Runs(b)) Call(b.fixedUpdateCall);
                Coroutine.Resume(Coroutine.Phase.Fixed);
                Time.EndFixed();
            }
            RunStarts();
            foreach (var b in behaviours.ToArray())
                if (b.updateCall != null && Runs(b)) Call(b.updateCall);
            RunInvokes();
            Coroutine.Resume(Coroutine.Phase.Update);
            foreach (var b in behaviours.ToArray())
                if (b.lateUpdateCall != null && Runs(b)) Call(b.lateUpdateCall);
            Coroutine.Resume(Coroutine.Phase.EndOfFrame);
            RunDestroys();
            objects.RemoveAll(o => o.destroyed);
            behaviours.RemoveAll(b => b.destroyed);
            coroutines.RemoveAll(c => c.done);
            invokes.RemoveAll(i => i.cancelled);
        }

        static bool Runs(MonoBehaviour b) => b.started && b.enabledState && !b.destroyed;

        static void RunStarts()
        {
            for (int round = 0; pendingStart.Count > 0 && round < 100; round++)
            {
                var list = pendingStart.ToArray();
                pendingStart.Clear();
                foreach (var b in list)
                    if (!b.started && b.enabledState && !b.destroyed) b.DoStart();
            }
        }

        // Runs now the pending Start of the behaviours under root, as if the frame that loaded it had passed (a loaded
        // scene's objects have started before the scene manager hands the scene its data).
        public static void StartNow(GameObject root)
        {
            foreach (var b in pendingStart.ToArray())
                if (!b.started && b.enabledState && !b.destroyed && b.transform.IsChildOf(root.transform))
                {
                    pendingStart.Remove(b);
                    b.DoStart();
                }
        }

        internal static void ScheduleDestroy(Object target, float t) => destroys.Add((target, Time.time + t));

        static void RunDestroys()
        {
            for (int round = 0; destroys.Count > 0 && round < 100; round++)
            {
                var due = destroys.FindAll(d => d.time <= Time.time);
                if (due.Count == 0) return;
                destroys.RemoveAll(d => d.time <= Time.time);
                foreach (var d in due)
                    if (d.target) d.target.DestroyNow();
            }
        }

        internal static void AddInvoke(MonoBehaviour owner, string name, float time, float rate)
        {
            invokes.Add(new Invocation { owner = owner, name = name, time = Time.time + time, rate = rate });
        }

        internal static void CancelInvokes(MonoBehaviour owner, string name)
        {
            foreach (var i in invokes)
                if (i.owner == owner && (name == null || i.name == name)) i.cancelled = true;
        }

        internal static bool IsInvoking(MonoBehaviour owner, string name)
        {
            foreach (var i in invokes)
                if (!i.cancelled && i.owner == owner && (name == null || i.name == name)) return true;
            return false;
        }

        // Invokes keep running while the behaviour is disabled or its object inactive, as in Unity; Destroy ends them.
        static void RunInvokes()
        {
            foreach (var i in invokes.ToArray())
            {
                if (i.cancelled || Time.time < i.time) continue;
                if (i.owner.destroyed)
                {
                    i.cancelled = true;
                    continue;
                }
                if (i.rate > 0f) i.time += i.rate;
                else i.cancelled = true;
                var m = Messages.Find(i.owner.GetType(), i.name, 0);
                if (m == null)
                {
                    Log("Trying to Invoke method: " + i.owner.GetType().Name + "." + i.name + " couldn't be called.");
                    i.cancelled = true;
                }
                else Call(m, i.owner, null);
            }
        }

        // Destroys every scene object (prefab assets stay), drops pending work and restarts the clock.
        public static void Reset()
        {
            foreach (var go in objects.ToArray())
                if (!go.destroyed && go.transform.parent == null && !go.prefab) go.DestroyNow();
            objects.RemoveAll(o => o.destroyed);
            behaviours.RemoveAll(b => b.destroyed);
            pendingStart.Clear();
            coroutines.Clear();
            invokes.Clear();
            destroys.Clear();
            lock (posted) posted.Clear();
            Exceptions.Clear();
            SceneManagement.SceneManager.active = default;
            Time.Reset();
        }

        public static void Quit() => Broadcast(m => m.onApplicationQuit, null);
        public static void Pause(bool paused) => Broadcast(m => m.onApplicationPause, new object[] { paused });
        public static void Focus(bool focused) => Broadcast(m => m.onApplicationFocus, new object[] { focused });

        static void Broadcast(Func<Messages, MethodInfo> pick, object[] args)
        {
            foreach (var b in behaviours.ToArray())
                if (b.awoken && !b.destroyed && b.gameObject.activeInHierarchy) Call(pick(b.Msgs), b, args);
        }

        internal static IEnumerable<Object> LiveObjects(Type type)
        {
            foreach (var go in objects.ToArray())
            {
                if (!go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) yield return go;
                foreach (var c in go.components.ToArray())
                    if (type.IsInstanceOfType(c)) yield return c;
            }
        }

        internal static void Call(Action a)
        {
            try
            {
                a();
            }
            catch (Exception e)
            {
                Report(e);
            }
        }

        internal static object Call(MethodInfo m, object target, object[] args)
        {
            if (m == null) return null;
            try
            {
                return m.Invoke(target, args);
            }
            catch (Exception e)
            {
                Report(e);
                return null;
            }
        }

        internal static void Report(Exception e)
        {
            while (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
            Exceptions.Add(e);
            Console.Error.WriteLine(e);
        }

        internal static void Log(string message) => Console.Error.WriteLine(message);
    }
}
