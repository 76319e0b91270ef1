/*
 * Holds a value of type T as two copies: a base value set through Value and an animation value
 * written through the interface while animated. Value returns the base copy unless the property is
 * flagged as animated. ValueChanged fires when the visible value may have moved: on base changes
 * while not animated, on animation writes while animated, and when animation is switched on. Apply
 * copies the animation value into the base so the result remains once animation is switched off.
 */
using System;
using Microsoft.Xna.Framework;

namespace AlreVan.GameCommon.Animations
{
    public class AnimatableProperty<T> : IAnimatableProperty<T>
    {
        public AnimatableProperty()
        {
            // Traits for T are looked up once here; the Value setter relies on them to skip
            // assignments that leave the base unchanged.
            traits = AnimationValueTraits.FindTraits<T>();
        }

        public event EventHandler<EventArgs> ValueChanged;

        /// <summary>
        /// Both copies start equal, so switching animation on before any animation write shows no
        /// jump in Value.
        /// </summary>
        public AnimatableProperty(T Value) : this()
        {
            animationValue = Value;
            baseValue = Value;
        }

        object IAnimatableProperty.BaseValue
        {
            get { return baseValue; }
        }

        bool IAnimatableProperty.IsAnimated
        {
            get { return isAnimated; }
            set
            {
                // Only turning animation on raises ValueChanged; turning it off does not, even
                // though Value then returns the base copy.
                isAnimated = value;

                if (isAnimated && ValueChanged != null)
                    ValueChanged(this, EventArgs.Empty);
            }
        }

        object IAnimatableProperty.AnimationValue
        {
            get { return animationValue; }
        }

        T IAnimatableProperty<T>.BaseValue
        {
            get { return baseValue; }
        }

        T IAnimatableProperty<T>.AnimationValue
        {
            get { return animationValue; }
            set
            {
                animationValue = value;
                if (isAnimated && ValueChanged != null)
                    ValueChanged(this, EventArgs.Empty);
            }
        }

        public T Value
        {
            get
            {
                if (!isAnimated)
                    return baseValue;

                return animationValue;
            }
            set
            {
                // Equal assignments are ignored entirely. While animated the base still updates
                // but no event fires, since Value keeps returning the animation copy.
                if (!traits.AreEqual(baseValue, value))
                {
                    baseValue = value;


                    if (!isAnimated)
                        if (ValueChanged != null)
                            ValueChanged(this, EventArgs.Empty);
                }
            }
        }

        object IAnimatableProperty.Value
        {
            get { return Value; }
        }

        void IAnimatableProperty.Apply()
        {
            // Applying neither clears isAnimated nor raises ValueChanged.
            baseValue = animationValue;
        }

        T baseValue;
        T animationValue;
        bool isAnimated;
        IAnimationValueTraits<T> traits;
    }
}
