/*
 * Provides a from/to/by animation of Vector3 values by giving the generic FromToByAnimation base
 * one static Vector3AnimationValueTraits instance for its value math.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace AlreVan.GameCommon.Animations
{
    public class Vector3FromToByAnimation : FromToByAnimation<Vector3, Vector3FromToByAnimation>
    {
        private static IAnimationValueTraits<Vector3> traits = new Vector3AnimationValueTraits();
        public override IAnimationValueTraits<Vector3> Traits
        {
            get { return traits; }
        }

        /// <summary>
        /// Marked obsolete so that instances come from Factory.Make rather than this constructor.
        /// </summary>
        [Obsolete("Use Factory.Make")]
        public Vector3FromToByAnimation()
            :
            base()
        {
        }
    }
}
