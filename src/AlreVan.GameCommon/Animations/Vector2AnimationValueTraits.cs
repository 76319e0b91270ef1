/*
 * Supplies Vector2 addition, subtraction, scaling, distance, linear interpolation, exact equality
 * and property assignment, so generic animation code can drive 2D vector values through
 * IAnimationValueTraits.
 */
using Microsoft.Xna.Framework;
namespace AlreVan.GameCommon.Animations
{
	public class Vector2AnimationValueTraits : IAnimationValueTraits<Vector2>
	{
		public Vector2 Add(Vector2 A, Vector2 B)
		{
			return A + B;
		}
		public Vector2 Add(Vector2 A, float Units)
		{
			// Adds Units to every component, so (1, 2) plus 3 gives (4, 5).
			return A + Vector2.One * Units;
		}
		public Vector2 Subtract(Vector2 A, Vector2 B)
		{
			return A - B;
		}
		public Vector2 Scale(Vector2 A, float Factor)
		{
			return A * Factor;
		}
		public float DistanceBetween(Vector2 A, Vector2 B)
		{
			return (A - B).Length();
		}
		public Vector2 Interpolate(Vector2 A, Vector2 B, float Percent)
		{
			return Vector2.Lerp(A, B, Percent);
		}

		public void Set(Vector2 Value, IAnimatableProperty<Vector2> Property)
		{
			Property.AnimationValue = Value;
		}

		public bool AreEqual(Vector2 A, Vector2 B)
		{
			return A == B;
		}
	}
}
