/*
 * Defines a typed animation that adds IAnimationValueTraits<T> for arithmetic on T. It computes
 * its value and state at a given time from default source and target values that the caller
 * supplies.
 */
namespace AlreVan.GameCommon.Animations
{
    public interface IAnimation<T> : IAnimation, ITimeline
    {
        #region Traits
        IAnimationValueTraits<T> Traits { get; }
        #endregion

        #region Getters
        T GetValue(System.TimeSpan CurrentTime, T defaultSource, T defaultTarget);
        AnimationState GetState(System.TimeSpan CurrentTime, T defaultSource, T defaultTarget);
        #endregion
    }
}
