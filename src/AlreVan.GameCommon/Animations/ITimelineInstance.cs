using System;
using Microsoft.Xna.Framework;

namespace AlreVan.GameCommon.Animations
{
    /// <summary>
    /// A negative CurrentTime counts back from the end of the timeline. For example, -1 s on a 5 s
    /// timeline seeks to 4 s.
    /// </summary>
    public interface ITimelineInstance
    {
        /// <summary>
        /// Raised when CurrentTime is set past the completion time, which also stops the instance.
        /// </summary>
        event EventHandler<EventArgs> Completed;

        /// <summary>
        /// Gets or sets the current position of the animation in time.
        /// 
        /// If this animation instance is stopped or waiting to start, setting CurrentTime will raise the event ScriptedTimelineInstance.Started,
        /// initialize the state of this instance, and begin seeking toward the specified time. If this animation instance is currently
        /// seeking, setting CurrentTime will change the target of seeking but maintain the state of the animation instance; if this
        /// animation instance is paused, the animation will continue playing.
        /// 
        /// If given a negative timespan, CurrentTime will treat that as an offset measured from the end of the animation timeline. Setting
        /// CurrentTime to a timespan that is past the completion time of this animation instance will stop the animation and raise the
        /// associated Completed event.
        /// </summary>
        Nullable<TimeSpan> CurrentTime { get; set; }
        
        /// <summary>
        /// Setting CurrentTime on a paused instance also resumes it, as documented on CurrentTime.
        /// </summary>
        bool IsPaused { get; set; }
        /// <summary>
        /// Read-only. It changes only as a result of CurrentTime, IsPaused, Stop or playback.
        /// </summary>
        AnimationState State { get; }
        
        /// <summary>
        /// Brings the timeline of the animation into effect, binding it to its target object.
        /// </summary>
        /// <param name="Object"></param>
        void AttachTo(IAnimatableObject Object);

        void Stop();
    }
}
