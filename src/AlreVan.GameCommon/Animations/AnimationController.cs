using System;

namespace AlreVan.GameCommon.Animations
{
    /// <summary>
    /// Handle on an animation started with <see cref="AnimationManager.StartAnimation"/>.
    /// </summary>
    public class AnimationController
    {
        private ITimelineInstance instance;
        private TimeSpan elapsed;
        private bool instanceCompleted;

        /// <summary>
        /// Raised once the animation has finished (or was stopped or replaced by another animation
        /// of the same property), from the AnimationManager's update.
        /// </summary>
        public event EventHandler<EventArgs> Completed;

        internal AnimationController(ITimelineInstance Instance)
        {
            instance = Instance;
            // The instance raises Completed synchronously from inside Start or Advance. This flag
            // lets the manager raise this controller's event later, during its own update.
            instance.Completed += (sender, e) => { instanceCompleted = true; };
        }

        internal bool IsCompleted
        {
            get { return instanceCompleted; }
        }

        /// <summary>
        /// Moves the animation to its first frame.
        /// </summary>
        internal void Start()
        {
            // The first seek begins the instance, which snapshots the property and applies the
            // first frame.
            instance.CurrentTime = TimeSpan.Zero;
        }

        /// <summary>
        /// Moves the animation forward in time unless it is paused.
        /// </summary>
        internal void Advance(TimeSpan ElapsedTime)
        {
            if (!instanceCompleted && !instance.IsPaused)
            {
                // Time only accumulates while the animation is not paused, so time spent paused is
                // not counted. The absolute total is what gets sent to the instance.
                elapsed += ElapsedTime;
                instance.CurrentTime = elapsed;
            }
        }

        internal void RaiseCompleted()
        {
            if (Completed != null)
                Completed(this, EventArgs.Empty);
        }
    }
}
