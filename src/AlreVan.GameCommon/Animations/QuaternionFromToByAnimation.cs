using System;
using Microsoft.Xna.Framework;
namespace AlreVan.GameCommon.Animations
{
    /// <summary>
    /// An animation that changes a property's value over a specified period of time.
    /// </summary>
    public class QuaternionFromToByAnimation : FromToByAnimation<Quaternion, QuaternionFromToByAnimation>
    {
        /// <summary>
        /// One traits instance is shared by every quaternion animation, because it holds no
        /// per-animation state.
        /// </summary>
        private static IAnimationValueTraits<Quaternion> traits = new QuaternionAnimationValueTraits();

        public override IAnimationValueTraits<Quaternion> Traits 
        {
            get { return traits; }
        }

        /// <summary>
        /// Marked obsolete so direct construction warns; the other animations are created through
        /// Factory&lt;T&gt;.Create().
        /// </summary>
        [Obsolete]
        public QuaternionFromToByAnimation()
        {
        }
    }
}
