using System;
using System.Windows;

namespace AlreVan.GameCommon.Animations
{
	/// <summary>
	/// Provides an easing function that creates an animation that
	/// resembles a spring oscillating back and forth until it comes to rest.
	/// </summary>
	public class ElasticEase : EasingFunction
	{
		public int Oscillations { get; set; }
		public float Springiness { get; set; }

		public ElasticEase()
		{
			this.Oscillations = 3;
			this.Springiness = 3;
		}
		protected override float EaseIn( float normalizedTime )
		{
			// Negative settings are clamped to zero.
			float oscillations = Math.Max(0, this.Oscillations);
			float springiness = Math.Max(0, this.Springiness);

			// Adding a quarter turn makes the sine end at its peak, so EaseIn(1) is exactly 1.
			// With 3 oscillations, n = 3.25 and sin(2π·3.25) = 1.
			float n = oscillations + 0.25f;

			float expo;
			// A springiness of zero would make the exponential form 0/0, so a linear envelope is
			// used instead.
			if( springiness == 0 )
			{
				expo = normalizedTime;
			}
			else
			{
			    expo = ( 1 - (float)Math.Exp( springiness * normalizedTime ) )
					/  ( 1 - (float)Math.Exp( springiness              ) );
			}
			return expo * (float)Math.Sin( (float)Math.PI * 2 * n * normalizedTime );
		}
	}
}
