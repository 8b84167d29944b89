// Stands in for DOTween's extension methods (shortcuts, settings, control) in DG.Tweening.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        public static Tweener DOScale(this Transform target, float endValue, float duration) =>
            target.DOScale(new Vector3(endValue, endValue, endValue), duration);

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration) =>
            new Tweener(target, () => target.localScale, v => target.localScale = v, endValue, duration);

        /// <summary>
        /// Here vibrato has no default, so every call must pass it; DOTween's DOPunchScale defaults
        /// vibrato to 10.
        /// </summary>
        public static Tweener DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato, float elasticity = 1f) =>
            new Tweener(target, () => target.localScale, v => target.localScale = v, punch, duration, (a, p, e) =>
            {
                float s = MathF.Sin(MathF.PI * vibrato * e);
                return a + p * ((1f - e) * (s < 0f ? s * elasticity : s));
            }).SetEase(Ease.Linear);

        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration) =>
            new Tweener(target, () => target.localRotation.eulerAngles, v => target.localRotation = Quaternion.Euler(v), endValue, duration,
                (a, b, e) => a + new Vector3(Turn(b.x - a.x), Turn(b.y - a.y), Turn(b.z - a.z)) * e);

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false) =>
            new Tweener(target, () => target.position,
                v => target.position = snapping ? new Vector3(MathF.Round(v.x), MathF.Round(v.y), MathF.Round(v.z)) : v, endValue, duration);

        public static int DOKill(this Component target, bool complete = false) => TweenRunner.ForTarget(target, t => t.Stop(complete));

        public static int DOComplete(this Component target, bool withCallbacks = false) => TweenRunner.ForTarget(target, t => t.Finish(withCallbacks));

        static float Turn(float d)
        {
            d %= 360f;
            return d > 180f ? d - 360f : d < -180f ? d + 360f : d;
        }

        internal static Tweener Float(UnityEngine.Object target, Func<float> get, Action<float> set, float endValue, float duration) =>
            new Tweener(target, () => new Vector3(get(), 0f), v => set(v.x), new Vector3(endValue, 0f), duration);
    }

    public static class ShortcutExtensions43
    {
        public static Tweener DOFade(this SpriteRenderer target, float endValue, float duration) =>
            ShortcutExtensions.Float(target, () => target.color.a, a => { var c = target.color; c.a = a; target.color = c; }, endValue, duration);
    }

    public static class ShortcutExtensions46
    {
        public static Tweener DOAnchorPosY(this RectTransform target, float endValue, float duration, bool snapping = false) =>
            ShortcutExtensions.Float(target, () => target.anchoredPosition.y,
                y => target.anchoredPosition = new Vector2(target.anchoredPosition.x, snapping ? MathF.Round(y) : y), endValue, duration);

        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration) =>
            ShortcutExtensions.Float(target, () => target.alpha, a => target.alpha = a, endValue, duration);

        public static Tweener DOFillAmount(this Image target, float endValue, float duration) =>
            ShortcutExtensions.Float(target, () => target.fillAmount, f => target.fillAmount = f, endValue, duration);
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }

        public static T SetLoops<T>(this T t, int loops) where T : Tween { t.loops = loops; return t; }

        public static T SetRelative<T>(this T t) where T : Tween { t.relative = true; return t; }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }

        public static T OnKill<T>(this T t, TweenCallback action) where T : Tween { t.onKill = action; return t; }

        public static Sequence Append(this Sequence s, Tween t)
        {
            if (t != null && t.owner == null && !t.started)
            {
                t.owner = s;
                s.items.Add(t);
                s.duration += t.Length;
            }
            return s;
        }
    }

    public static class TweenExtensions
    {
        public static void Complete(this Tween t) => t?.Finish(true);

        public static void Kill(this Tween t, bool complete = false) => t?.Stop(complete);
    }
}
