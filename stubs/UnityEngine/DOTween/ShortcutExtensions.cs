/*
 * Stand-in for DOTween's shortcut extensions: tweens of a transform's scale, a canvas group's alpha
 * and a rect transform's anchored position.
 */
using UnityEngine;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        public static Tween DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return Engine.AddTween(duration, () => target.localScale = endValue);
        }

        public static Tween DOFade(this CanvasGroup target, float endValue, float duration)
        {
            return Engine.AddTween(duration, () => target.alpha = endValue);
        }

        public static Tween DOAnchorPos(this RectTransform target, Vector2 endValue, float duration)
        {
            return Engine.AddTween(duration, () => target.anchoredPosition = endValue);
        }
    }
}
