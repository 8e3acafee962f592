/*
 * Stand-in for DOTween's Ease.
 */
namespace DG.Tweening
{
    public enum Ease
    {
        OutBack,
        InBack,
        OutQuad,
        OutBounce
    }
}
