// Stand-in for DOTween (DG.Tweening): plain, just the scale tweens that the game's scripts run.
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public enum Ease { OutElastic, InOutBack }

    /// <summary>A running scale tween of a Transform, advanced by the frame loop.</summary>
    public class Tweener
    {
        internal Transform target;
        internal Vector3 from, to;
        internal float duration, elapsed;

        /// <summary>The ease shapes nothing here: the scale moves linearly.</summary>
        public Tweener SetEase(Ease ease) { return this; }

        /// <summary>Moves the tween by dt; true once it is done.</summary>
        internal bool Step(float dt)
        {
            if (!target) return true;
            elapsed += dt;
            float t = duration > 0f ? Mathf.Clamp01(elapsed / duration) : 1f;
            target.localScale = from + (to - from) * t;
            return t >= 1f;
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
