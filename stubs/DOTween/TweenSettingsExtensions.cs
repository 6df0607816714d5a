// Stand-in for DOTween's TweenSettingsExtensions (DG.Tweening): the chained settings of a tween.
namespace DG.Tweening
{
    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.ease = ease;
            return t;
        }
    }
}
