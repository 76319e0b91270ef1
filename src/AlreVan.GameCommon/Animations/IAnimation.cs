using System;
namespace AlreVan.GameCommon.Animations
{
    /*
    * T must be an immutable type for our animation system to work.
    */
    public interface IAnimation : ITimeline, IDisposable
    {
        /// <summary>
        /// TargetProperty is read-only but TargetObject can be set, so an animation keeps its
        /// property name while it may be pointed at another object.
        /// </summary>
        string TargetProperty { get; }
        IAnimatableObject TargetObject { get; set; }
        FillBehavior FillBehavior { get; set; }
        AnimationHandoffBehavior HandoffBehavior { get; set; }

        /// <summary>
        /// Both methods take the untyped IAnimation, so the value type of the argument is not
        /// checked at compile time.
        /// </summary>
        void Combine(IAnimation Animation);
        /// <summary>
        /// The value type must be immutable (see above), so a snapshot can keep CurrentValue by
        /// reference.
        /// </summary>
        void SnapshotAndReplace(IAnimation Animation, object CurrentValue);
    }
}
