// Stands in for DOTween (DG.Tweening): tweens, sequences, eases and the per-frame runner.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    /// <summary>
    /// Only six ease types exist here, and their numeric values differ from DOTween's Ease enum,
    /// which begins with Unset before Linear.
    /// </summary>
    public enum Ease { Linear, InQuad, OutQuad, InBack, InExpo, OutExpo }

    public static class DOTween
    {
        public static Sequence Sequence() => new Sequence();
    }

    public abstract class Tween
    {
        internal UnityEngine.Object target;
        internal Sequence owner;
        internal float duration, time;
        internal int loops = 1;
        internal Ease ease;
        internal bool relative, started, alive = true, doneInSequence;
        internal TweenCallback onComplete, onKill;

        /// <summary>
        /// Tweens add themselves to TweenRunner.Active and advance only when TweenRunner.Step is
        /// called, unlike DOTween, whose own component updates running tweens every frame.
        /// </summary>
        internal Tween(Ease ease) { this.ease = ease; TweenRunner.Active.Add(this); }

        internal abstract void Setup();
        internal abstract void Apply(float eased);
        internal virtual bool Dead => !ReferenceEquals(target, null) && !target;
        internal float Length => duration * Math.Max(loops, 1);

        internal void Goto(float fraction)
        {
            if (!started) { started = true; Setup(); }
            Apply(Eval(ease, fraction));
        }

        internal void Seek(float t) => Goto(duration <= 0f || t >= Length ? 1f : t % duration / duration);

        internal void Update(float dt)
        {
            if (Dead) { alive = false; return; }
            time += dt;
            if (loops >= 0 && time >= Length) Finish(true);
            else Seek(loops < 0 && duration > 0f ? time %= duration : time);
        }

        internal void Finish(bool callbacks)
        {
            if (!alive) return;
            if (!Dead) Goto(1f);
            End(callbacks);
        }

        internal void Stop(bool complete)
        {
            if (complete) Finish(true);
            else End(false);
        }

        internal virtual void End(bool callbacks)
        {
            if (!alive) return;
            alive = false;
            if (callbacks) onComplete?.Invoke();
            onKill?.Invoke();
        }

        internal static float Eval(Ease e, float t)
        {
            const float c1 = 1.70158f, c3 = c1 + 1f;
            float u = t - 1f;
            switch (e)
            {
                case Ease.InQuad: return t * t;
                case Ease.OutQuad: return t * (2f - t);
                case Ease.InBack: return c3 * t * t * t - c1 * t * t;
                case Ease.InExpo: return t <= 0f ? 0f : MathF.Pow(2f, 10f * u);
                case Ease.OutExpo: return t >= 1f ? 1f : 1f - MathF.Pow(2f, -10f * t);
                default: return t;
            }
        }
    }

    public class Tweener : Tween
    {
        readonly Func<Vector3> get;
        readonly Action<Vector3> set;
        readonly Func<Vector3, Vector3, float, Vector3> mix;
        Vector3 from, to;

        internal Tweener(UnityEngine.Object target, Func<Vector3> get, Action<Vector3> set, Vector3 to, float duration,
            Func<Vector3, Vector3, float, Vector3> mix = null) : base(Ease.OutQuad)
        {
            this.target = target; this.get = get; this.set = set; this.to = to; this.duration = duration;
            this.mix = mix ?? ((a, b, e) => a + (b - a) * e);
        }

        internal override void Setup()
        {
            from = get();
            if (relative) to = from + to;
        }

        internal override void Apply(float eased) => set(mix(from, to, eased));
    }

    public class Sequence : Tween
    {
        internal readonly List<Tween> items = new List<Tween>();
        float position;

        internal Sequence() : base(Ease.Linear) { }

        internal override bool Dead => items.Exists(t => t.Dead);

        internal override void Setup() { }

        internal override void Apply(float eased)
        {
            float at = Math.Clamp(eased, 0f, 1f) * duration, start = 0f;
            if (at < position)
                for (int i = items.Count - 1; i >= 0; i--)
                {
                    if (items[i].started) items[i].Seek(0f);
                    items[i].doneInSequence = false;
                }
            position = at;
            foreach (var t in items)
            {
                if (at < start) break;
                if (!t.doneInSequence)
                {
                    t.Seek(Math.Min(at - start, t.Length));
                    if (at - start >= t.Length) { t.doneInSequence = true; t.onComplete?.Invoke(); }
                }
                start += t.Length;
            }
        }

        internal override void End(bool callbacks)
        {
            base.End(callbacks);
            foreach (var t in items)
                if (t.alive) { t.alive = false; t.onKill?.Invoke(); }
        }
    }

    internal static class TweenRunner
    {
        internal static readonly List<Tween> Active = new List<Tween>();

        internal static void Step(float deltaTime)
        {
            for (int i = 0, n = Active.Count; i < n && i < Active.Count; i++)
                if (Active[i].alive && Active[i].owner == null)
                    try { Active[i].Update(deltaTime); }
                    catch (Exception e) { UnityEngine.Engine.Report(e); }
            Active.RemoveAll(t => !t.alive || t.owner != null);
        }

        internal static void KillAll()
        {
            foreach (var t in Active) t.alive = false;
            Active.Clear();
        }

        internal static int ForTarget(UnityEngine.Object target, Action<Tween> act)
        {
            int n = 0;
            foreach (var t in Active.ToArray())
                if (t.alive && t.owner == null && ReferenceEquals(t.target, target)) { act(t); n++; }
            return n;
        }
    }
}
