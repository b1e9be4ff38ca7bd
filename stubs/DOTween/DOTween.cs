// Stand-in for DOTween (DG.Tweening): plain, just the scale tweens that the game's scripts run.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public enum Ease { OutQuad, OutElastic, InOutBack }

    /// <summary>A running scale tween of a Transform, advanced by the frame loop.</summary>
    public class Tweener
    {
        internal Transform target;
        internal Vector3 from, to;
        internal float duration, elapsed;
        internal Ease ease = Ease.OutQuad;

        public Tweener SetEase(Ease ease) { this.ease = ease; return this; }

        /// <summary>Moves the tween by dt; true once it is done.</summary>
        internal bool Step(float dt)
        {
            if (!target) return true;
            elapsed += dt;
            float t = duration > 0f ? Mathf.Clamp01(elapsed / duration) : 1f;
            float e = Evaluate(ease, t);
            target.localScale = from + (to - from) * e;
            return t >= 1f;
        }

        static float Evaluate(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.OutElastic:
                    if (t <= 0f || t >= 1f) return t;
                    return Mathf.Pow(2f, -10f * t) * Mathf.Sin((t * 10f - 0.75f) * (2f * Mathf.PI / 3f)) + 1f;
                case Ease.InOutBack:
                    const float c = 1.70158f * 1.525f;
                    return t < 0.5f
                        ? (2f * t) * (2f * t) * ((c + 1f) * 2f * t - c) / 2f
                        : ((2f * t - 2f) * (2f * t - 2f) * ((c + 1f) * (2f * t - 2f) + c) + 2f) / 2f;
                default:
                    return 1f - (1f - t) * (1f - t);
            }
        }
    }

    public static class DOTween
    {
        static readonly List<Tweener> tweens = new List<Tweener>();

        static DOTween()
        {
            Host.Resetting += tweens.Clear;
            Host.EngineFrame += () =>
            {
                foreach (var t in tweens.ToArray())
                    if (t.Step(Time.deltaTime)) tweens.Remove(t);
            };
        }

        internal static Tweener Add(Tweener t) { tweens.Add(t); return t; }

        /// <summary>Stops the tweens of target; returns how many.</summary>
        public static int Kill(object targetOrId)
        {
            return tweens.RemoveAll(t => ReferenceEquals(t.target, targetOrId));
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return DOTween.Add(new Tweener { target = target, from = target.localScale, to = endValue, duration = duration });
        }
    }
}
