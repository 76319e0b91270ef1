namespace AlreVan.GameCommon.Animations
{
	using System;
	using Microsoft.Xna.Framework;

	/// <summary>
	/// Animation that operates on Color values.
	/// </summary>
	public class ColorFromToByAnimation : FromToByAnimation<Color, ColorFromToByAnimation>
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="ColorFromToByAnimation"/> class.
		/// </summary>
		[Obsolete]
		public ColorFromToByAnimation()
		{
		}

		/// <summary>
		/// Gets the animation traits for the type being animation on.
		/// </summary>
		public override IAnimationValueTraits<Color> Traits
		{
			// Every instance returns this one static traits object, so it must not hold
			// per-animation state.
			get { return traits; }
		}

		/// <summary>
		/// Traits for the animation.
		/// </summary>
		private static IAnimationValueTraits<Color> traits = new ColorAnimationValueTraits();
	}
}
