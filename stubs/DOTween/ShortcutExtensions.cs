// Stand-in for DOTween's shortcut tweens on Unity objects (Transform, RectTransform, UI graphics, CanvasGroup, Material); the object is the tween's target.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        static Tweener On(UnityEngine.Object target, Tweener t)
        {
            t.m_target = target;
            t.m_objectTarget = true;
            return DOTween.Register(t);
        }
        static Vector3 Snap(Vector3 v, bool snapping) { return snapping ? new Vector3(Mathf.Round(v.x), Mathf.Round(v.y), Mathf.Round(v.z)) : v; }
        static float Snap(float v, bool snapping) { return snapping ? Mathf.Round(v) : v; }

        // ---- Transform ----
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return On(target, Values.Vector3(() => target.position, x => target.position = Snap(x, snapping), endValue, duration));
        }
        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return On(target, Values.Vector3(() => target.localPosition, x => target.localPosition = Snap(x, snapping), endValue, duration));
        }
        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return On(target, Values.Float(() => target.localPosition.x, x => { Vector3 p = target.localPosition; p.x = Snap(x, snapping); target.localPosition = p; }, endValue, duration));
        }
        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return On(target, Values.Float(() => target.localPosition.y, y => { Vector3 p = target.localPosition; p.y = Snap(y, snapping); target.localPosition = p; }, endValue, duration));
        }
        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return On(target, Values.Vector3(() => target.localScale, x => target.localScale = x, endValue, duration));
        }
        public static Tweener DOScale(this Transform target, float endValue, float duration) { return target.DOScale(new Vector3(endValue, endValue, endValue), duration); }

        /// <summary>Turns the local euler angles; Fast takes the short way round each axis, FastBeyond360 turns the full difference.</summary>
        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            ValueTweener<Vector3> t = Values.Vector3(() => target.localEulerAngles, x => target.localRotation = Quaternion.Euler(x), endValue, duration);
            if (mode == RotateMode.Fast) t.m_toward = (from, to) => from + new Vector3(ShortAngle(to.x - from.x), ShortAngle(to.y - from.y), ShortAngle(to.z - from.z));
            return On(target, t);
        }
        static float ShortAngle(float d) { d %= 360f; return d > 180f ? d - 360f : d < -180f ? d + 360f : d; }
        public static Tweener DOLocalRotateQuaternion(this Transform target, Quaternion endValue, float duration)
        {
            return On(target, Values.Quaternion(() => target.localRotation, x => target.localRotation = x, endValue, duration));
        }
        /// <summary>Turns by the given angles on top of whatever else turns the transform (each step adds its difference).</summary>
        public static Tweener DOBlendableLocalRotateBy(this Transform target, Vector3 byValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            // The mode argument is not used in this stub, whereas DOTween passes it on to the
            // rotation options.
            Vector3 done = Vector3.zero;
            return On(target, Values.Vector3(() => done = Vector3.zero, x => { Vector3 step = x - done; done = x; target.localRotation = target.localRotation * Quaternion.Euler(step); }, byValue, duration));
        }
        /// <summary>Shakes the position round where it was at the start (vibrato shakes a second, each a random turn off the last), and ends there.</summary>
        public static Tweener DOShakePosition(this Transform target, float duration, float strength, int vibrato, float randomness, bool snapping, bool fadeOut)
        {
            // This stub shakes the world position in the x-y plane, while DOTween's
            // DOShakePosition shakes the local position.
            Vector3 origin = Vector3.zero;
            Vector3[] points = null;
            ValueTweener<float> t = Values.Float(() =>
            {
                origin = target.position;
                int n = Math.Max(2, (int)Math.Round(vibrato * duration));
                points = new Vector3[n + 1];
                float angle = UnityEngine.Random.Range(0f, 360f);
                for (int i = 0; i < n; i++)
                {
                    float size = strength * (fadeOut ? 1f - (float)i / n : 1f);
                    points[i] = new Vector3(Mathf.Cos(angle * Mathf.Deg2Rad), Mathf.Sin(angle * Mathf.Deg2Rad), 0f) * size;
                    angle += 180f + UnityEngine.Random.Range(-randomness, randomness);
                }
                return 0f;
            }, p =>
            {
                float at = Mathf.Clamp01(p) * (points.Length - 1);
                int i = Math.Min((int)at, points.Length - 2);
                target.position = Snap(origin + Vector3.LerpUnclamped(points[i], points[i + 1], at - i), snapping);
            }, 1f, duration);
            t.m_ease = Ease.Linear;
            return On(target, t);
        }

        // ---- RectTransform ----
        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
        {
            return On(target, Values.Vector2(() => target.anchoredPosition, x => target.anchoredPosition = Snap(x, snapping), endValue, duration));
        }
        public static Tweener DOAnchorPosY(this RectTransform target, float endValue, float duration, bool snapping = false)
        {
            return On(target, Values.Float(() => target.anchoredPosition.y, y => { Vector2 p = target.anchoredPosition; p.y = Snap(y, snapping); target.anchoredPosition = p; }, endValue, duration));
        }

        // ---- alpha and fill ----
        public static Tweener DOFade(this Graphic target, float endValue, float duration)
        {
            return On(target, Values.Float(() => target.color.a, a => { Color c = target.color; c.a = a; target.color = c; }, endValue, duration));
        }
        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
        {
            return On(target, Values.Float(() => target.alpha, a => target.alpha = a, endValue, duration));
        }
        public static Tweener DOFade(this Material target, float endValue, float duration)
        {
            return On(target, Values.Float(() => target.color.a, a => { Color c = target.color; c.a = a; target.color = c; }, endValue, duration));
        }
        public static Tweener DOFillAmount(this Image target, float endValue, float duration)
        {
            return On(target, Values.Float(() => target.fillAmount, x => target.fillAmount = x, Mathf.Clamp01(endValue), duration));
        }
    }
}
