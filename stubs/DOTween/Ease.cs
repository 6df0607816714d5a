// Stand-in for DOTween's Ease (DG.Tweening): the easing curves a tween can follow.
namespace DG.Tweening
{
    public enum Ease
    {
        OutQuad,
        OutExpo
    }
}
