// Stand-in for More Effective Coroutines (MEC, old namespace MovementEffects): coroutines of IEnumerator<float>, stepped
// once a frame by a hidden MonoBehaviour. A coroutine yields the time, on its segment's clock, at which it goes on:
// Timing.WaitForSeconds(t) gives now + t, and a time not in the future (yield return 0) means the next frame.
// Update counts scaled time (Time.time); SlowUpdate counts unscaled time, so it goes on while Time.timeScale is 0.
// A coroutine that throws is reported to the Host and ends.
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

namespace MovementEffects
{
    public enum Segment
    {
        Update,
        SlowUpdate
    }

    public static class Timing
    {
        static TimingRunner runner;
        // the clock of the coroutine being stepped, which WaitForSeconds counts from
        static float now;

        public static void RunCoroutine(IEnumerator<float> coroutine) => RunCoroutine(coroutine, Segment.Update, null);

        public static void RunCoroutine(IEnumerator<float> coroutine, Segment segment) => RunCoroutine(coroutine, segment, null);

        public static void RunCoroutine(IEnumerator<float> coroutine, Segment segment, string tag)
        {
            if (runner == null)
            {
                var go = new GameObject("MEC Timing");
                Object.DontDestroyOnLoad(go);
                runner = go.AddComponent<TimingRunner>();
            }
            var routine = new Routine { coroutine = coroutine, segment = segment, tag = tag };
            runner.routines.Add(routine);
            // the first step runs at once, as MEC does
            Step(routine);
        }

        public static float WaitForSeconds(float seconds) => now + seconds;

        public static void KillCoroutines(string tag)
        {
            if (runner == null)
                return;
            foreach (var r in runner.routines)
            {
                if (r.tag == tag)
                    r.killed = true;
            }
            runner.routines.RemoveAll(r => r.killed);
        }

        internal static void Step(Routine r)
        {
            float clock = r.segment == Segment.SlowUpdate ? Time.unscaledTime : Time.time;
            if (clock < r.resumeAt || r.frame == Time.frameCount)
                return;
            r.frame = Time.frameCount;
            float outer = now;
            now = clock;
            bool more;
            try
            {
                more = r.coroutine.MoveNext();
            }
            catch (Exception e)
            {
                Host.Report(e);
                more = false;
            }
            finally
            {
                now = outer;
            }
            if (more)
            {
                r.resumeAt = r.coroutine.Current;
            }
            else
            {
                r.killed = true;
                runner.routines.Remove(r);
            }
        }
    }

    internal class Routine
    {
        public IEnumerator<float> coroutine;
        public Segment segment;
        public string tag;
        public float resumeAt;
        // the frame of the last step: a coroutine steps at most once a frame
        public int frame = -1;
        public bool killed;
    }

    internal class TimingRunner : MonoBehaviour
    {
        internal readonly List<Routine> routines = new List<Routine>();

        void Update()
        {
            // a copy, since steps start and kill coroutines
            foreach (var r in routines.ToArray())
            {
                if (!r.killed)
                    Timing.Step(r);
            }
        }
    }
}
