using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace AlreVan.GameCommon.Animations
{
    /// <summary>
    /// Runs every started animation, advancing them each frame by the elapsed game time.
    /// </summary>
    public class AnimationManager : GameComponent
    {
        private List<AnimationController> running = new List<AnimationController>();
        private List<AnimationController> updating = new List<AnimationController>();

        public AnimationManager(Game game) : base(game)
        {
        }

        /// <summary>
        /// Starts playing an animation (or a Timeline of them) on the given object.  The first
        /// frame is applied at once; the returned controller's Completed event is raised from a
        /// later update, once the animation has finished.
        /// </summary>
        public AnimationController StartAnimation(ITimeline Animation, IAnimatableObject Target)
        {
            ITimelineInstance instance = Animation.CreateInstance();
            instance.AttachTo(Target);

            AnimationController controller = new AnimationController(instance);
            running.Add(controller);
            // The controller is added before Start, so an instance that completes during its first
            // frame is removed and reported on the next update.
            controller.Start();
            return controller;
        }

        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);

            // Completed handlers may start new animations, so work on a copy.
            updating.Clear();
            updating.AddRange(running);

            for (int i = 0; i < updating.Count; i++)
            {
                AnimationController controller = updating[i];
                controller.Advance(gameTime.ElapsedGameTime);
                if (controller.IsCompleted)
                {
                    // The controller is removed before its handlers run. A handler that starts a
                    // new animation then adds to the list without disturbing this loop, and that
                    // animation is first advanced on the next update.
                    running.Remove(controller);
                    controller.RaiseCompleted();
                }
            }
        }
    }
}
