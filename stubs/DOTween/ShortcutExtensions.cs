// Working replacement for DOTween (DG.Tweening), written from the game's calls: the DO... shortcuts
// on Transform, RectTransform, Image and SpriteRenderer, and DOKill. Each reads its start value when
// the tween starts (after its delay); the single-axis ones leave the other axes as they are.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        // ---- Transform: position

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
        {
            // DOTween's DOMove takes an optional snapping flag that rounds the position to whole
            // units; this stub has no such parameter, and neither do its other move shortcuts, so
            // a call that passes one will not compile here.
            return ToVector3(target, () => target.position, v => target.position = v, endValue, duration);
        }

        public static Tweener DOMoveX(this Transform target, float endValue, float duration)
        {
            return ToFloat(target, () => target.position.x, x =>
            {
                Vector3 p = target.position;
                target.position = new Vector3(x, p.y, p.z);
            }, endValue, duration);
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration)
        {
            return ToVector3(target, () => target.localPosition, v => target.localPosition = v, endValue, duration);
        }

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration)
        {
            return ToFloat(target, () => target.localPosition.x, x =>
            {
                Vector3 p = target.localPosition;
                target.localPosition = new Vector3(x, p.y, p.z);
            }, endValue, duration);
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration)
        {
            return ToFloat(target, () => target.localPosition.y, y =>
            {
                Vector3 p = target.localPosition;
                target.localPosition = new Vector3(p.x, y, p.z);
            }, endValue, duration);
        }

        // ---- Transform: scale

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return ToVector3(target, () => target.localScale, v => target.localScale = v, endValue, duration);
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return DOScale(target, new Vector3(endValue, endValue, endValue), duration);
        }

        public static Tweener DOScaleX(this Transform target, float endValue, float duration)
        {
            return ToFloat(target, () => target.localScale.x, x =>
            {
                Vector3 s = target.localScale;
                target.localScale = new Vector3(x, s.y, s.z);
            }, endValue, duration);
        }

        public static Tweener DOScaleY(this Transform target, float endValue, float duration)
        {
            return ToFloat(target, () => target.localScale.y, y =>
            {
                Vector3 s = target.localScale;
                target.localScale = new Vector3(s.x, y, s.z);
            }, endValue, duration);
        }

        // ---- Transform: rotation (Euler angles; Fast turns each axis the shortest way)

        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return ToEuler(target, () => target.eulerAngles, v => target.eulerAngles = v, endValue, duration, mode);
        }

        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return ToEuler(target, () => target.localEulerAngles, v => target.localEulerAngles = v, endValue, duration, mode);
        }

        // ---- Transform: path through world-space waypoints, starting where the transform is

        /// <summary>
        /// Moves along the path at even speed (by length). Linear goes straight between points;
        /// CatmullRom follows a Catmull-Rom spline through them, measured with `resolution` samples
        /// per segment. The path mode only orients objects in DOTween and changes nothing here.
        /// </summary>
        public static Tweener DOPath(this Transform target, Vector3[] path, float duration, PathType pathType = PathType.Linear, PathMode pathMode = PathMode.Full3D, int resolution = 10)
        {
            List<Vector3> line = new List<Vector3>();
            List<float> lengths = new List<float>();
            return new Tweener(target, duration, () =>
            {
                List<Vector3> points = new List<Vector3>();
                points.Add(target.position);
                points.AddRange(path);
                line.Clear();
                if (pathType == PathType.CatmullRom)
                {
                    line.Add(points[0]);
                    int steps = Math.Max(resolution, 1);
                    for (int i = 0; i < points.Count - 1; i++)
                    {
                        Vector3 p0 = points[Math.Max(i - 1, 0)];
                        Vector3 p3 = points[Math.Min(i + 2, points.Count - 1)];
                        for (int s = 1; s <= steps; s++)
                            line.Add(CatmullRom(p0, points[i], points[i + 1], p3, (float)s / steps));
                    }
                }
                else
                {
                    line.AddRange(points);
                }
                lengths.Clear();
                lengths.Add(0f);
                for (int i = 1; i < line.Count; i++)
                    lengths.Add(lengths[i - 1] + Distance(line[i - 1], line[i]));
            }, p => target.position = PointAt(line, lengths, p));
        }

        // ---- RectTransform

        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration)
        {
            Vector2 from = default(Vector2);
            // DOTween's DOAnchorPos also takes an optional snapping flag; this stub has none and
            // always writes the unrounded position. Of the anchor shortcuts, only DOAnchorPosX
            // rounds.
            return new Tweener(target, duration, () => from = target.anchoredPosition,
                p => target.anchoredPosition = new Vector2(from.x + (endValue.x - from.x) * p, from.y + (endValue.y - from.y) * p));
        }

        public static Tweener DOAnchorPos3D(this RectTransform target, Vector3 endValue, float duration)
        {
            return ToVector3(target, () => target.anchoredPosition3D, v => target.anchoredPosition3D = v, endValue, duration);
        }

        /// <summary>With snapping the x is rounded to whole units.</summary>
        public static Tweener DOAnchorPosX(this RectTransform target, float endValue, float duration, bool snapping = false)
        {
            return ToFloat(target, () => target.anchoredPosition.x, x =>
            {
                if (snapping)
                    x = (float)Math.Round(x);
                target.anchoredPosition = new Vector2(x, target.anchoredPosition.y);
            }, endValue, duration);
        }

        // ---- Alpha

        public static Tweener DOFade(this Image target, float endValue, float duration)
        {
            return ToFloat(target, () => target.color.a, a =>
            {
                Color c = target.color;
                c.a = a;
                target.color = c;
            }, endValue, duration);
        }

        public static Tweener DOFade(this SpriteRenderer target, float endValue, float duration)
        {
            return ToFloat(target, () => target.color.a, a =>
            {
                Color c = target.color;
                c.a = a;
                target.color = c;
            }, endValue, duration);
        }

        // ---- Killing by target

        /// <summary>Kills the tweens (not nested in a Sequence) made on this very component; returns how many.</summary>
        public static int DOKill(this Component target, bool complete = false)
        {
            return TweenManager.KillTarget(target, complete);
        }

        // ---- helpers

        static Tweener ToFloat(object target, Func<float> get, Action<float> set, float endValue, float duration)
        {
            float from = 0f;
            return new Tweener(target, duration, () => from = get(), p => set(from + (endValue - from) * p));
        }

        static Tweener ToVector3(object target, Func<Vector3> get, Action<Vector3> set, Vector3 endValue, float duration)
        {
            Vector3 from = default(Vector3);
            return new Tweener(target, duration, () => from = get(), p => set(Lerp(from, endValue, p)));
        }

        static Tweener ToEuler(object target, Func<Vector3> get, Action<Vector3> set, Vector3 endValue, float duration, RotateMode mode)
        {
            Vector3 from = default(Vector3);
            Vector3 to = default(Vector3);
            return new Tweener(target, duration, () =>
            {
                from = get();
                to = mode == RotateMode.FastBeyond360
                    ? endValue
                    : new Vector3(from.x + DeltaAngle(from.x, endValue.x), from.y + DeltaAngle(from.y, endValue.y), from.z + DeltaAngle(from.z, endValue.z));
            }, p => set(Lerp(from, to, p)));
        }

        /// <summary>Shortest signed turn from a to b, in (-180, 180].</summary>
        static float DeltaAngle(float a, float b)
        {
            float d = (b - a) % 360f;
            if (d > 180f)
                d -= 360f;
            if (d <= -180f)
                d += 360f;
            return d;
        }

        static Vector3 Lerp(Vector3 a, Vector3 b, float p)
        {
            return new Vector3(a.x + (b.x - a.x) * p, a.y + (b.y - a.y) * p, a.z + (b.z - a.z) * p);
        }

        static float Distance(Vector3 a, Vector3 b)
        {
            float dx = b.x - a.x, dy = b.y - a.y, dz = b.z - a.z;
            return (float)Math.Sqrt(dx * dx + dy * dy + dz * dz);
        }

        static Vector3 CatmullRom(Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3, float t)
        {
            float t2 = t * t, t3 = t2 * t;
            float a = -0.5f * t3 + t2 - 0.5f * t;
            float b = 1.5f * t3 - 2.5f * t2 + 1f;
            float c = -1.5f * t3 + 2f * t2 + 0.5f * t;
            float d = 0.5f * t3 - 0.5f * t2;
            return new Vector3(
                a * p0.x + b * p1.x + c * p2.x + d * p3.x,
                a * p0.y + b * p1.y + c * p2.y + d * p3.y,
                a * p0.z + b * p1.z + c * p2.z + d * p3.z);
        }

        /// <summary>The point at fraction p (clamped to 0..1) of the polyline's length.</summary>
        static Vector3 PointAt(List<Vector3> line, List<float> lengths, float p)
        {
            float total = lengths[lengths.Count - 1];
            if (total <= 0f || p <= 0f)
                return line[0];
            if (p >= 1f)
                return line[line.Count - 1];
            float d = p * total;
            int i = 1;
            while (i < line.Count - 1 && lengths[i] < d)
                i++;
            float seg = lengths[i] - lengths[i - 1];
            float u = seg > 0f ? (d - lengths[i - 1]) / seg : 1f;
            return Lerp(line[i - 1], line[i], u);
        }
    }
}
