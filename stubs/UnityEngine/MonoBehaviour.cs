// Stand-in for UnityEngine.MonoBehaviour: the lifecycle messages (found by name, any access, as Unity does),
// Invoke/InvokeRepeating and the coroutine calls. Host drives them frame by frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        Messages messages;
        internal bool awoken, started, enabledState;
        internal Action updateCall, lateUpdateCall, fixedUpdateCall;

        internal Messages Msgs => messages ??= Messages.For(GetType());

        internal void Activate()
        {
            if (!awoken)
            {
                awoken = true;
                var m = Msgs;
                updateCall = Bind(m.update);
                lateUpdateCall = Bind(m.lateUpdate);
                fixedUpdateCall = Bind(m.fixedUpdate);
                Host.Call(m.awake, this, null);
            }
            if (!destroyed && isEnabled && gameObject.activeInHierarchy) Enable();
        }

        Action Bind(MethodInfo m)
        {
            if (m == null) return null;
            if (m.ReturnType == typeof(void)) return (Action)Delegate.CreateDelegate(typeof(Action), this, m);
            return () => m.Invoke(this, null);
        }

        void Enable()
        {
            if (enabledState) return;
            enabledState = true;
            Host.Call(Msgs.onEnable, this, null);
            if (!started) Host.pendingStart.Add(this);
        }

        void Disable()
        {
            if (!enabledState) return;
            enabledState = false;
            Host.Call(Msgs.onDisable, this, null);
        }

        internal override void EnabledChanged()
        {
            if (!awoken || destroyed || !gameObject.activeInHierarchy) return;
            if (isEnabled) Enable();
            else Disable();
        }

        // The object left the hierarchy's activity: OnDisable, and its coroutines end.
        internal void Deactivate()
        {
            Disable();
            StopAllCoroutines();
        }

        internal void DoStart()
        {
            started = true;
            if (Host.Call(Msgs.start, this, null) is IEnumerator routine && !destroyed && gameObject.activeInHierarchy)
                StartCoroutine(routine);
        }

        internal void OnDestroyed()
        {
            if (destroyed) return;
            StopAllCoroutines();
            Host.CancelInvokes(this, null);
            if (awoken) Host.Call(Msgs.onDestroy, this, null);
            destroyed = true;
        }

        internal override void DestroyNow()
        {
            if (destroyed) return;
            if (gameObject.activeInHierarchy) Deactivate();
            OnDestroyed();
            gameObject.components.Remove(this);
        }

        public void Invoke(string methodName, float time) => Host.AddInvoke(this, methodName, time, 0f);
        public void InvokeRepeating(string methodName, float time, float repeatRate) => Host.AddInvoke(this, methodName, time, repeatRate);
        public void CancelInvoke() => Host.CancelInvokes(this, null);
        public void CancelInvoke(string methodName) => Host.CancelInvokes(this, methodName);
        public bool IsInvoking() => Host.IsInvoking(this, null);
        public bool IsInvoking(string methodName) => Host.IsInvoking(this, methodName);

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            return Coroutine.Begin(this, routine, null);
        }
        public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);
        public Coroutine StartCoroutine(string methodName, object value)
        {
            var m = Messages.FindForValue(GetType(), methodName, value);
            if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
            {
                Host.Log("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            var routine = (IEnumerator)Host.Call(m, this, m.GetParameters().Length == 0 ? null : new[] { value });
            return routine == null ? null : Coroutine.Begin(this, routine, methodName);
        }
        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null && routine.owner == this) routine.Stop();
        }
        public void StopCoroutine(IEnumerator routine) => Coroutine.StopWhere(c => c.owner == this && c.routine == routine);
        public void StopCoroutine(string methodName) => Coroutine.StopWhere(c => c.owner == this && c.method == methodName);
        public void StopAllCoroutines() => Coroutine.StopWhere(c => c.owner == this);
    }

    // The message methods of a MonoBehaviour type, looked up once.
    internal sealed class Messages
    {
        static readonly Dictionary<Type, Messages> cache = new Dictionary<Type, Messages>();
        static readonly Dictionary<(Type, string), MethodInfo[]> named = new Dictionary<(Type, string), MethodInfo[]>();

        internal MethodInfo awake, start, update, lateUpdate, fixedUpdate, onEnable, onDisable, onDestroy,
            onApplicationQuit, onApplicationPause, onApplicationFocus;

        internal static Messages For(Type t)
        {
            if (cache.TryGetValue(t, out var m)) return m;
            return cache[t] = new Messages
            {
                awake = Find(t, "Awake", 0), start = Find(t, "Start", 0), update = Find(t, "Update", 0),
                lateUpdate = Find(t, "LateUpdate", 0), fixedUpdate = Find(t, "FixedUpdate", 0),
                onEnable = Find(t, "OnEnable", 0), onDisable = Find(t, "OnDisable", 0), onDestroy = Find(t, "OnDestroy", 0),
                onApplicationQuit = Find(t, "OnApplicationQuit", 0), onApplicationPause = Find(t, "OnApplicationPause", 1),
                onApplicationFocus = Find(t, "OnApplicationFocus", 1),
            };
        }

        // Methods of that name declared between the type and MonoBehaviour, most derived first.
        static MethodInfo[] All(Type type, string name)
        {
            if (named.TryGetValue((type, name), out var r)) return r;
            var list = new List<MethodInfo>();
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && !m.IsGenericMethodDefinition) list.Add(m);
            return named[(type, name)] = list.ToArray();
        }

        internal static MethodInfo Find(Type type, string name, int args)
        {
            foreach (var m in All(type, name))
                if (m.GetParameters().Length == args) return m;
            return null;
        }

        // For SendMessage/StartCoroutine(name, value): a one-parameter method taking the value, else a parameterless one.
        internal static MethodInfo FindForValue(Type type, string name, object value)
        {
            foreach (var m in All(type, name))
            {
                var ps = m.GetParameters();
                if (ps.Length == 1 && (value == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(value)))
                    return m;
            }
            return Find(type, name, 0);
        }
    }
}
