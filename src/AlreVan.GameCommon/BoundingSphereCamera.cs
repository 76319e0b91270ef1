/*
 * Orbits a camera around a focal point at a distance chosen so that a target's bounding sphere
 * fills the view. Distance, focal point, pitch and yaw live in animatable properties whose
 * ValueChanged events call Invalidate, and Update rebuilds rotation, position, clip planes and
 * view size only while invalidated. When the target's sphere changes, half-second animations move
 * Distance and FocalPoint, which are addressed by name through GetAnimatableProperty. Pitch and
 * yaw changes are saved to the persistent store and applied at once.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using AlreVan.GameCommon.Animations;
namespace AlreVan.GameCommon
{
    public class BoundingSphereCamera : Camera
    {
        const float MIN_ANGLE = 0;
        /// <summary>
        /// Pitch is clamped to the range -MAX_ANGLE to MIN_ANGLE, so it never goes above zero.
        /// </summary>
        const float MAX_ANGLE = 1.5700114f;

        AnimatableProperty<float> _distance = new AnimatableProperty<float>(1);
        AnimatableProperty<Vector3> _focalPoint = new AnimatableProperty<Vector3>(Vector3.Zero);

        IHasBoundingSphere _boundingSphereTarget;

        AnimatableProperty<float> _pitch;
        AnimatableProperty<float> _yaw;

        /// <summary>
        /// Lower bound on the radius used for framing, so small targets, or no target at all, still
        /// give a non-zero distance.
        /// </summary>
        float _minRadius = 1.76f;

        public IHasBoundingSphere BoundingSphereTarget
        {
            get
            {
                return _boundingSphereTarget;
            }
            set
            {
                // Unsubscribes from the old target so that its later sphere changes no longer
                // retarget this camera.
                if (_boundingSphereTarget != null)
                {
                    _boundingSphereTarget.BoundingSphereChanged -= _hasBoundingSphere_BoundingSphereChanged;
                }
                _boundingSphereTarget = value;
                _boundingSphereTarget.BoundingSphereChanged += _hasBoundingSphere_BoundingSphereChanged;
                Invalidate();
            }
        }

        private float Distance
        {
            get { return _distance.Value; }
            set { _distance.Value = value; }
        }

        private Vector3 FocalPoint
        {
            get { return _focalPoint.Value; }
            set { _focalPoint.Value = value; }
        }

        public float MinRadius
        {
            get
            {
                return _minRadius;
            }
            set
            {
                _minRadius = value;
                Invalidate();
            }
        }


        public BoundingSphereCamera()
        {
            // Frames a sphere of this radius with distance = radius / tan(half view angle). With a
            // view angle of π/2 radians, tan(π/4) is 1, so the distance equals the radius, e.g.
            // 1.76 with no target.
            float radius = _boundingSphereTarget != null ? Math.Max(MinRadius, _boundingSphereTarget.BoundingSphere.Radius) : MinRadius;
            Distance = radius / (float)Math.Tan(ViewAngle / 2f);

            _distance.ValueChanged += _distance_ValueChanged;
            _focalPoint.ValueChanged += _focalPoint_ValueChanged;

            // _pitch and _yaw are not created at declaration; Reset assigns them new properties at
            // zero.
            _pitch.ValueChanged += _pitch_yaw_ValueChanged;
            _yaw.ValueChanged += _pitch_yaw_ValueChanged;
        }

        void _focalPoint_ValueChanged(object sender, EventArgs e)
        {
            Invalidate();
        }
        void _distance_ValueChanged(object sender, EventArgs e)
        {
            Invalidate();
        }
        void _pitch_yaw_ValueChanged(object sender, EventArgs e)
        {
            Invalidate();
        }

        /// <summary>
        /// Recomputes the framing distance the same way the constructor does, then animates
        /// Distance and FocalPoint toward the new values over 0.5 s instead of jumping. With no
        /// target, the focus moves to the origin.
        /// </summary>
        void _hasBoundingSphere_BoundingSphereChanged(object sender, EventArgs e)
        {
            float radius = _boundingSphereTarget != null ? Math.Max(MinRadius, _boundingSphereTarget.BoundingSphere.Radius) : MinRadius;
            float newDistance = radius / (float)Math.Tan(ViewAngle / 2f);

            SingleFromToByAnimation newDistanceAnimation = Factory<SingleFromToByAnimation>.Create();
            newDistanceAnimation.To = newDistance;
            // These names must match the cases in GetAnimatableProperty, which resolves them to
            // _distance and _focalPoint.
            newDistanceAnimation.TargetProperty = "Distance";
            newDistanceAnimation.Duration = TimeSpan.FromSeconds(.5f);

            GameBase.AnimationManager.StartAnimation(newDistanceAnimation, this);

            Vector3 newFocus = _boundingSphereTarget != null ? _boundingSphereTarget.BoundingSphere.Center : Vector3.Zero;
            Vector3FromToByAnimation newFocusAnimation = Factory<Vector3FromToByAnimation>.Create();
            newFocusAnimation.To = newFocus;
            newFocusAnimation.TargetProperty = "FocalPoint";
            newFocusAnimation.Duration = TimeSpan.FromSeconds(.5f);

            GameBase.AnimationManager.StartAnimation(newFocusAnimation, this);
        }

        private void UpdateCameraSettings()
        {
            Rotation = Quaternion.CreateFromAxisAngle(-Vector3.UnitY, _yaw.Value);
            Rotation = Rotation * Quaternion.CreateFromAxisAngle(Vector3.UnitX, _pitch.Value);

            float distance = Distance;
            // viewDistance is half the visible height at the focal distance, and the near and far
            // planes sit two of those in front of and behind it. For example, distance 10 with
            // tan(half angle) 0.5 gives viewDistance 5, near 0 and far 20.
            float viewDistance = distance * (float)Math.Tan(ViewAngle / 2f);
            Vector3 focalPoint = FocalPoint;

            NearPlane = distance - (viewDistance * 2);
            FarPlane = distance + (viewDistance * 2);

            // Places the camera distance units from the focal point along the rotated view axis,
            // by negating the rotated (0,0,-distance) and adding the focus.
            Position = -Vector3.Transform(new Vector3(0, 0, -distance), Rotation) + focalPoint;

            Width = viewDistance * 2 * AspectRatio;
            Height = viewDistance * 2;
        }

        protected override void OnWorldTransformUpdated()
        {
            base.OnWorldTransformUpdated();
            Invalidate(); 
        }

        public override void Update(GameTime GameTime)
        {
            if (IsInvalidated)
            {
                UpdateCameraSettings();
            }

            base.Update(GameTime);
        }

        public override void Reset()
        {
            _pitch = new AnimatableProperty<float>(0);
            _yaw = new AnimatableProperty<float>(0);
            base.Reset();
        }

        private float Pitch
        {
            get
            {
                return _pitch.Value;
            }
            set
            {
                float offset = value - _pitch.Value;

                float pitch = value;
                // Clamps to -MAX_ANGLE..MIN_ANGLE, so 0.3 becomes 0 and -2 becomes -1.5700114.
                if (pitch > MIN_ANGLE)
                {
                    offset -= (pitch - MIN_ANGLE);
                    pitch = MIN_ANGLE;
                }

                if (pitch < -MAX_ANGLE)
                {
                    offset -= (pitch + MAX_ANGLE);
                    pitch = -MAX_ANGLE;
                }


                _pitch.Value = pitch;
                // The clamped value is stored under "CameraPitch" and the camera is rebuilt
                // immediately, not on the next Update.
                PersistentKeyValueStore.GetSingleton().Set("CameraPitch", _pitch.Value);
                UpdateCameraSettings();
            }
        }

        public override void PitchBy(float Angle)
        {
            this.Pitch += Angle;
        }

        private float Yaw
        {
            get
            {
                return _yaw.Value;
            }
            set
            {
                _yaw.Value = value;
                // Yaw is not clamped; it is saved under "CameraYaw" and applied immediately.
                PersistentKeyValueStore.GetSingleton().Set("CameraYaw", _yaw.Value);
                UpdateCameraSettings();
            }
        }

        public override void YawBy(float Angle)
        {
            Yaw += Angle;
        }

        protected override IAnimatableProperty<T> GetAnimatableProperty<T>(string PropertyName)
        {
            IAnimatableProperty<T> animatableProperty = null;

            switch (PropertyName)
            {
                case "Distance":
                    // The as cast gives null when T does not match the property's type, e.g.
                    // asking for "Distance" as Vector3; unknown names go to the base class.
                    animatableProperty = _distance as IAnimatableProperty<T>;
                    break;
                case "FocalPoint":
                    animatableProperty = _focalPoint as IAnimatableProperty<T>;
                    break;
                case "Pitch":
                    animatableProperty = _pitch as IAnimatableProperty<T>;
                    break;
                case "Yaw":
                    animatableProperty = _yaw as IAnimatableProperty<T>;
                    break;
                default:
                    animatableProperty = base.GetAnimatableProperty<T>(PropertyName);
                    break;
            }

            return animatableProperty;
        }
    }
}
