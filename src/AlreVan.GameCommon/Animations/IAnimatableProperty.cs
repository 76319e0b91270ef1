/*
 * Gives an untyped view of an animatable property: its base, animation and effective values as
 * object, plus IsAnimated, ValueChanged and Apply.
 */
using System;

namespace AlreVan.GameCommon.Animations
{
    public interface IAnimatableProperty
    {
        event EventHandler<EventArgs> ValueChanged;

        object AnimationValue { get; }
        object BaseValue { get; }
        object Value { get; }
        bool IsAnimated { get; set; }

        void Apply();
    }
}
