// Stand-in for Unity's coroutines and yield instructions. A coroutine runs to its first yield when started and is
// resumed by Host: after Update (null, WaitForSeconds, custom instructions), after FixedUpdate, or at the frame's end.
using System;
using System.Collections;

namespace UnityEngine
{
    public class YieldInstruction
    {
        // Other stand-ins (e.g. async operations) override this to hold a coroutine until they are done.
        internal virtual bool Waiting => false;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public virtual void Reset() { }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting => !predicate();
    }

    public sealed class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitWhile(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting => predicate();
    }

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        /// <summary>
        /// Reset is not overridden here, so calling it leaves a running deadline in place; Unity's
        /// WaitForSecondsRealtime.Reset clears it back to -1.
        /// </summary>
        float until = -1f;
        public float waitTime { get; set; }
        public WaitForSecondsRealtime(float time) { waitTime = time; }
        public override bool keepWaiting
        {
            get
            {
                if (until < 0f) until = Time.realtimeSinceStartup + waitTime;
                if (Time.realtimeSinceStartup < until) return true;
                until = -1f;
                return false;
            }
        }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal enum Wait { NextFrame, Seconds, Poll, EndOfFrame, Fixed, Child }
        internal enum Phase { Update, Fixed, EndOfFrame }

        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal string method;
        internal bool done;
        Coroutine waiter, nested;
        Wait wait;
        int frame;
        float until;
        object poll;

        internal static Coroutine Begin(MonoBehaviour owner, IEnumerator routine, string method)
        {
            if (owner.destroyed || !owner.gameObject.activeInHierarchy)
            {
                Host.Log("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = owner, routine = routine, method = method };
            Host.coroutines.Add(c);
            c.Advance();
            return c;
        }

        internal void Stop()
        {
            done = true;
            nested?.Stop();
        }

        internal static void StopWhere(Predicate<Coroutine> match)
        {
            foreach (var c in Host.coroutines.ToArray())
                if (!c.done && match(c)) c.Stop();
        }

        void Advance()
        {
            bool more;
            try
            {
                more = routine.MoveNext();
            }
            catch (Exception e)
            {
                Host.Report(e);
                more = false;
            }
            if (done) return;
            if (!more)
            {
                done = true;
                var w = waiter;
                waiter = null;
                if (w != null && !w.done && w.wait == Wait.Child) w.Advance();
                return;
            }
            object y = routine.Current;
            frame = Time.frameCount;
            nested = null;
            wait = Wait.NextFrame;
            switch (y)
            {
                case WaitForSeconds s:
                    wait = Wait.Seconds;
                    until = Time.time + s.seconds;
                    break;
                case WaitForEndOfFrame _:
                    wait = Wait.EndOfFrame;
                    break;
                case WaitForFixedUpdate _:
                    wait = Wait.Fixed;
                    break;
                case Coroutine child:
                    WaitFor(child);
                    break;
                case CustomYieldInstruction custom:
                    if (custom.keepWaiting)
                    {
                        wait = Wait.Poll;
                        poll = custom;
                    }
                    break;
                case IEnumerator inner:
                    nested = Begin(owner, inner, null);
                    WaitFor(nested);
                    break;
                case YieldInstruction other:
                    wait = Wait.Poll;
                    poll = other;
                    break;
            }
        }

        void WaitFor(Coroutine child)
        {
            if (child == null || child.done) return;
            wait = Wait.Child;
            child.waiter = this;
        }

        bool Ready(Phase phase)
        {
            switch (wait)
            {
                case Wait.NextFrame: return phase == Phase.Update && frame < Time.frameCount;
                case Wait.Seconds: return phase == Phase.Update && frame < Time.frameCount && Time.time >= until;
                case Wait.Poll:
                    return phase == Phase.Update && frame < Time.frameCount
                        && !(poll is CustomYieldInstruction c ? c.keepWaiting : ((YieldInstruction)poll).Waiting);
                case Wait.EndOfFrame: return phase == Phase.EndOfFrame;
                case Wait.Fixed: return phase == Phase.Fixed;
                default: return false;
            }
        }

        // Resumes the coroutines that were waiting for this point of the frame.
        internal static void Resume(Phase phase)
        {
            foreach (var c in Host.coroutines.ToArray())
            {
                if (c.done) continue;
                bool ready;
                try
                {
                    ready = c.Ready(phase);
                }
                catch (Exception e)
                {
                    Host.Report(e);
                    c.Stop();
                    continue;
                }
                if (ready) c.Advance();
            }
        }
    }
}
