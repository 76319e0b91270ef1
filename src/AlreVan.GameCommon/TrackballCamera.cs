/*
 * A camera variant that tracks its pitch separately and clamps it, with follow target and focal
 * distance settings that, in this code, only mark the transform dirty when they change.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace AlreVan.GameCommon
{
    public class TrackballCamera : Camera
    {
        private const float MIN_ANGLE = 0.0f;
        private const float MAX_ANGLE = 1.5700114f;

        /// <summary>
        /// Accumulated pitch, kept between -MAX_ANGLE and MIN_ANGLE (zero); Reset sets it back to
        /// zero.
        /// </summary>
        private float pitch = 0.0f;
        private IEntity followEntity;
        private float focalDistance = 0.0f;

        public IEntity FollowEntity
        {
            get { return followEntity; }
            set
            {
                if (followEntity != value)
                {
                    followEntity = value;
                    Invalidate();
                }
            }
        }

        public float FocalDistance
        {
            get { return focalDistance; }
            set
            {
                if (focalDistance != value)
                {
                    focalDistance = value;
                    Invalidate();
                }
            }
        }

        public TrackballCamera()
        {
        }

        public override void Update(GameTime GameTime)
        {
            base.Update(GameTime);
        }

        public override void Reset()
        {
            pitch = 0.0f;
            base.Reset();
        }
        
        /// <summary>
        /// The requested angle is trimmed by any overshoot so pitch stops at the limit. From a
        /// pitch of -0.2, an Angle of 0.5 gives 0.3, which is clamped to 0 and leaves an applied
        /// angle of 0.2. The turn about local X is multiplied straight onto Rotation, bypassing the
        /// base RotateOnAxis path.
        /// </summary>
        public override void PitchBy(float Angle)
        {
            pitch += Angle;
            if (pitch > MIN_ANGLE)
            {
                Angle -= pitch - MIN_ANGLE;
                pitch = MIN_ANGLE;
            }
            if (pitch < -MAX_ANGLE)
            {
                Angle -= pitch + MAX_ANGLE;
                pitch = -MAX_ANGLE;
            }

            Rotation *= Quaternion.CreateFromAxisAngle(
                Vector3.UnitX, 
                Angle);
        }
    }
}
