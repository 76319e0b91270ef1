using System;

namespace AlreVan.GameCommon.Animations
{
    /// <summary>
    /// Eases in as a row of parabolic bounces, each wider and higher than the last by a factor of
    /// Bounciness. The final half bounce ends at 1.
    /// </summary>
    public class BounceEase : EasingFunction
    {
        public int Bounces { get; set; }

        public float Bounciness { get; set; }

        public BounceEase()
        {
            Bounces = 3;
            Bounciness = 2f;
        }

        protected override float EaseIn(float normalizedTime)
        {

            float time = normalizedTime.Clamp(0, 1);

            // Negative bounce counts are treated as zero.
            double bounces = Math.Max(0d, Bounces);

            float bounciness = Bounciness;

            if (bounciness <= 1f)
            {
                // Can't allow bounciness to be <= 1.  If it is allow to be that, that is the same thing
                // as LinearEasing.  The formula used to do the BounceOut relies on bounciness not equaling
                // 1, this is because of a division by 1 - bounciness.  Simply put, set bounciness to the 
                // closest thing to 1 we can for now.
                bounciness = 1.01f;
            }

            // We can define the intersection points of the bounces precisely as Pow(bounciness, n) where n
            // is the bounce count, with 0 being the bounce iteration that always starts off the animation at
            // the weakest bounce and 1 being the bounce that represent 100% of the normalized time, i.e. normalizedTime = 1

            float pow = ( float )Math.Pow( ( double )bounciness, bounces );
            float minus = 1 - bounciness;
            // t1 is the total width of the Bounces full mounds plus half of the final one. With
            // the defaults, pow = 8 and t1 = 7 + 4 = 11.
            float t1 = ( 1 - pow ) / minus + pow * .5f;

            // Then using the t1 value we calculated, scale time up such that once time has reached 1 (100%) we'll have
            // virtually scaled time past the sum of all the bounces.
            float vTime = time * t1;

            // Now calculate n, the bounce iteration we're at based where vTime is between the intersections.
            float bpow = ( float )Math.Floor( Math.Log( -vTime * ( 1 - bounciness ) + 1, bounciness ) );

            // l and r are the start and end of mound bpow. With bounciness 2 the mounds span
            // [0,1], [1,3] and [3,7], and the last one starts at 7.
            float l = ( 1.0f - ( float )Math.Pow( bounciness, bpow ) ) / ( 1.0f - bounciness );
            float r = ( 1.0f - ( float )Math.Pow( bounciness, bpow + 1 ) ) / ( 1.0f - bounciness );

            // Once we know our n as bpow and the current l, r intersections, then we can normalize vTime
            // between [0..1], where 0 is the start of the bounciness and 1 is the end of the bounciness
            // i.e. the x axis format a bounce mound.
            float avg = ( l + r ) / 2;
            float bounceTime = vTime - avg;
            // This runs from -1 to 1 across a mound, so 1 - x*x is 0 at both edges and peaks
            // mid-mound. At time 1 the final mound is at its peak. With the defaults the mound
            // heights are 1/8, 1/4, 1/2 and 1.
            float normalizedTimeInBounce = bounceTime / ( r - avg );

            // We need the amplitude of each bounce, which is a simple exponential function
            // we don't really calculate the amplitude per se, but it's really a scalar that
            // determines it... Bounciness is the base, and pow is (Bounces - bpow), this is
            // because the bpow representing the bounce we're on, is really the amount of time degrading
            // we need to do on the calculation for amplitude, and bounces is the total number of bounces
            // that represent the initial amplitude.
            float sinAmp = ( float )Math.Pow( 1 / bounciness, bounces - bpow );

            // Scale the parabolic shape of the current bounce by its amplitude.
            return sinAmp * ( 1.0f - normalizedTimeInBounce * normalizedTimeInBounce );
        }
    }
}
