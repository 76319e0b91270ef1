/*
 * Builds in, out and in-out easing from a subclass's single EaseIn curve by mirroring and halving
 * it; Ease picks the shape from Mode and throws on any other value.
 */
using System;

namespace AlreVan.GameCommon.Animations
{
    public abstract class EasingFunction
    {
        public EasingMode Mode { get; set; }

        public float Ease(float Time)
        {
            switch (Mode)
            {
                case EasingMode.EaseIn:
                    return EaseIn(Time);

                case EasingMode.EaseOut:
                    return 1f - EaseIn(1f - Time);

                case EasingMode.EaseInOut:
                    // Each half squeezes the full curve into half the time and half the range,
                    // e.g. Time 0.25 gives half of EaseIn(0.5).
                    if (Time <= .5f) return .5f * EaseIn(2f * Time);
                    return .5f + .5f * (1 - EaseIn(2f * (1f - Time)));

                default:
                    throw new InvalidOperationException();
            }
        }

        protected abstract float EaseIn(float Time);
    }
}
