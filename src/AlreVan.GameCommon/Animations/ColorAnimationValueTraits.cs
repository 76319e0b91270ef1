/*
 * Supplies per-channel Color arithmetic to the animation system through
 * IAnimationValueTraits<Color>. Results pass through Color's int constructor, which in XNA clamps
 * each channel to 0–255, so sums saturate at 255 and differences stop at zero.
 */
using System;
using Microsoft.Xna.Framework;
namespace AlreVan.GameCommon.Animations
{
    public class ColorAnimationValueTraits : IAnimationValueTraits<Color>
    {
        public Color Add(Color A, Color B)
        {
            return new Color(A.R + B.R, A.G + B.G, A.B + B.B, A.A + B.A);
        }

        public Color Add(Color A, float Units)
        {
            return new Color((int)Math.Round(A.R + Units), (int)Math.Round(A.G + Units), (int)Math.Round(A.B + Units), (int)Math.Round(A.A + Units));
        }

        public Color Subtract(Color A, Color B)
        {
            return new Color(A.R - B.R, A.G - B.G, A.B - B.B, A.A - B.A);
        }

        public Color Scale(Color A, float Factor)
        {
            return A * Factor;
        }

        /// <summary>
        /// Euclidean distance over all four channels in 0–255 units; opaque black to opaque white
        /// gives sqrt(3 × 255²) ≈ 441.7.
        /// </summary>
        public float DistanceBetween(Color A, Color B)
        {
            return (float)Math.Sqrt((A.R - B.R) * (A.R - B.R) + (A.G - B.G) * (A.G - B.G) + (A.B - B.B) * (A.B - B.B) + (A.A - B.A) * (A.A - B.A));
        }

        /// <summary>
        /// Each channel is rounded with Math.Round's round-half-to-even, so R going from 0 to 255
        /// at 0.5 gives 127.5, which rounds to 128.
        /// </summary>
        public Color Interpolate(Color A, Color B, float Percent)
        {
            return new Color((int)Math.Round(A.R + ((B.R - A.R)* Percent)), (int)Math.Round(A.G + ((B.G - A.G) * Percent)), (int)Math.Round(A.B + ((B.B - A.B) * Percent)), (int)Math.Round(A.A + ((B.A - A.A) * Percent)));
        }

        public void Set(Color Value, IAnimatableProperty<Color> Property)
        {
            Property.AnimationValue = Value;
        }

        public bool AreEqual(Color A, Color B)
        {
            return A == B;
        }
    }
}
