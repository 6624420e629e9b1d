// Stand-in for DOTween (DG.Tweening): a small working tween engine with the calls the scripts make.
// A tween moves a value from where it is to the end value over the duration, on scaled game time
// unless SetUpdate(true); it eases out (quad by default, sine with Ease.OutSine). Engine.Frame steps it.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public enum Ease { OutQuad, OutSine }

    public class Tweener
    {
        internal Action<float> setter;
        internal float start, end, duration, elapsed;
        Ease ease;
        bool unscaled;

        public Tweener SetEase(Ease ease) { this.ease = ease; return this; }
        public Tweener SetUpdate(bool isIndependentUpdate) { unscaled = isIndependentUpdate; return this; }

        // Moves the value on by one frame; false once it has reached the end.
        internal bool Step()
        {
            elapsed += unscaled ? Time.unscaledDeltaTime : Time.deltaTime;
            float t = Math.Min(1, elapsed / duration);
            t = ease == Ease.OutSine ? MathF.Sin(t * MathF.PI / 2) : t * (2 - t);
            setter(start + (end - start) * t);
            return elapsed < duration;
        }
    }

    public static class DOTween
    {
        static List<Tweener> tweens = new List<Tweener>();

        public static Tweener To(Func<float> getter, Action<float> setter, float endValue, float duration)
        {
            Tweener tween = new Tweener { setter = setter, start = getter(), end = endValue, duration = duration };
            tweens.Add(tween);
            return tween;
        }

        internal static void Step()
        {
            foreach (Tweener tween in tweens.ToArray())
            {
                if (!tween.Step())
                {
                    tweens.Remove(tween);
                }
            }
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOMoveX(this Transform target, float endValue, float duration)
        {
            return DOTween.To(() => target.position.x, x => target.position = new Vector3(x, target.position.y, target.position.z), endValue, duration);
        }

        public static Tweener DOMoveY(this Transform target, float endValue, float duration)
        {
            return DOTween.To(() => target.position.y, y => target.position = new Vector3(target.position.x, y, target.position.z), endValue, duration);
        }
    }
}
