using System;
using Microsoft.Xna.Framework;

namespace AlreVan.GameCommon.Animations
{
    public interface ITransformAnimation
    {
        /// <summary>
        /// Update's return value is false when StopAnimation ended the animation, so Update's
        /// result cannot tell a stop apart from a still-running animation.
        /// </summary>
        event EventHandler AnimationComplete;

        /// <summary>
        /// Read-only outputs with the same types as IEntity's settable Position, Scale and
        /// Rotation.
        /// </summary>
        Vector3 Position { get; }
        Vector3 Scale { get; }
        Quaternion Rotation { get; }

        /// <summary>
        /// Updates the TransformAnimation's state as necessary in response to a change in time.
        /// </summary>
        /// <param name="GameTime">The amount of time that has elapsed in the TransformAnimation's lifetime so far.</param>
        /// <returns>True if the animation has completed naturally, false otherwise. If the animation
        /// has completed because ScriptedAnimationController.StopAnimation was called, this method will still return false.</returns>
        bool Update(GameTime GameTime);
    }
}
