// Stand-in for DOTween (DG.Tweening): the shortcut tweens the scripts use, run in the stand-in's frame loop on game time.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public class Tween
    {
        internal Component target;
        internal float duration, elapsed;
        internal bool started;
        internal Action begin;
        internal Action<float> apply;
        internal TweenCallback onComplete;
    }

    public class Tweener : Tween
    {
        public Tweener OnComplete(TweenCallback action) { onComplete = action; return this; }
    }

    public static class DOTween
    {
        static readonly List<Tween> tweens = new List<Tween>();
        static bool hooked;

        internal static Tweener Add(Component target, float duration, Action begin, Action<float> apply)
        {
            if (!hooked) { StandIn.Tick += Update; hooked = true; }
            Tweener t = new Tweener();
            t.target = target; t.duration = duration; t.begin = begin; t.apply = apply;
            tweens.Add(t);
            return t;
        }

        static void Update()
        {
            foreach (Tween t in tweens.ToArray())
            {
                if (!t.target) { tweens.Remove(t); continue; }
                try
                {
                    if (!t.started) { t.started = true; t.begin(); }
                    t.elapsed += Time.deltaTime;
                    float k = t.duration <= 0 ? 1 : Mathf.Clamp01(t.elapsed / t.duration);
                    t.apply(k * (2 - k));
                    if (k < 1) continue;
                    tweens.Remove(t);
                    if (t.onComplete != null) t.onComplete();
                }
                catch (Exception e) { tweens.Remove(t); Debug.LogException(e); }
            }
        }
    }

    public static class ShortcutExtensions
    {
        static float Lerp(float a, float b, float k, bool snap) { float v = a + (b - a) * k; return snap ? (float)Math.Round(v) : v; }

        static Tweener Move(Transform t, float duration, bool snap, float? x, float? y, float? z)
        {
            Vector3 from = Vector3.zero;
            return DOTween.Add(t, duration, delegate { from = t.localPosition; }, delegate(float k)
            {
                t.localPosition = new Vector3(x.HasValue ? Lerp(from.x, x.Value, k, snap) : t.localPosition.x,
                                              y.HasValue ? Lerp(from.y, y.Value, k, snap) : t.localPosition.y,
                                              z.HasValue ? Lerp(from.z, z.Value, k, snap) : t.localPosition.z);
            });
        }
        public static Tweener DOLocalMoveX(this Transform t, float endValue, float duration) { return Move(t, duration, false, endValue, null, null); }
        public static Tweener DOLocalMoveY(this Transform t, float endValue, float duration) { return DOLocalMoveY(t, endValue, duration, false); }
        public static Tweener DOLocalMoveY(this Transform t, float endValue, float duration, bool snapping) { return Move(t, duration, snapping, null, endValue, null); }

        public static Tweener DOScale(this Transform t, float endValue, float duration)
        {
            Vector3 from = Vector3.zero;
            return DOTween.Add(t, duration, delegate { from = t.localScale; }, delegate(float k)
            {
                t.localScale = new Vector3(Lerp(from.x, endValue, k, false), Lerp(from.y, endValue, k, false), Lerp(from.z, endValue, k, false));
            });
        }

        static Tweener Anchor(RectTransform t, float duration, bool snap, float? x, float? y)
        {
            Vector2 from = Vector2.zero;
            return DOTween.Add(t, duration, delegate { from = t.anchoredPosition; }, delegate(float k)
            {
                t.anchoredPosition = new Vector2(x.HasValue ? Lerp(from.x, x.Value, k, snap) : t.anchoredPosition.x,
                                                 y.HasValue ? Lerp(from.y, y.Value, k, snap) : t.anchoredPosition.y);
            });
        }
        public static Tweener DOAnchorPos(this RectTransform t, Vector2 endValue, float duration) { return DOAnchorPos(t, endValue, duration, false); }
        public static Tweener DOAnchorPos(this RectTransform t, Vector2 endValue, float duration, bool snapping) { return Anchor(t, duration, snapping, endValue.x, endValue.y); }
        public static Tweener DOAnchorPosX(this RectTransform t, float endValue, float duration) { return DOAnchorPosX(t, endValue, duration, false); }
        public static Tweener DOAnchorPosX(this RectTransform t, float endValue, float duration, bool snapping) { return Anchor(t, duration, snapping, endValue, null); }

        public static Tweener DOSizeDelta(this RectTransform t, Vector2 endValue, float duration) { return DOSizeDelta(t, endValue, duration, false); }
        public static Tweener DOSizeDelta(this RectTransform t, Vector2 endValue, float duration, bool snapping)
        {
            Vector2 from = Vector2.zero;
            return DOTween.Add(t, duration, delegate { from = t.sizeDelta; }, delegate(float k)
            {
                t.sizeDelta = new Vector2(Lerp(from.x, endValue.x, k, snapping), Lerp(from.y, endValue.y, k, snapping));
            });
        }
    }
}
