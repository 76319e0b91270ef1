using System;
using System.Collections.Generic;

namespace AlreVan.GameCommon.Animations
{
    /// <summary>
    /// Plays one strongly-typed animation against a property of an object.
    /// </summary>
    /// <remarks>
    /// The instance snapshots the property's current value when it starts playing, so animations
    /// that only give a To or a By continue from wherever the property is.  Starting an instance on
    /// a property that another instance is animating replaces that instance (snapshot and replace).
    /// When the animation has run its course the animation object is released back to its pool.
    /// </remarks>
    public class AnimationInstance<T> : ITimelineInstance
    {
        /// <summary>
        /// The instance currently animating each property.
        /// </summary>
        private static readonly Dictionary<IAnimatableProperty<T>, AnimationInstance<T>> _running =
            new Dictionary<IAnimatableProperty<T>, AnimationInstance<T>>();

        private IAnimation<T> _animation;
        private IAnimatableProperty<T> _property;
        private T _source;
        private TimeSpan? _currentTime;
        private AnimationState _state;
        private bool _started;
        private bool _finished;

        public event EventHandler<EventArgs> Completed;

        private AnimationInstance(IAnimation<T> Animation)
        {
            _animation = Animation;
            _state = AnimationState.WaitingToStart;
        }

        public static AnimationInstance<T> Create(IAnimation<T> Animation)
        {
            return new AnimationInstance<T>(Animation);
        }

        #region ITimelineInstance Members

        public TimeSpan? CurrentTime
        {
            get { return _currentTime; }
            set
            {
                // A null time is ignored and leaves the instance untouched.
                if (value.HasValue)
                {
                    Seek(value.Value);
                }
            }
        }

        public bool IsPaused { get; set; }

        public AnimationState State
        {
            get { return _state; }
        }

        public void AttachTo(IAnimatableObject Object)
        {
            // A target set on the animation itself wins over the object passed in.
            IAnimatableObject target = _animation.TargetObject != null ? _animation.TargetObject : Object;
            _property = target != null ? target.GetAnimatableProperty<T>(_animation.TargetProperty) : null;

            if (_property == null)
            {
                Logger.log(LogLevel.WARNING, "Animation targets the property \"" + _animation.TargetProperty + "\" of type " + typeof(T).Name + " which " + target + " does not have.");
            }
        }

        public void Stop()
        {
            if (!_finished)
            {
                if (_started && _property != null)
                {
                    // Leave the property where the animation got it to.
                    _property.Apply();
                    _property.IsAnimated = false;
                    Unregister();
                }
                End(AnimationState.Stopped);
            }
        }

        #endregion

        private void Seek(TimeSpan Time)
        {
            if (_finished)
                return;

            // The first seek snapshots the property and takes it over from any running animation.
            if (!_started)
                Begin();

            // With no property the instance finishes at once. It still raises Completed and
            // releases the animation.
            if (_property == null)
            {
                _currentTime = TimeSpan.Zero;
                End(AnimationState.Stopped);
                return;
            }

            // The snapshot is passed as both source and target, so an animation without To or By
            // holds the snapshot.
            AnimationState state = _animation.GetState(Time, _source, _source);
            if (state != AnimationState.Playing && state != AnimationState.Delayed)
            {
                // Past the end: finish at the exact moment the animation stopped playing.
                TimeSpan end = FindEnd(_currentTime.HasValue ? _currentTime.Value : TimeSpan.Zero, Time);
                _currentTime = end;
                // This lands on the final value even when one large step jumps past the end.
                _animation.Traits.Set(_animation.GetValue(end, _source, _source), _property);

                switch (_animation.FillBehavior)
                {
                    case FillBehavior.Apply:
                        // Apply commits the animated value to the property before releasing it.
                        // Stop releases the property without committing.
                        _property.Apply();
                        _property.IsAnimated = false;
                        Unregister();
                        End(AnimationState.Stopped);
                        break;
                    case FillBehavior.Stop:
                        _property.IsAnimated = false;
                        Unregister();
                        End(AnimationState.Stopped);
                        break;
                    default:
                        // Hold: keep the end value until another animation replaces this one.
                        End(AnimationState.Filling);
                        break;
                }
            }
            else
            {
                _currentTime = Time;
                _state = state;
                _animation.Traits.Set(_animation.GetValue(Time, _source, _source), _property);
            }
        }

        /// <summary>
        /// The last moment the animation plays, between Playing (a time it plays at) and Past (a
        /// time it no longer does).
        /// </summary>
        private TimeSpan FindEnd(TimeSpan Playing, TimeSpan Past)
        {
            long low = Playing.Ticks;
            long high = Past.Ticks;
            while (high - low > 1)
            {
                long middle = low + (high - low) / 2;
                if (_animation.GetState(TimeSpan.FromTicks(middle), _source, _source) == AnimationState.Playing)
                    low = middle;
                else
                    high = middle;
            }
            return TimeSpan.FromTicks(low);
        }

        private void Begin()
        {
            _started = true;
            _state = AnimationState.Playing;

            if (_property == null)
                return;

            // Snapshot the value the property shows right now, then take the property over from
            // whatever animation was running on it.
            _source = _animation.HandoffBehavior == AnimationHandoffBehavior.Replace ? _property.BaseValue : _property.Value;

            AnimationInstance<T> previous;
            if (_running.TryGetValue(_property, out previous) && previous != this)
            {
                // The previous instance is stopped before this one registers, so its Unregister
                // does not remove this entry.
                previous.Stop();
            }
            _running[_property] = this;

            _property.AnimationValue = _source;
            _property.IsAnimated = true;
        }

        private void Unregister()
        {
            AnimationInstance<T> registered;
            if (_running.TryGetValue(_property, out registered) && registered == this)
            {
                _running.Remove(_property);
            }
        }

        private void End(AnimationState FinalState)
        {
            _finished = true;
            _state = FinalState;

            if (Completed != null)
                Completed(this, EventArgs.Empty);

            // Completed is raised before the animation goes back to the pool. After this the
            // animation must not be used, which is why Seek and Stop check _finished first.
            _animation.Dispose();
        }
    }
}
