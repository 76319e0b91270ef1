/*
 * Supplies animation arithmetic for textures, which cannot be blended. The arithmetic methods
 * return their first argument unchanged, distance is always zero and interpolation never leaves
 * the start texture, so the property changes only when Set assigns a value.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace AlreVan.GameCommon.Animations
{
    public class Texture2DAnimationValueTraits : IAnimationValueTraits<Texture2D>
    {
        #region IAnimationValueTraits Implementation
        public Texture2D Add(Texture2D A, Texture2D B) { return A; }
        public Texture2D Add(Texture2D A, float Units) { return A; }
        public Texture2D Subtract(Texture2D A, Texture2D B) { return A; }
        public Texture2D Scale(Texture2D A, float Factor) { return A; }
        public float DistanceBetween(Texture2D A, Texture2D B) { return 0; }
        /// <summary>
        /// Percent is ignored: at 0.5 between textures A and B the result is still A.
        /// </summary>
        public Texture2D Interpolate(Texture2D A, Texture2D B, float Percent) { return A; }
        public void Set(Texture2D Value, IAnimatableProperty<Texture2D> Property) {
            Property.AnimationValue = Value;
        }
        /// <summary>
        /// This compares references, not pixel content, so two texture objects holding identical
        /// images count as different.
        /// </summary>
        public bool AreEqual(Texture2D A, Texture2D B) { return A == B; }
        #endregion IAnimationValueTraits Implementation
    }
}
