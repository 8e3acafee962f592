/*
 * Stand-in for DOTween's Tween: when its duration of game time has passed it sets its end value
 * and runs OnComplete; a killed tween does neither. Easing only shapes the way there, so it
 * changes nothing here.
 */
using System;
using UnityEngine;

namespace DG.Tweening
{
    public class Tween
    {
        private readonly float duration;
        private readonly Action apply;
        private float elapsed;
        private bool killed;
        private Action onComplete;

        internal Tween(float duration, Action apply)
        {
            this.duration = duration;
            this.apply = apply;
        }

        public void Kill()
        {
            killed = true;
        }

        public Tween SetEase(Ease ease)
        {
            return this;
        }

        public Tween OnComplete(Action action)
        {
            onComplete = action;
            return this;
        }

        // Moves the tween on by one frame; true once it is over.
        internal bool Advance(float deltaTime)
        {
            if (killed)
            {
                return true;
            }
            elapsed += deltaTime;
            if (elapsed < duration - 0.0001f)
            {
                return false;
            }
            apply();
            if (onComplete != null)
            {
                Engine.Guard(onComplete);
            }
            return true;
        }
    }
}
