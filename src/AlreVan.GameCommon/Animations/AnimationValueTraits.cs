using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;



namespace AlreVan.GameCommon.Animations
{
	/// <summary>
	/// Animation traits for rotations. Add, Subtract and Scale work on the raw quaternion
	/// components, so only Interpolate is guaranteed to follow a path between orientations.
	/// </summary>
	public class QuaternionAnimationValueTraits : IAnimationValueTraits<Quaternion>
	{
		/// <summary>
		/// Adds the values A and B, and returns the sum.
		/// </summary>
		/// <param name="A">Value A.</param>
		/// <param name="B">Value B.</param>
		/// <returns>A added to B.</returns>
		public Quaternion Add(Quaternion A, Quaternion B)
		{
			return Quaternion.Add(A, B);
		}

		/// <summary>
		/// Adds a scalar valule in units to the value.
		/// </summary>
		/// <param name="A">Value A.</param>
		/// <param name="Units">an additional scalar by which to shift values.</param>
		/// <returns>A shifted by Units</returns>
		public Quaternion Add(Quaternion A, float Units)
		{
			return A; // This function should never be used
		}

		/// <summary>
		/// Subtracts the values B from A, and returns the difference A - B.
		/// </summary>
		/// <param name="A">Value A.</param>
		/// <param name="B">Value B.</param>
		/// <returns>B subtracted from A.</returns>
		public Quaternion Subtract(Quaternion A, Quaternion B)
		{
			return Quaternion.Subtract(A, B);
		}

		/// <summary>
		/// Mutliplies the A by the scalar Factor, and
		/// returns the result.
		/// </summary>
		/// <param name="A">Value A.</param>
		/// <param name="Factor">The scalar to multiply the value by.</param>
		/// <returns>A multiplied by Factor.</returns>
		public Quaternion Scale(Quaternion A, float Factor)
		{
			 return Quaternion.Multiply(A, Factor);
		}

		/// <summary>
		/// Returns the distance between the two values.
		/// </summary>
		/// <param name="A">Value A.</param>
		/// <param name="B">Value B</param>
		/// <returns>Distance between A and B.</returns>
		public float DistanceBetween(Quaternion A, Quaternion B)
		{
			// The distance rotates the unit X axis by each quaternion and measures the angle
			// between the two results, converting from radians to degrees.
			Vector3 av = Vector3.Transform(Vector3.UnitX, A);
			// Rotations that differ only about the X axis map UnitX to the same vector, so they
			// cannot be told apart by this measure.
			Vector3 bv = Vector3.Transform(Vector3.UnitX, B);
			return MathHelper.ToDegrees(MathExtensions.AngleBetween(av, bv));
		}

		/// <summary>
		/// Returns the interpolation between A and B based on Percent.
		/// </summary>
		/// <param name="A">Value A, where the interpolation starts.</param>
		/// <param name="B">Value B, where the interpolation ends.</param>
		/// <param name="Percent">The progress between A and B, 0.0 is A, and 1.0 is B.</param>
		/// <returns>The interpolated value.</returns>
		public Quaternion Interpolate(Quaternion A, Quaternion B, float Percent)
		{
			// Slerp moves along the arc between the two orientations at a steady angular rate, so
			// a Percent of 0.5 lands halfway along that arc.
			return Quaternion.Slerp(A, B, Percent);
		}
		/// <summary>
		/// Sets the value of the property to the specified value.
		/// </summary>
		/// <param name="Value">The value.</param>
		/// <param name="Property">The property.</param>
		public void Set(Quaternion Value, IAnimatableProperty<Quaternion> Property)
		{
			Property.AnimationValue = Value;
		}

		/// <summary>
		/// Returns if the two values are equal.
		/// </summary>
		/// <param name="A">Value A.</param>
		/// <param name="B">Value B.</param>
		/// <returns>True if equal, false otherwise.</returns>
		public bool AreEqual(Quaternion A, Quaternion B)
		{
			// Equality is exact and per component. A quaternion and its negation describe the same
			// orientation but compare unequal here.
			return A == B;
		}

	}

	/// <summary>
	/// A collection of common animation value traits used to determine the correct traits
	/// to use for a specific type.
	/// </summary>
	public static class AnimationValueTraits
	{
		/// <summary>
		/// Returns null for any type not listed, so callers must handle a null result. A new traits
		/// instance is created on every call.
		/// </summary>
		public static IAnimationValueTraits<T> FindTraits<T>()
		{
			// Each cast matches T exactly, so traits stays null only when no branch matches.
			IAnimationValueTraits<T> traits = null;

			// Find the type and return it
			if (typeof(T) == typeof(Vector3)) 
				traits = new Vector3AnimationValueTraits() as IAnimationValueTraits<T>;
			else if (typeof(T) == typeof(Vector2))
				traits = new Vector2AnimationValueTraits() as IAnimationValueTraits<T>;
            else if (typeof(T) == typeof(Color))
                traits = new ColorAnimationValueTraits() as IAnimationValueTraits<T>;
            else if (typeof(T) == typeof(float))
                traits = new SingleAnimationValueTraits() as IAnimationValueTraits<T>;
			else if (typeof(T) == typeof(Texture2D))
				traits = new Texture2DAnimationValueTraits() as IAnimationValueTraits<T>;
			else if (typeof(T) == typeof(Quaternion))
				traits = new QuaternionAnimationValueTraits() as IAnimationValueTraits<T>;
			return traits;
		}
	}

}
