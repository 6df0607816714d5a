// Stand-in for DOTween's shortcut extensions (DG.Tweening): the DO... tweens on Transform and RectTransform.
using UnityEngine;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return DOTween.Add(new Tweener(target, duration, () =>
            {
                Vector3 from = target.localScale;
                return k => target.localScale = from + (endValue - from) * k;
            }));
        }

        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration)
        {
            return DOTween.Add(new Tweener(target, duration, () =>
            {
                Vector2 from = target.anchoredPosition;
                return k => target.anchoredPosition = from + (endValue - from) * k;
            }));
        }
    }
}
