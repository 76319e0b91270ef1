/*
 * Lists the five states returned by IAnimation<T>.GetState and ITimelineInstance.State.
 */
namespace AlreVan.GameCommon.Animations
{
    public enum AnimationState
    {
        WaitingToStart,
        Stopped,
        Delayed,
        Playing,
        Filling
    }
}
