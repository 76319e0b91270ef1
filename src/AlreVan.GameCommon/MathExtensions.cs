using System;
using Microsoft.Xna.Framework;

namespace AlreVan.GameCommon
{
    public static class MathExtensions
    {
        /// <summary>
        /// A true modulo: the result is always in [0, Modulus), so (-1).Mod(6) is 5.
        /// </summary>
        public static int Mod(this int Value, int Modulus)
        {
            // C# % keeps the sign of the dividend: -1 % 6 is -1, and adding 6 gives 5. A Modulus
            // of 0 throws DivideByZeroException.
            int r = Value % Modulus;
            return (r < 0) ? r + Modulus : r;
        }

        /// <summary>
        /// The value limited to the range [Min, Max].
        /// </summary>
        public static float Clamp(this float Value, float Min, float Max)
        {
            return MathHelper.Clamp(Value, Min, Max);
        }

        /// <summary>
        /// The angle, in radians, between two vectors; 0 when either has no direction (zero, or normalized from zero).
        /// </summary>
        public static float AngleBetween(Vector3 A, Vector3 B)
        {
            float lengths = A.Length() * B.Length();
            // Written as a negation so that NaN lengths also return 0.
            if (!(lengths > 0f))
                return 0f;
            // Rounding can push the ratio just outside [-1, 1], where Acos returns NaN.
            float cos = MathHelper.Clamp(Vector3.Dot(A, B) / lengths, -1f, 1f);
            return (float)Math.Acos(cos);
        }

        /// <summary>
        /// The axis about which A turns towards B; Fallback when the two are parallel or either has no direction.
        /// </summary>
        public static Vector3 AxisBetween(Vector3 A, Vector3 B, Vector3 Fallback)
        {
            Vector3 axis = Vector3.Cross(A, B);
            // For opposite vectors the cross product is zero, so the axis comes from Fallback. The
            // negation also sends NaN to Fallback.
            if (!(axis.LengthSquared() >= 1e-10f))
                return Fallback;
            axis.Normalize();
            return axis;
        }

        /// <summary>
        /// The rotation that turns the From direction onto the To direction, about Up when they are opposite.
        /// </summary>
        public static Quaternion GetRotationTo(Vector3 From, Vector3 To, Vector3 Up)
        {
            return Quaternion.CreateFromAxisAngle(AxisBetween(From, To, Up), AngleBetween(From, To));
        }
    }
}
