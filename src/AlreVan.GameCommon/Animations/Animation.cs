using System;
using System.Diagnostics.CodeAnalysis;
using Microsoft.Xna.Framework;
using AlreVan.GameCommon;

namespace AlreVan.GameCommon.Animations
{
    /// <summary>
    /// Base class for strongly-typed animations.
    /// </summary>
    /// 
    // This class mixes algorithm-level details with high-level concepts. Such a class
    // will override the foundational stuff (i.e. GetValueCore(time) and SnapshotAndReplace)
    // while leveraging the framework support that's available for strongly-typed animation.
    public abstract class Animation<T, TAnim> : IAnimation<T>, IFactoryCreatable<TAnim>
        where TAnim : Animation<T, TAnim>, new()
    {
        #region Fields and Properties
        public abstract IAnimationValueTraits<T> Traits { get; }

        #endregion

        #region Constructors

        // Creation through the ctor is not supported. Creation is done only through the
        // Factory. This is obsolete so that callers will get a compile-time warning if they
        // attempt to create an instance of an Animation through its normal ctor. However, this
        // class's ctor must be PUBLIC, because it and all the types derived from it must
        // match the "new" constraint used by Factory<TAnim>.
        [Obsolete]
        public Animation()
        {
            // These defaults are the same ones Initialize sets, so a newly constructed animation
            // and one taken from the pool start out alike.
            this.FillBehavior = FillBehavior.Apply;
            this.HandoffBehavior = AnimationHandoffBehavior.SnapshotAndReplace;
        }

        #endregion

        #region Implements IAnimation<T>
        public IAnimatableObject TargetObject { get; set; }

        public string TargetProperty { get; set; }

        public FillBehavior FillBehavior { get; set; }

        public AnimationHandoffBehavior HandoffBehavior { get; set; }

        // Implements IAnimation.Combine, which allows callers to interact with each
        // animation via interface calls rather than late-binding.  This function will only
        // attempt to combine with the other animation if its declared to be the same T type
        // that this instance is.
        void IAnimation.Combine(IAnimation Animation)
        {
            // An animation of a different T is ignored without an error, so nothing is combined.
            var Current = Animation as IAnimation<T>;

            if (Current != null)
            {
                this.Combine(Current);
            }
        }

        // Implements IAnimation.SnapshotAndReplace, same as above.
        void IAnimation.SnapshotAndReplace(IAnimation Animation, object CurrentValue)
        {
            var Current = Animation as IAnimation<T>;

            if (Current != null)
            {
                // CurrentValue must hold a T. Anything else makes the cast throw, and so does a
                // null when T is a value type.
                this.SnapshotAndReplace(Current, (T)CurrentValue);
            }
        }

        // Creates a timeline instance that plays this animation.
        public ITimelineInstance CreateInstance()
        {
            return AnimationInstance<T>.Create(this);
        }

        // Returns the elapsed time within the animation itself, or null if the time is before the start
        // of the animation, or past its end when FillBehavior is Stop.  Past the end with any other
        // FillBehavior, the total duration is returned so the animation holds its end value.
        public TimeSpan? GetAnimationTime(TimeSpan CurrentTime, T DefaultSource, T DefaultTarget)
        {
            TimeSpan? returnValue = null;

            // A negative time falls before the start, so the result stays null.
            if (CurrentTime >= TimeSpan.Zero)
            {
                // Test to see if we're past the end of the animation.
                var totalDuration = this.GetTotalDuration(DefaultSource, DefaultTarget);

                // The boundary counts as inside, so a time equal to the total duration still
                // yields the end value.
                if (CurrentTime <= totalDuration)
                {
                    returnValue = CurrentTime;
                }
                else if (this.FillBehavior != FillBehavior.Stop)
                {
                    // If the animation doesn't request to stop when its duration expires,
                    // start reporting its time as the sum of its delay+duration.  This will
                    // cause the animation to run its end-value forever.
                    returnValue = totalDuration;
                }
            }

            return returnValue;
        }

        // Returns the state of the animation instance relative to the desired time.
        public AnimationState GetState(TimeSpan CurrentTime, T defaultSource, T defaultTarget)
        {
            // Test if we're still in the delay portion of the animation.
            AnimationState state = AnimationState.Filling;

            // Results: a negative time gives Delayed, a time within the total duration gives
            // Playing, and a later time gives Stopped for Stop and Apply. Any other FillBehavior
            // stays Filling.
            if (CurrentTime < TimeSpan.Zero)
            {
                state = AnimationState.Delayed;
            }
            else
            {
                TimeSpan d = GetTotalDuration(defaultSource, defaultTarget);

                if (CurrentTime <= d)
                {

                    state = AnimationState.Playing;

                }
                else if ( FillBehavior== FillBehavior.Stop)
                {
                    state = AnimationState.Stopped;

                }
                else if (FillBehavior == FillBehavior.Apply)
                {
                    state = AnimationState.Stopped;
                }
            }
            return state;
        }

        // Returns the animated value at the given time.
        public T GetValue(TimeSpan time, T defaultSource, T defaultTarget)
        {
            T returnValue = default(T);

            // Check to see if the animation is playing. This call takes into account the delay,
            // if any, before the start of the animation.  If it's not playing, get the out
            // of here before some code starts executing on a 0 x N point.
            var animationTime = this.GetAnimationTime(time, defaultSource, defaultTarget);

            if (!animationTime.HasValue)
            {
                returnValue = defaultSource;
            }
            else
            {
                time = animationTime.Value;

                if (time < TimeSpan.Zero)
                {
                    returnValue = defaultSource;
                }
                else
                {
                    returnValue = GetValueCore(time, defaultSource, defaultTarget);
                }
            }

            return returnValue;
        }

        #endregion

        #region Implements IFactoryCreatable

        // We always want to release the animation object back to the pool.
        public void Dispose()
        {
            // The cast succeeds because the TAnim constraint makes every instance a TAnim. The
            // object goes back to the pool, so it should not be used after this call.
            Factory<TAnim>.Release(this as TAnim);
        }

        /// <summary>
        /// This resets a pooled object before reuse. Derived classes call it first and then clear
        /// their own state.
        /// </summary>
        public virtual void Initialize()
        {
            TargetObject = null;
            FillBehavior = FillBehavior.Apply;
            HandoffBehavior = AnimationHandoffBehavior.SnapshotAndReplace;
        }

        /// <summary>
        /// Only the parameterless Initialize applies to animations. These overloads always throw.
        /// </summary>
        public void Initialize(bool Setting)
        {
            throw new NotSupportedException();
        }

        public void Initialize(int Capacity)
        {
            throw new NotSupportedException();
        }

        public void Initialize(object A)
        {
            throw new NotSupportedException();
        }

        public void Initialize(object A, object B)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Only the two behaviours are copied here. Derived classes override this to copy their own
        /// values.
        /// </summary>
        public virtual void CopyTo(TAnim Dest)
        {
            Dest.FillBehavior = this.FillBehavior;
            Dest.HandoffBehavior = this.HandoffBehavior;
        }

        #endregion

        protected abstract void Combine(IAnimation<T> Animation);

        protected abstract void SnapshotAndReplace(IAnimation<T> Animation, T CurrentValue);

        public abstract TimeSpan GetTotalDuration(T DefaultSource, T DefaultTarget);

        protected abstract T GetValueCore(TimeSpan CurrentTime, T DefaultSource, T DefaultTarget);
    }

