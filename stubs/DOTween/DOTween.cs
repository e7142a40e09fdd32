// Stand-in for DOTween (DG.Tweening): tweens that a hidden MonoBehaviour moves on every frame over their duration,
// on scaled time or, after SetUpdate(true), unscaled time. Every ease runs as linear. A finished tween sets its final
// value, is dropped and calls OnComplete.
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease
    {
        Linear,
        InElastic
    }

    public enum RotateMode
    {
        Fast
    }

    public static class DOTween
    {
        static TweenRunner runner;

        internal static void Add(Tweener tween)
        {
            if (runner == null)
            {
                var go = new GameObject("DOTween");
                Object.DontDestroyOnLoad(go);
                runner = go.AddComponent<TweenRunner>();
            }
            runner.tweens.Add(tween);
        }

        internal static void Remove(Tweener tween)
        {
            tween.killed = true;
            runner.tweens.Remove(tween);
        }

        public static int Kill(object target)
        {
            if (runner == null)
                return 0;
            foreach (var t in runner.tweens)
            {
                if (t.target == target)
                    t.killed = true;
            }
            return runner.tweens.RemoveAll(t => t.killed);
        }
    }

    public class Tweener
    {
        internal readonly object target;
        internal bool killed;
        // sets the tweened value for a progress from 0 to 1
        Action<float> apply;
        readonly float duration;
        float elapsed;
        int loops = 1;
        int loopsDone;
        bool unscaled;
        TweenCallback onComplete;

        internal Tweener(object target, float duration, Action<float> apply)
        {
            this.target = target;
            this.duration = duration;
            this.apply = apply;
            DOTween.Add(this);
        }

        public Tweener SetEase(Ease ease) => this;

        // -1 loops for ever; each loop restarts from the start value
        public Tweener SetLoops(int loops)
        {
            this.loops = loops;
            return this;
        }

        public Tweener SetUpdate(bool isIndependentUpdate)
        {
            unscaled = isIndependentUpdate;
            return this;
        }

        public Tweener OnComplete(TweenCallback action)
        {
            onComplete = action;
            return this;
        }

        // runs the tween backwards: it jumps to the given value and goes back to the value it started from
        public Tweener From()
        {
            var to = apply;
            apply = p => to(1f - p);
            apply(0f);
            return this;
        }

        // tweens play as soon as they are made
        public Tweener Play() => this;

        internal void Update()
        {
            // a destroyed target drops its tweens
            if (target is Object o && o == null)
            {
                DOTween.Remove(this);
                return;
            }
            elapsed += unscaled ? Time.unscaledDeltaTime : Time.deltaTime;
            if (elapsed < duration)
            {
                apply(elapsed / duration);
                return;
            }
            apply(1f);
            if (loops < 0 || ++loopsDone < loops)
            {
                elapsed -= duration;
                return;
            }
            DOTween.Remove(this);
            onComplete?.Invoke();
        }
    }

    internal class TweenRunner : MonoBehaviour
    {
        internal readonly List<Tweener> tweens = new List<Tweener>();

        void Update()
        {
            // a copy, since callbacks start and kill tweens
            foreach (var t in tweens.ToArray())
            {
                if (t.killed)
                    continue;
                try
                {
                    t.Update();
                }
                catch (Exception e)
                {
                    // the tween ends and is reported to the Host; the other tweens go on
                    DOTween.Remove(t);
                    Host.Report(e);
                }
            }
        }
    }
}
