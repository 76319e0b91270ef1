/*
 * Plain float arithmetic for animating float properties: distance is the absolute difference and
 * Interpolate is linear, so going from 2 to 6 at 0.25 gives 2 + 4 × 0.25 = 3.
 */
using System;
namespace AlreVan.GameCommon.Animations
{
    public class SingleAnimationValueTraits : IAnimationValueTraits<float>
    {
        public float Add(float A, float B)
        {
            return A+B;
        }

        public float Subtract(float A, float B)
        {
            return A - B;
        }

        public float Scale(float A, float Factor)
        {
            return A * Factor;
        }

        public float DistanceBetween(float A, float B)
        {
            return Math.Abs(A - B);
        }

        public float Interpolate(float A, float B, float Percent)
        {
            return A + (B - A) * Percent;
        }

        public void Set(float Value, IAnimatableProperty<float> Property)
        {
            Property.AnimationValue = Value;
        }

        public bool AreEqual(float A, float B)
        {
            // Exact comparison, so values that differ only by rounding are unequal.
            return A == B;
        }
    }
}
