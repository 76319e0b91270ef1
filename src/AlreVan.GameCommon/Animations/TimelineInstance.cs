/*
 * Runs a list of child timeline instances one after another against a single clock. Setting
 * CurrentTime drives it all: Seek gives each child the time measured from that child's start, and
 * moves on once the child is Stopped or Filling. Finish, reached at the end of the list or through
 * Stop, marks the sequence Stopped and raises Completed. After that, later seeks do nothing.
 */
using System;
using System.Collections.Generic;

namespace AlreVan.GameCommon.Animations
{
    /// <summary>
    /// Plays the instances of a <see cref="Timeline"/>'s children in sequence.
    /// </summary>
    public class TimelineInstance : ITimelineInstance
    {
        /// <summary>
        /// Held as the list object that was passed in. currentChild only moves forward through it,
        /// since nothing here resets it.
        /// </summary>
        private List<ITimelineInstance> children;
        private int currentChild;
        private TimeSpan currentChildStart;
        private TimeSpan? currentTime;
        private AnimationState state;

        public event EventHandler<EventArgs> Completed;

        public TimelineInstance(List<ITimelineInstance> Children)
        {
            children = Children;
            state = AnimationState.WaitingToStart;
        }

        public TimeSpan? CurrentTime
        {
            get { return currentTime; }
            set
            {
                if (value.HasValue)
                {
                    Seek(value.Value);
                }
            }
        }

        public bool IsPaused { get; set; }

        public AnimationState State
        {
            get { return state; }
        }

        public void AttachTo(IAnimatableObject Object)
        {
            for (int i = 0; i < children.Count; i++)
            {
                children[i].AttachTo(Object);
            }
        }

        public void Stop()
        {
            if (state != AnimationState.Stopped)
            {
                // currentChild equals the count once every child has ended, so then no child is
                // left to stop.
                if (currentChild < children.Count)
                {
                    children[currentChild].Stop();
                }
                Finish();
            }
        }

        private void Seek(TimeSpan Time)
        {
            if (state == AnimationState.Stopped)
                return;

            state = AnimationState.Playing;
            currentTime = Time;

            // Run the current child; when it has finished, the next one starts where it ended.
            while (currentChild < children.Count)
            {
                ITimelineInstance child = children[currentChild];
                // Example: with currentChildStart at 0.1 s and a seek to 0.35 s, this child is
                // given 0.25 s.
                child.CurrentTime = Time - currentChildStart;

                if (child.State != AnimationState.Stopped && child.State != AnimationState.Filling)
                    break;

                // The next start comes from the time the child reports, not the time it was given:
                // a child given 0.35 s that reports 0.1 s moves the start to 0.1 s.
                currentChildStart += child.CurrentTime.HasValue ? child.CurrentTime.Value : TimeSpan.Zero;
                currentChild++;
            }

            if (currentChild >= children.Count)
            {
                // Finished: the sequence ends where its last child did, not at the frame's overshooting time.
                currentTime = currentChildStart;
                Finish();
            }
        }

        private void Finish()
        {
            // Completed is raised after a Stop call as well as at the natural end.
            state = AnimationState.Stopped;
            if (Completed != null)
                Completed(this, EventArgs.Empty);
        }
    }
}
