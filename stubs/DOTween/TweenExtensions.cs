// Stands in for DOTween's extension methods (DG.Tweening): sequence building, settings, control and the Transform/UI shortcuts.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    /// <summary>Sequence building and tween settings; every method returns its receiver and ignores a null one.</summary>
    public static class TweenSettingsExtensions
    {
        public static Sequence Append(this Sequence s, Tween t)
        {
            if (s != null) s.DoInsert(s.Duration, t);
            return s;
        }

        public static Sequence Join(this Sequence s, Tween t)
        {
            if (s != null) s.DoInsert(s.LastInsert, t);
            return s;
        }

        public static Sequence AppendInterval(this Sequence s, float interval)
        {
            if (s != null) s.DoAppendInterval(interval);
            return s;
        }

        public static Sequence AppendCallback(this Sequence s, TweenCallback callback)
        {
            if (s != null) s.DoInsertCallback(s.Duration, callback);
            return s;
        }

        public static Sequence PrependCallback(this Sequence s, TweenCallback callback)
        {
            if (s != null) s.DoInsertCallback(0f, callback);
            return s;
        }

        public static Sequence InsertCallback(this Sequence s, float atPosition, TweenCallback callback)
        {
            if (s != null) s.DoInsertCallback(atPosition, callback);
            return s;
        }

        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            // The tween's active state is not checked here, unlike DOTween, where a killed tween
            // is returned unchanged.
            if (t != null) t.m_Ease = ease;
            return t;
        }

        public static T SetLoops<T>(this T t, int loops) where T : Tween
        {
            return SetLoops(t, loops, LoopType.Restart);
        }

        /// <summary>-1 loops forever; 0 counts as 1.</summary>
        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            if (t == null || t.m_Nested) return t;
            t.m_Loops = loops < -1 ? 0 : loops == 0 ? 1 : loops;
            t.m_LoopType = loopType;
            return t;
        }

        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween
        {
            // The tween's active state is not checked here either, unlike DOTween, which leaves a
            // killed tween's callback alone.
            if (t != null) t.m_OnUpdate = action;
            return t;
        }
    }

    /// <summary>Control of a running tween; calls on a null or killed tween do nothing.</summary>
    public static class TweenExtensions
    {
        /// <summary>complete: first jump to the end (sequence callbacks on the way are not fired).</summary>
        public static void Kill(this Tween t, bool complete = false)
        {
            if (t == null || !t.m_Active || t.m_Nested) return;
            if (complete) t.DoComplete(false);
            t.DoKill();
        }

        public static void Complete(this Tween t)
        {
            Complete(t, false);
        }

        /// <summary>withCallbacks: also fire the sequence callbacks between here and the end.</summary>
        public static void Complete(this Tween t, bool withCallbacks)
        {
            if (t != null) t.DoComplete(withCallbacks);
        }

        public static T Pause<T>(this T t) where T : Tween
        {
            if (t != null && t.m_Active && !t.m_Nested) t.m_Playing = false;
            return t;
        }

        public static T Play<T>(this T t) where T : Tween
        {
            if (t != null && t.m_Active && !t.m_Nested) t.m_Playing = true;
            return t;
        }

        public static void Goto(this Tween t, float to, bool andPlay = false)
        {
            if (t != null) t.DoGoto(to, andPlay);
        }

        public static bool IsPlaying(this Tween t)
        {
            return t != null && t.m_Active && t.m_Playing;
        }
    }

    /// <summary>Transform shortcuts.</summary>
    public static class ShortcutExtensions
    {
        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return DOTween.Add(new TweenerCore<Vector3>(() => target.localScale, v => target.localScale = v, endValue, duration, target, Lerp3));
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration)
        {
            return DOTween.Add(new TweenerCore<Vector3>(() => target.localPosition, v => target.localPosition = v, endValue, duration, target, Lerp3));
        }

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration)
        {
            return DOTween.Add(new TweenerCore<float>(() => target.localPosition.x, x =>
            {
                Vector3 p = target.localPosition;
                target.localPosition = new Vector3(x, p.y, p.z);
            }, endValue, duration, target, DOTween.Lerp));
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration)
        {
            return DOTween.Add(new TweenerCore<float>(() => target.localPosition.y, y =>
            {
                Vector3 p = target.localPosition;
                target.localPosition = new Vector3(p.x, y, p.z);
            }, endValue, duration, target, DOTween.Lerp));
        }

        internal static Vector3 Lerp3(Vector3 a, Vector3 b, float f)
        {
            return new Vector3(a.x + (b.x - a.x) * f, a.y + (b.y - a.y) * f, a.z + (b.z - a.z) * f);
        }
    }

    /// <summary>UI shortcuts: graphic colour and alpha, RectTransform anchored position and size.</summary>
    public static class DOTweenModuleUI
    {
        public static Tweener DOColor(this Graphic target, Color endValue, float duration)
        {
            return DOTween.Add(new TweenerCore<Color>(() => target.color, c => target.color = c, endValue, duration, target,
                (a, b, f) => new Color(a.r + (b.r - a.r) * f, a.g + (b.g - a.g) * f, a.b + (b.b - a.b) * f, a.a + (b.a - a.a) * f)));
        }

        public static Tweener DOFade(this Graphic target, float endValue, float duration)
        {
            return DOTween.Add(new TweenerCore<float>(() => target.color.a, a =>
            {
                Color c = target.color;
                target.color = new Color(c.r, c.g, c.b, a);
            }, endValue, duration, target, DOTween.Lerp));
        }

        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration)
        {
            return DOTween.Add(new TweenerCore<Vector2>(() => target.anchoredPosition, v => target.anchoredPosition = v, endValue, duration, target, Lerp2));
        }

        public static Tweener DOAnchorPosX(this RectTransform target, float endValue, float duration)
        {
            return DOTween.Add(new TweenerCore<float>(() => target.anchoredPosition.x,
                x => target.anchoredPosition = new Vector2(x, target.anchoredPosition.y), endValue, duration, target, DOTween.Lerp));
        }

        public static Tweener DOAnchorPosY(this RectTransform target, float endValue, float duration)
        {
            return DOTween.Add(new TweenerCore<float>(() => target.anchoredPosition.y,
                y => target.anchoredPosition = new Vector2(target.anchoredPosition.x, y), endValue, duration, target, DOTween.Lerp));
        }

        public static Tweener DOSizeDelta(this RectTransform target, Vector2 endValue, float duration)
        {
            return DOTween.Add(new TweenerCore<Vector2>(() => target.sizeDelta, v => target.sizeDelta = v, endValue, duration, target, Lerp2));
        }

        /// <summary>
        /// Shakes the anchored position through vibrato*duration random points (each turned up to randomness
        /// degrees from the opposite of the last, shrinking when fadeOut) and ends where it started.
        /// </summary>
        public static Tweener DOShakeAnchorPos(this RectTransform target, float duration, Vector2 strength, int vibrato, float randomness, bool snapping, bool fadeOut)
        {
            int count = Math.Max(2, (int)(vibrato * duration));
            Vector2[] offsets = new Vector2[count + 1];
            System.Random random = new System.Random();
            double angle = random.NextDouble() * 360.0;
            for (int i = 0; i < count; i++)
            {
                float decay = fadeOut ? 1f - (float)i / count : 1f;
                double rad = angle * Math.PI / 180.0;
                offsets[i] = new Vector2(strength.x * decay * (float)Math.Cos(rad), strength.y * decay * (float)Math.Sin(rad));
                angle = angle + 180.0 + (random.NextDouble() * 2.0 - 1.0) * randomness;
            }
            offsets[0] = new Vector2(0f, 0f);
            offsets[count] = new Vector2(0f, 0f);
            return DOTween.Add(new TweenerCore<Vector2>(() => target.anchoredPosition, v => target.anchoredPosition = v, new Vector2(0f, 0f), duration, target, (start, end, f) =>
            {
                float p = Math.Max(0f, Math.Min(1f, f)) * count;
                int i = Math.Min(count - 1, (int)p);
                Vector2 o = Lerp2(offsets[i], offsets[i + 1], p - i);
                Vector2 v = new Vector2(start.x + o.x, start.y + o.y);
                return snapping ? new Vector2((float)Math.Round(v.x), (float)Math.Round(v.y)) : v;
            }));
        }

        private static Vector2 Lerp2(Vector2 a, Vector2 b, float f)
        {
            return new Vector2(a.x + (b.x - a.x) * f, a.y + (b.y - a.y) * f);
        }
    }
}
