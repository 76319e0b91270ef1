/*
 * Supplies Vector3 addition, subtraction, scaling, distance, linear interpolation, exact equality
 * and property assignment, so generic animation code can drive 3D vector values through
 * IAnimationValueTraits.
 */
using Microsoft.Xna.Framework;
namespace AlreVan.GameCommon.Animations
{
	public class Vector3AnimationValueTraits : IAnimationValueTraits<Vector3>
	{
		public Vector3 Add(Vector3 A, Vector3 B)
		{
			return A + B;
		}
		public Vector3 Add(Vector3 A, float Units)
		{
			// Adds Units to every component, so (1, 2, 3) plus 0.5 gives (1.5, 2.5, 3.5).
			return A + Vector3.One * Units;
		}
		public Vector3 Subtract(Vector3 A, Vector3 B)
		{
			return A - B;
		}
		public Vector3 Scale(Vector3 A, float Factor)
		{
			return A * Factor;
		}
		public float DistanceBetween(Vector3 A, Vector3 B)
		{
			return (A - B).Length();
		}
		public Vector3 Interpolate(Vector3 A, Vector3 B, float Percent)
		{
			return Vector3.Lerp(A, B, Percent);
		}

		public void Set(Vector3 Value, IAnimatableProperty<Vector3> Property)
		{
			Property.AnimationValue = Value;
		}

		public bool AreEqual(Vector3 A, Vector3 B)
		{
			return A == B;
		}
	}
}
