// Stand-in for DOTween (DG.Tweening): tweens, sequences and the shortcuts src calls, run on the stand-in frame loop.
using System;
using System.Collections.Generic;
using DG.Tweening.Core;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    /// <summary>
    /// DOTween's Ease has many more members; only these four exist here.
    /// </summary>
    public enum Ease { Linear, InQuad, OutQuad, InOutBack }

    public enum LoopType { Restart, Yoyo }

    public enum PathType { Linear, CatmullRom }

    public enum PathMode { Full3D }

    public enum RotateMode { Fast }

    public abstract class Tween
    {
        public TweenCallback onComplete;
        public float timeScale = 1;
        internal Ease ease = Ease.OutQuad;
        internal int loops = 1;
        internal LoopType loopType;
        internal bool active = true, started, completed;
        internal Sequence parent;
        internal int createdFrame;
        internal float position;

        internal abstract float Duration { get; }

        internal float FullDuration
        {
            get { return loops < 0 ? float.PositiveInfinity : Duration * loops; }
        }

        // Sets up the tween when it first plays (captures the start value); false if its target is gone.
        internal virtual bool Startup()
        {
            return true;
        }

        // Shows the state at p seconds into the tween; false if its target is gone.
        internal abstract bool Apply(float p);

        // Moves the tween to p seconds; fires onComplete once when it reaches its end. False if the target is gone.
        internal bool GoTo(float p)
        {
            if (!started)
            {
                started = true;
                if (!Startup())
                {
                    return false;
                }
            }
            position = Math.Min(p, FullDuration);
            if (!Apply(position))
            {
                return false;
            }
            if (!completed && position >= FullDuration)
            {
                completed = true;
                if (onComplete != null)
                {
                    try
                    {
                        onComplete();
                    }
                    catch (Exception e)
                    {
                        Debug.LogWarning("An error inside a tween callback was taken care of > " + e);
                    }
                }
            }
            return true;
        }
    }

    public class Tweener : Tween
    {
        readonly UnityEngine.Object target;
        readonly float duration;
        readonly Func<Action<float>> setup;
        Action<float> apply;

        internal Tweener(UnityEngine.Object target, float duration, Func<Action<float>> setup)
        {
            this.target = target;
            this.duration = duration;
            this.setup = setup;
            TweenManager.Add(this);
        }

        internal override float Duration
        {
            get { return duration; }
        }

        internal override bool Startup()
        {
            if (target == null)
            {
                return false;
            }
            apply = setup();
            return true;
        }

        internal override bool Apply(float p)
        {
            if (target == null)
            {
                return false;
            }
            float f = 1;
            if (duration > 0)
            {
                int cycle = (int)(p / duration);
                float t = p - cycle * duration;
                if (loops >= 0 && cycle >= loops)
                {
                    cycle = loops - 1;
                    t = duration;
                }
                f = t / duration;
                if (loopType == LoopType.Yoyo && cycle % 2 == 1)
                {
                    f = 1 - f;
                }
            }
            else if (loopType == LoopType.Yoyo && loops % 2 == 0)
            {
                f = 0;
            }
            apply(Eased(f));
            return true;
        }

        float Eased(float f)
        {
            switch (ease)
            {
                case Ease.InQuad:
                    return f * f;
                case Ease.OutQuad:
                    return f * (2 - f);
                case Ease.InOutBack:
                    const float s = 1.70158f * 1.525f;
                    float x = f * 2;
                    if (x < 1)
                    {
                        return 0.5f * (x * x * ((s + 1) * x - s));
                    }
                    x -= 2;
                    return 0.5f * (x * x * ((s + 1) * x + s) + 2);
                default:
                    return f;
            }
        }
    }

    public sealed class Sequence : Tween
    {
        internal readonly List<KeyValuePair<float, Tween>> items = new List<KeyValuePair<float, Tween>>();
        internal float duration, lastStart;

        internal Sequence()
        {
            ease = Ease.Linear;
            TweenManager.Add(this);
        }

        internal override float Duration
        {
            get { return duration; }
        }

        internal override bool Apply(float p)
        {
            foreach (var item in items)
            {
                Tween t = item.Value;
                if (p >= item.Key && t.active && !t.completed && !t.GoTo(p >= duration ? t.FullDuration : p - item.Key))
                {
                    t.active = false;
                }
            }
            return true;
        }

        // A Sequence takes tweens only until it starts playing, and only free tweens.
        internal Sequence Insert(float at, Tween t)
        {
            if (!active || started || !t.active || t.parent != null || t == this)
            {
                return this;
            }
            t.parent = this;
            items.Add(new KeyValuePair<float, Tween>(at, t));
            lastStart = at;
            // A nested tween with infinite loops (-1) makes the whole Sequence endless here, since
            // its FullDuration is infinity; DOTween turns -1 loops into 1 for a tween nested in a
            // Sequence.
            duration = Math.Max(duration, at + t.FullDuration);
            return this;
        }
    }

    public static class DOTween
    {
        public static Sequence Sequence()
        {
            return new Sequence();
        }

        public static int KillAll(bool complete = false)
        {
            return TweenManager.KillAll(complete);
        }
    }

    public static class TweenSettingsExtensions
    {
        public static Sequence Append(this Sequence s, Tween t)
        {
            return s.Insert(s.duration, t);
        }

        public static Sequence Join(this Sequence s, Tween t)
        {
            return s.Insert(s.lastStart, t);
        }

        public static Sequence AppendInterval(this Sequence s, float interval)
        {
            if (s.active && !s.started)
            {
                s.duration += interval;
            }
            return s;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }

        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.ease = ease;
            return t;
        }

        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            if (!t.started)
            {
                t.loops = loops == 0 ? 1 : loops;
                t.loopType = loopType;
            }
            return t;
        }
    }

    public static class TweenExtensions
    {
        public static void Kill(this Tween t, bool complete = false)
        {
            if (t.parent != null)
            {
                return;
            }
            if (complete)
            {
                t.Complete();
            }
            t.active = false;
        }

        public static bool IsActive(this Tween t)
        {
            return t.active;
        }

        public static bool IsPlaying(this Tween t)
        {
            return t.active && !t.completed;
        }

        // Jumps to the end (end values set, onComplete fired) and kills the tween; infinite loops are left alone.
        public static void Complete(this Tween t, bool withCallbacks = false)
        {
            // withCallbacks is ignored here; in DOTween it decides whether a Sequence fires its
            // inserted callbacks, which this Sequence cannot hold.
            if (!t.active || t.parent != null || t.loops < 0)
            {
                return;
            }
            t.GoTo(t.FullDuration);
            t.active = false;
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return new Tweener(target, duration, () =>
            {
                Vector3 s = target.position;
                return f => target.position = Lerp(s, endValue, f, snapping);
            });
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return new Tweener(target, duration, () =>
            {
                Vector3 s = target.localPosition;
                return f => target.localPosition = Lerp(s, endValue, f, snapping);
            });
        }

        public static Tweener DOLocalMoveZ(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return new Tweener(target, duration, () =>
            {
                float s = target.localPosition.z;
                return f =>
                {
                    Vector3 v = target.localPosition;
                    target.localPosition = new Vector3(v.x, v.y, Lerp(s, endValue, f, snapping));
                };
            });
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return new Tweener(target, duration, () =>
            {
                Vector3 s = target.localScale;
                return f => target.localScale = Lerp(s, endValue, f, false);
            });
        }

        // Fast mode: each Euler angle turns the short way round.
        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return new Tweener(target, duration, () =>
            {
                Vector3 s = target.eulerAngles;
                Vector3 e = new Vector3(s.x + DeltaAngle(s.x, endValue.x), s.y + DeltaAngle(s.y, endValue.y), s.z + DeltaAngle(s.z, endValue.z));
                return f => target.eulerAngles = f == 1 ? endValue : Lerp(s, e, f, false);
            });
        }

        // Shakes the scale around its start value, back to the start value at the end.
        public static Tweener DOShakeScale(this Transform target, float duration, Vector3 strength, int vibrato = 10, float randomness = 90, bool fadeOut = true)
        {
            return new Tweener(target, duration, () =>
            {
                Vector3 s = target.localScale;
                return f =>
                {
                    // randomness is ignored: the scale follows a fixed sine making vibrato
                    // half-waves over the duration, fading out linearly when fadeOut is set, so
                    // every run looks the same, while DOTween shakes in random directions shaped
                    // by randomness.
                    float k = f >= 1 ? 0 : (float)Math.Sin(f * vibrato * Math.PI) * (fadeOut ? 1 - f : 1);
                    target.localScale = new Vector3(s.x + strength.x * k, s.y + strength.y * k, s.z + strength.z * k);
                };
            });
        }

        // Moves along the waypoints from the current position, at constant speed along the (Catmull-Rom or straight) path.
        public static Tweener DOPath(this Transform target, Vector3[] path, float duration, PathType pathType = PathType.Linear, PathMode pathMode = PathMode.Full3D, int resolution = 10, Color? gizmoColor = null)
        {
            // gizmoColor is ignored here; DOTween uses it to draw the path in the editor.
            return new Tweener(target, duration, () =>
            {
                var points = new List<Vector3> { target.position };
                points.AddRange(path);
                var line = new List<Vector3> { points[0] };
                int steps = pathType == PathType.CatmullRom ? Math.Max(1, resolution) : 1;
                for (int i = 0; i + 1 < points.Count; i++)
                {
                    Vector3 p0 = points[Math.Max(i - 1, 0)], p1 = points[i], p2 = points[i + 1], p3 = points[Math.Min(i + 2, points.Count - 1)];
                    for (int j = 1; j <= steps; j++)
                    {
                        float t = (float)j / steps;
                        line.Add(pathType == PathType.CatmullRom
                            ? 0.5f * (2 * p1 + (p2 - p0) * t + (2 * p0 - 5 * p1 + 4 * p2 - p3) * (t * t) + (3 * p1 - p0 - 3 * p2 + p3) * (t * t * t))
                            : p2);
                    }
                }
                var length = new float[line.Count];
                for (int i = 1; i < line.Count; i++)
                {
                    length[i] = length[i - 1] + Vector3.Distance(line[i - 1], line[i]);
                }
                return f =>
                {
                    float d = f * length[line.Count - 1];
                    int i = 1;
                    while (i < line.Count - 1 && length[i] < d)
                    {
                        i++;
                    }
                    float seg = length[i] - length[i - 1];
                    target.position = f >= 1 ? line[line.Count - 1] : Lerp(line[i - 1], line[i], seg > 0 ? (d - length[i - 1]) / seg : 1, false);
                };
            });
        }

        internal static float Lerp(float s, float e, float f, bool snapping)
        {
            float v = f == 1 ? e : s + (e - s) * f;
            return snapping ? (float)Math.Round(v) : v;
        }

        static Vector3 Lerp(Vector3 s, Vector3 e, float f, bool snapping)
        {
            return new Vector3(Lerp(s.x, e.x, f, snapping), Lerp(s.y, e.y, f, snapping), Lerp(s.z, e.z, f, snapping));
        }

        static float DeltaAngle(float from, float to)
        {
            float d = (to - from) % 360;
            if (d > 180)
            {
                d -= 360;
            }
            else if (d <= -180)
            {
                d += 360;
            }
            return d;
        }
    }

    public static class DOTweenModuleUI
    {
        public static Tweener DOVerticalNormalizedPos(this ScrollRect target, float endValue, float duration, bool snapping = false)
        {
            return new Tweener(target, duration, () =>
            {
                float s = target.verticalNormalizedPosition;
                return f => target.verticalNormalizedPosition = ShortcutExtensions.Lerp(s, endValue, f, snapping);
            });
        }
    }
}

