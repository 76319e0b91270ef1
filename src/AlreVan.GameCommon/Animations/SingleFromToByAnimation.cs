using System;

namespace AlreVan.GameCommon.Animations
{
    /// <summary>
    /// An animation that uses Single for its interpolated values.
    /// </summary>
    public class SingleFromToByAnimation : FromToByAnimation<float, SingleFromToByAnimation>
    {
        /// <summary>
        /// Do not use this method to create a new instance.  This method is a constructor for the XmlReader and
        /// is NOT what you want to call.  Creating an instance with this constructor will cause a
        /// FromToByAnimation with From, To and By being null, which throws an exception when you attempt to
        /// use it to animate.
        /// </summary>
        [Obsolete]
        public SingleFromToByAnimation()
        {
        }

        /// <summary>
        /// One shared traits instance serves every SingleFromToByAnimation, because Traits always
        /// returns it. It must therefore keep no per-animation state.
        /// </summary>
        private static IAnimationValueTraits<float> traits = new SingleAnimationValueTraits();


        public override IAnimationValueTraits<float> Traits { get { return traits; } }
    }
}