    /// <summary>
    /// Annotates From/To/By values with a Duration to create an Animation.
    /// </summary>
    /// <typeparam name="T">The type of the animated value.</typeparam>
    /// <typeparam name="TAnim">The type of the animation.</typeparam>
    [SuppressMessage("Microsoft.Naming", "CA1724:TypeNamesShouldNotMatchNamespaces", MessageId = "AlreVan.GameCommon.Animations.Animation")]
    public abstract class FromToByAnimation<T, TAnim> : Animation<T, TAnim>
        where T : struct
        where TAnim : FromToByAnimation<T, TAnim>, new()
    {

        #region Constructors and Destructors
        public FromToByAnimation()
        {
        }
        #endregion

        public TimeSpan StartDelay { get; set; }

        public T? To { get; set; }

        public T? From { get; set; }

        public T? By { get; set; }

        public TimeSpan? Duration { get; set; }

        public float? Speed { get; set; }

        private EasingFunction easingFunction = null;

        public EasingFunction EasingFunction
        {
            get { return easingFunction; }
            set { easingFunction = value; }
        }

        public override void Initialize()
        {
            base.Initialize();

            this.StartDelay = TimeSpan.Zero;
            this.To = this.From = this.By = null;

            this.Duration = null;
            this.Speed = null;
            this.EasingFunction = null;
        }

        protected override void SnapshotAndReplace( IAnimation<T> Animation, T CurrentValue )
        {
            // Normalize From to always be set upon entering an animation. This means that we can subsequently filter
            // first from To or By to determine the type of animation and Easing functions with no loss of value
            // if TFrom is not later available.
            // This also has the effect of updating From when the same animation object is reapplied to an object.
            // That behavior is needed so that autoreversing animations base their "To" on the new starting point.
            this.From = CurrentValue;
            // The new start point is the snapshot, so a delay would hold the old value for no
            // reason.
            this.StartDelay = TimeSpan.Zero;
        }

        protected override void Combine( IAnimation<T> Animation )
        {
            // Casts to the TAnim type in this method.  Otherwise there is no guarantee that its actually working with
            // an animation object of the same type, and if they do not match the Effects are NOT set up properly.
            if (Animation is TAnim)
            {
                TAnim Current = (TAnim) Animation;
                TAnim Target = Factory<TAnim>.Create();

                //If the animations define a By, then
                if (By != null)
                {
                    if (Current.By != null)
                    {
                        // Two By values add up. For example, a By of 5 combined with a By of 3
                        // gives 8.
                        this.By = Traits.Add((T)Current.By, (T)this.By);
                    }
                    else if (Current.To != null)
                    {
                        // This turns the other animation's To into this one's end. For example, a
                        // To of 10 with a By of 2 gives a To of 12.
                        this.To = Traits.Add((T)Current.To, (T)this.By);
                    }
                }

                // From is an implicit, initial value. Because of that, the chaining
                // rules say that we always use the first one and ignore the rest.
                if (Current.From != null)
                {
                    this.From = Current.From;
                }

                // If there are two animations with defined duration, we can sum them.
                if (Current.Duration != null)
                {
                    if (Duration != null)
                    {
                        // Durations are added only when both are set. For example, 2s and 1s give
                        // 3s.
                        Duration = Duration + Current.Duration.Value;
                    }
                }
                else if (Current.Speed != null)
                {
                    if (this.Speed != null)
                    {
                        // If this animation has speed defined too, we can average them
                        Speed = (Speed.Value + Current.Speed.Value) / 2f;
                    }
                }
            }
        }

        public override TimeSpan GetTotalDuration(T DefaultSource, T DefaultTarget)
        {
            TimeSpan d;
            GetDurationDetails(ref DefaultSource, ref DefaultTarget, out d);

            // MaxValue means no duration could be worked out. Adding the delay to it would
            // overflow TimeSpan, which throws.
            return d == TimeSpan.MaxValue ? d : d + StartDelay;
        }

        private void GetDurationDetails(ref T Source, ref T Target, out TimeSpan Duration)
        {
            // From replaces the default source. To beats By, and By is measured from the resolved
            // source. With none of the three set, the animation has no change to make.
            if (this.From != null)
            {
                Source = this.From.Value;
            }

            if (this.To != null)
            {
                Target = this.To.Value;
            }
            else if (this.By != null)
            {
                T d = this.By.Value;
                Target = Traits.Add(Source, d);
            }
            else if (this.From == null)
            {
                Target = Source;
            }
            // MaxValue stays as the result unless Speed or Duration is set, and Speed takes
            // precedence. For example, a distance of 10 at speed 5 gives 2s. A Speed of zero makes
            // the division infinite or NaN, which TimeSpan.FromSeconds rejects with an exception.
            Duration = TimeSpan.MaxValue;
            if (Speed != null)
            {
                float distance = Traits.DistanceBetween(Source, Target);
                Duration = TimeSpan.FromSeconds(distance/Speed.Value);
            }
            else if (this.Duration != null)
            {
                Duration = this.Duration.Value;
            }
        }

        protected override T GetValueCore(TimeSpan CurrentTime, T DefaultSource, T DefaultTarget)
        {
            T returnValue = default(T);

            TimeSpan duration;
            GetDurationDetails(ref DefaultSource, ref DefaultTarget, out duration);

            if (duration == TimeSpan.MaxValue && Speed != null)
            {
                // With no bounded duration, the value moves at Speed units per second without end.
                // For example, speed 2 at 3s adds 6.
                float change = Speed.Value * (float)CurrentTime.TotalSeconds;
                returnValue = Traits.Add(DefaultSource, change);
            }
            else
            {
                // Figure out how far into this iteration of the animation we are, taking into account the delay, if any.
                CurrentTime = CurrentTime - this.StartDelay;

                if (CurrentTime < TimeSpan.Zero)
                {
                    return DefaultSource;
                }

                float NormalizedTime;

                // If the timespan is 0 then NormalizedTime should be 1, because given any CurrentTime value, we should
                // over shoot our normalized time, and thus the value should immediately be the destination value.
                if (duration == TimeSpan.Zero)
                {
                    NormalizedTime = 1f;
                }
                else if (duration == TimeSpan.MaxValue)
                {
                    // With no known length, the animation stays at its source.
                    NormalizedTime = 0;
                }
                else
                {
                    // The fraction is taken in ticks. For example, 1.5s into a 3s duration gives
                    // 0.5.
                    NormalizedTime = (float)(CurrentTime.Ticks / ((double)duration.Ticks));
                }

                // The clamp runs before easing, so the easing function only ever sees values from
                // 0 to 1.
                NormalizedTime = NormalizedTime.Clamp(0f, 1f);

                if (this.EasingFunction != null)
                {
                    NormalizedTime = this.EasingFunction.Ease(NormalizedTime);
                }

                // At the exact ends the endpoint values are returned directly rather than
                // interpolated.
                if (NormalizedTime == 0f)
                {
                    returnValue = DefaultSource;
                }
                else if (NormalizedTime == 1f)
                {
                    returnValue = DefaultTarget;
                }
                else
                {
                    returnValue = Traits.Interpolate(DefaultSource, DefaultTarget, NormalizedTime);
                }
            }

            return returnValue;
        }
    }
}
