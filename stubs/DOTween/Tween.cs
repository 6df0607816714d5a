// Stand-in for DOTween's Tween and Tweener (DG.Tweening): a value moved from its start to an end over game time.
using System;

namespace DG.Tweening
{
    public abstract class Tween
    {
        internal object target;
        internal float duration;
        internal float elapsed;
        internal Ease ease = Ease.OutQuad;
        internal bool active = true;

        private readonly Func<Action<float>> _start;
        private Action<float> _apply;

        internal Tween(object target, float duration, Func<Action<float>> start)
        {
            this.target = target;
            this.duration = duration;
            _start = start;
        }

        // Returns false once the tween has reached its end.
        internal bool Step(float deltaTime)
        {
            if (_apply == null)
            {
                _apply = _start();
            }
            elapsed += deltaTime;
            float t = duration <= 0f ? 1f : Math.Min(1f, elapsed / duration);
            _apply(Evaluate(ease, t));
            return t < 1f;
        }

        internal void Complete()
        {
            if (_apply == null)
            {
                _apply = _start();
            }
            _apply(1f);
        }

        private static float Evaluate(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.OutExpo:
                    return t >= 1f ? 1f : 1f - (float)Math.Pow(2, -10 * t);
                // Every ease other than OutExpo, Linear included, follows the OutQuad curve here,
                // while DOTween gives each ease its own curve.
                default:
                    return 1f - (1f - t) * (1f - t);
            }
        }
    }

    public class Tweener : Tween
    {
        internal Tweener(object target, float duration, Func<Action<float>> start) : base(target, duration, start)
        {
        }
    }
}
