namespace AlreVan.GameCommon.Animations
{
    /// <summary>
    /// We are not going with the more AEW approach of this, which would put
    /// the specifics of the properties in the Animation, so we have an image
    /// implementation of an Animation<T> for every type that it uses, and then
    /// a different object that actually targets a property on an object and
    /// is instantiated via a SetAnimation which defines a target object and a
    /// property name it should surject onto.
    /// </summary>
    public interface ITimeline
	{
        /// <summary>
        /// Creates a loosely-coupled snapshot of this ITimeline so that it can be used to animate,
        /// and does not modify its internal state when it is playing, stopped, or paused.
        /// </summary>
        /// <returns>An ITimelineInstance object which can be used to run, stop, and schedule
        /// changes against an IAnimatableObject.</returns>
        ITimelineInstance CreateInstance();
	}
}
