// Stand-in for the DOTween plug-in (not the plug-in): the tweens the scripts start run in the engine
// stand-in's simulated time, one step a frame, and call their OnComplete at the end. No easing.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);

    public enum RotateMode { Fast = 0, FastBeyond360 = 1, WorldAxisAdd = 2, LocalAxisAdd = 3 }

    public class Tween
    {
        internal float m_duration, m_elapsed;
        internal Action<float> m_apply;
        internal TweenCallback m_onComplete;
        public bool IsComplete() { return m_elapsed >= m_duration; }
    }

    public class Tweener : Tween { }

    public static class TweenSettingsExtensions
    {
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.m_onComplete = action; return t; }
    }

    public static class DOTween
    {
        static readonly List<Tween> s_running = new List<Tween>();

        static DOTween()
        {
            Engine.OnFrame += Step;
            Engine.ResetHooks += () => s_running.Clear();
        }

        internal static Tweener Start(float duration, Action<float> apply)
        {
            var tween = new Tweener { m_duration = duration, m_apply = apply };
            s_running.Add(tween);
            return tween;
        }

        static void Step()
        {
            foreach (var tween in s_running.ToArray())
            {
                tween.m_elapsed += Time.deltaTime;
                try
                {
                    tween.m_apply(tween.m_duration <= 0 ? 1f : Mathf.Clamp01(tween.m_elapsed / tween.m_duration));
                    if (!tween.IsComplete()) continue;
                    s_running.Remove(tween);
                    if (tween.m_onComplete != null) tween.m_onComplete();
                }
                catch (Exception e)
                {
                    // A target destroyed while it moved ends its tween, as DOTween's safe mode does.
                    s_running.Remove(tween);
                    Debug.LogWarning("[DOTween] tween ended: " + e.Message);
                }
            }
        }

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            float start = getter();
            return Start(duration, t => setter(Mathf.Lerp(start, endValue, t)));
        }

        /// <summary>
        /// complete is ignored here, so tweens are dropped without reaching their end values or
        /// calling OnComplete, whereas DOTween with complete set to true finishes them first.
        /// </summary>
        public static int KillAll(bool complete = false)
        {
            int count = s_running.Count;
            s_running.Clear();
            return count;
        }
    }

    public static class ShortcutExtensions
    {
        /// <summary>
        /// snapping is ignored here; DOTween rounds the values to whole numbers.
        /// </summary>
        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            float start = target.localPosition.y;
            return DOTween.Start(duration, t => { var p = target.localPosition; p.y = Mathf.Lerp(start, endValue, t); target.localPosition = p; });
        }

        public static Tweener DOScaleY(this Transform target, float endValue, float duration)
        {
            float start = target.localScale.y;
            return DOTween.Start(duration, t => { var s = target.localScale; s.y = Mathf.Lerp(start, endValue, t); target.localScale = s; });
        }

        /// <summary>
        /// Only LocalAxisAdd adds endValue here, and WorldAxisAdd is treated as an absolute end,
        /// like Fast. Fast also lerps each Euler angle on its own, so 350 to 10 turns 340 degrees
        /// back rather than taking DOTween's 20-degree shortest path.
        /// </summary>
        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            Vector3 start = mode == RotateMode.LocalAxisAdd ? target.localEulerAngles : target.eulerAngles;
            Vector3 end = mode == RotateMode.LocalAxisAdd ? start + endValue : endValue;
            return DOTween.Start(duration, t =>
            {
                var angles = Vector3.Lerp(start, end, t);
                if (mode == RotateMode.LocalAxisAdd) target.localEulerAngles = angles; else target.eulerAngles = angles;
            });
        }
    }

    public static class ShortcutExtensions46
    {
        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
        {
            Vector2 start = target.anchoredPosition;
            return DOTween.Start(duration, t => target.anchoredPosition = Vector2.Lerp(start, endValue, t));
        }

        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
        {
            float start = target.alpha;
            return DOTween.Start(duration, t => target.alpha = Mathf.Lerp(start, endValue, t));
        }
    }
}
