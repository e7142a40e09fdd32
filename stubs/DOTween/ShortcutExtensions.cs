// Stand-in for DOTween's shortcuts (DG.Tweening): the DO... extension methods on Unity types that start a tween
// of one of their values, from the value it has now.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        static float Lerp(float a, float b, float p) => a + (b - a) * p;

        static Tweener To(object target, float duration, float from, float to, Action<float> set) =>
            new Tweener(target, duration, p => set(Lerp(from, to, p)));

        static Tweener To(object target, float duration, Vector3 from, Vector3 to, Action<Vector3> set) =>
            new Tweener(target, duration, p => set(from + (to - from) * p));

        static Tweener To(object target, float duration, Color from, Color to, Action<Color> set) =>
            new Tweener(target, duration, p => set(new Color(Lerp(from.r, to.r, p), Lerp(from.g, to.g, p), Lerp(from.b, to.b, p), Lerp(from.a, to.a, p))));

        // a swing that goes out and back vibrato times over the progress, each time smaller, ending at 0
        static float Swing(float p, int vibrato) => (float)Math.Sin(p * vibrato * Math.PI) * (1f - p);

        // an angle in [-180, 180)
        static float Wrap(float angle) => angle - 360f * (float)Math.Floor((angle + 180f) / 360f);

        public static int DOKill(this Component target) => DOTween.Kill(target);

        public static Tweener DOMove(this Transform t, Vector3 endValue, float duration) =>
            To(t, duration, t.position, endValue, v => t.position = v);

        public static Tweener DOLocalMoveX(this Transform t, float endValue, float duration) =>
            To(t, duration, t.localPosition.x, endValue, x => { var p = t.localPosition; p.x = x; t.localPosition = p; });

        public static Tweener DOLocalMoveY(this Transform t, float endValue, float duration) =>
            To(t, duration, t.localPosition.y, endValue, y => { var p = t.localPosition; p.y = y; t.localPosition = p; });

        public static Tweener DOScale(this Transform t, Vector3 endValue, float duration) =>
            To(t, duration, t.localScale, endValue, v => t.localScale = v);

        // Fast takes the short way round: each angle moves by at most 180 degrees
        public static Tweener DOLocalRotate(this Transform t, Vector3 endValue, float duration, RotateMode mode)
        {
            Vector3 from = t.localRotation.eulerAngles;
            Vector3 turn = endValue - from;
            turn = new Vector3(Wrap(turn.x), Wrap(turn.y), Wrap(turn.z));
            return To(t, duration, from, from + turn, v => t.localRotation = Quaternion.Euler(v));
        }

        // swings the scale out by punch and back; elasticity (0 to 1) scales the swings to the other side of the start
        public static Tweener DOPunchScale(this Transform t, Vector3 punch, float duration, int vibrato, float elasticity)
        {
            Vector3 start = t.localScale;
            return new Tweener(t, duration, p =>
            {
                float w = Swing(p, vibrato);
                t.localScale = start + punch * (w < 0f ? w * elasticity : w);
            });
        }

        // shakes the position back and forth along strength; the shake is regular, randomness is not used
        public static Tweener DOShakePosition(this Transform t, float duration, Vector3 strength, int vibrato, float randomness)
        {
            Vector3 start = t.position;
            return new Tweener(t, duration, p => t.position = start + strength * Swing(p, vibrato));
        }

        public static Tweener DOOrthoSize(this Camera c, float endValue, float duration) =>
            To(c, duration, c.orthographicSize, endValue, v => c.orthographicSize = v);

        public static Tweener DOFillAmount(this Image image, float endValue, float duration) =>
            To(image, duration, image.fillAmount, endValue, v => image.fillAmount = v);

        public static Tweener DOColor(this Graphic g, Color endValue, float duration) =>
            To(g, duration, g.color, endValue, v => g.color = v);

        public static Tweener DOFade(this Graphic g, float endValue, float duration) =>
            To(g, duration, g.color.a, endValue, a => { var c = g.color; c.a = a; g.color = c; });
    }
}
