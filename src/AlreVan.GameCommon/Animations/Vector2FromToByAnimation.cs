/*
 * Binds the generic from/to/by animation to Vector2 values by returning a single static
 * Vector2AnimationValueTraits as Traits, so every instance shares it.
 */
using System;
using Microsoft.Xna.Framework;

namespace AlreVan.GameCommon.Animations
{
    /// <summary>
    /// An animation that uses Vector2 for its interpolated values.
    /// </summary>
    public class Vector2FromToByAnimation : FromToByAnimation<Vector2, Vector2FromToByAnimation>
    {
        private static IAnimationValueTraits<Vector2> traits = new Vector2AnimationValueTraits();
        public override IAnimationValueTraits<Vector2> Traits
        {
            get { return traits; }
        }

        /// <summary>
        /// Calling this constructor directly gives an obsolete warning that points callers to the
        /// factory.
        /// </summary>
        [Obsolete("Use Factory.Make")]
        public Vector2FromToByAnimation()
            :
            base()
        {
        }
    }
}