namespace DG.Tweening.Core
{
    // DOTween's updater: plays every free tween on UnityStandIn.Loop.OnUpdate by Time.deltaTime,
    // from the frame after it was created. A clock that went back (UnityStandIn.Loop.Reset) drops the old tweens.
    public static class TweenManager
    {
        static readonly List<Tween> tweens = new List<Tween>();
        static int frame;
        static float lastTime;

        internal static void Add(Tween t)
        {
            CheckReset();
            UnityStandIn.Loop.OnUpdate -= Update;
            UnityStandIn.Loop.OnUpdate += Update;
            t.createdFrame = frame;
            tweens.Add(t);
        }

        internal static int KillAll(bool complete)
        {
            int n = 0;
            foreach (Tween t in tweens.ToArray())
            {
                if (t.active && t.parent == null)
                {
                    t.Kill(complete);
                    n++;
                }
            }
            tweens.RemoveAll(t => !t.active);
            return n;
        }

        static void CheckReset()
        {
            if (Time.time < lastTime)
            {
                tweens.Clear();
            }
            lastTime = Time.time;
        }

        static void Update()
        {
            CheckReset();
            foreach (Tween t in tweens.ToArray())
            {
                if (t.active && t.parent == null && t.createdFrame != frame)
                {
                    if (!t.GoTo(t.position + Time.deltaTime * t.timeScale) || t.completed)
                    {
                        t.active = false;
                    }
                }
            }
            tweens.RemoveAll(t => !t.active || t.parent != null);
            frame++;
        }
    }
}
