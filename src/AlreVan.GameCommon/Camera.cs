/*
 * Combines an entity's world transform with a projection that is rebuilt lazily, so the type can
 * serve as a camera base. Changes to the projection mode or any of the six projection parameters
 * only set a dirty flag. Update rebuilds the projection once per dirty period, then lets the base
 * entity recompute its world transform. Whenever that transform is recomputed, the view matrix is
 * set to its inverse, the view's own inverse is cached, and ViewChanged is raised. Rotation and
 * translation helpers work against the camera's local axes, and pitch, yaw and roll are virtual
 * entry points that subclasses can replace.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using AlreVan.GameCommon.Animations;

namespace AlreVan.GameCommon
{
    public abstract class Camera : Entity
    {
        #region Events

        public event EventHandler<EventArgs> ViewChanged;

        #endregion

        #region Fields

        /// <summary>
        /// Only Perspective and Orthographic have a branch in Update; any other value leaves the
        /// previous projection in place but still clears the dirty flag.
        /// </summary>
        private ProjectionMode projectionMode;

        /// <summary>
        /// Each parameter is an animatable value so animation code can drive it by name through
        /// GetAnimatableProperty; the instances are created and wired to projectionChanged in
        /// Reset, so they do not exist until Reset has run.
        /// </summary>
        private AnimatableProperty<float> width;
        private AnimatableProperty<float> height;
        private AnimatableProperty<float> viewAngle;
        private AnimatableProperty<float> aspectRatio;
        private AnimatableProperty<float> nearPlane;
        private AnimatableProperty<float> farPlane;

        /// <summary>
        /// Holds the result of the last rebuild in Update; reading Projection never rebuilds, so it
        /// lags parameter changes until the next Update.
        /// </summary>
        private Matrix projection;
        /// <summary>
        /// _view and _viewI are kept in step by the View setter; both start as identity so that
        /// reads before the first transform update agree with each other.
        /// </summary>
        private Matrix _view = Matrix.Identity;
        private Matrix _viewI = Matrix.Identity;

        /// <summary>
        /// Starts true so that the first Update builds a projection from the defaults set in Reset.
        /// </summary>
        private bool updateProjection = true;

        #endregion

        #region Policitas

        public ProjectionMode ProjectionMode
        {
            get { return projectionMode; }
            set
            {
                // Invalidating only on a real change means that holding P or O, which Update polls
                // every frame, does not force a rebuild on each frame.
                if (projectionMode != value)
                {
                    InvalidateProjection();
                    projectionMode = value;
                }
            }
        }

        protected float Width
        {
            get { return width.Value; }
            set 
            {
                // The equality guard skips redundant writes; a real change reaches
                // projectionChanged through the ValueChanged handler attached in Reset.
                if (width.Value != value)
                {
                    width.Value = value;
                }
            }
        }

        protected float Height
        {
            get { return height.Value; }
            set
            {
                if (height.Value != value)
                {
                    height.Value = value;
                }
            }
        }

        

        public float ViewAngle
        {
            get { return viewAngle.Value; }
            set
            {
                if (viewAngle.Value != value)
                {
                    viewAngle.Value = value;
                }
            }
        }

        public float AspectRatio
        {
            get { return aspectRatio.Value; }
            set
            {
                if (aspectRatio.Value != value)
                {
                    aspectRatio.Value = value;
                }
            }
        }

        protected float NearPlane
        {
            get { return nearPlane.Value; }
            set
            {
                if (nearPlane.Value != value)
                {
                    nearPlane.Value = value;
                }
            }
        }

        protected float FarPlane
        {
            get { return farPlane.Value; }
            set
            {
                if (farPlane.Value != value)
                {
                    farPlane.Value = value;
                }
            }
        }

        /// <summary>
        /// There is no setter: the matrix is written only by Update, through the out parameter of
        /// the XNA builders.
        /// </summary>
        public Matrix Projection 
        {
            get { return projection; }
        }

        public Matrix View 
        {
            get { return _view; }
            // The inverse is computed once here, so reading ViewI costs nothing extra.
            protected set
            {
                _view = value;
                _viewI = Matrix.Invert(_view);
            }
        }

        public Matrix ViewI
        {
            get { return _viewI; }
        }

        /// <summary>
        /// Camera forward is local +Z rotated by Rotation. Position and scale do not affect these
        /// direction vectors, and normalizing removes rounding drift.
        /// </summary>
        public Vector3 LookAt
        {
            get
            {
                Vector3 direction = Vector3.UnitZ;
                direction = Vector3.Transform(direction, Rotation);
                direction.Normalize();
                return direction;
            }
        }

        public Vector3 Right
        {
            get
            {
                Vector3 direction = Vector3.UnitX;
                direction = Vector3.Transform(direction, Rotation);
                direction.Normalize();
                return direction;
            }
        }

        public Vector3 Up
        {
            get
            {
                Vector3 direction = Vector3.UnitY;
                direction = Vector3.Transform(direction, Rotation);
                direction.Normalize();
                return direction;
            }
        }

        #endregion

        #region Public Interface

        public void InvalidateProjection()
        {
            updateProjection = true;
        }

        protected bool IsProjectionInvalidated
        {
            get { return updateProjection; }
        }

        #endregion

        #region Initialization

        public Camera()
        {
            Reset();
        }

        /// <summary>
        /// Recreates all six projection parameters with fresh values and handlers, then returns the
        /// pose to the origin with identity rotation and unit scale; those three assignments go
        /// through Entity and mark the world transform dirty. The defaults are 45 degrees converted
        /// to radians, an aspect of 16:9, near 1, far 1000, and a width and height of 0.
        /// </summary>
        public virtual void Reset()
        {
            width = new AnimatableProperty<float>(0);
            width.ValueChanged += new EventHandler<EventArgs>(projectionChanged);

            height = new AnimatableProperty<float>(0);
            height.ValueChanged += new EventHandler<EventArgs>(projectionChanged);

            viewAngle = new AnimatableProperty<float>(MathHelper.ToRadians(45));
            viewAngle.ValueChanged += new EventHandler<EventArgs>(projectionChanged);

            aspectRatio = new AnimatableProperty<float>((float)(16.0f / 9.0f));
            aspectRatio.ValueChanged += new EventHandler<EventArgs>(projectionChanged);

            nearPlane = new AnimatableProperty<float>(1);
            nearPlane.ValueChanged += new EventHandler<EventArgs>(projectionChanged);

            farPlane = new AnimatableProperty<float>(1000);
            farPlane.ValueChanged += new EventHandler<EventArgs>(projectionChanged);

            Rotation = Quaternion.Identity;
            Position = Vector3.Zero;
            Scale = Vector3.One;
        }

        /// <summary>
        /// Extends the entity lookup with projection names; an unknown name falls through to
        /// Entity, which knows Position, Rotation and Scale. The as cast yields null when T does
        /// not match, so asking for "Width" as Vector3 returns null instead of throwing.
        /// </summary>
        protected override IAnimatableProperty<T> GetAnimatableProperty<T>(string PropertyName)
        {
            IAnimatableProperty<T> property = null;
            switch (PropertyName)
            {
                case "Width":
                    property = width as IAnimatableProperty<T>;
                    break;
                case "Height":
                    property = height as IAnimatableProperty<T>;
                    break;
                case "ViewAngle":
                    property = viewAngle as IAnimatableProperty<T>;
                    break;
                case "NearPlane":
                    property = nearPlane as IAnimatableProperty<T>;
                    break;
                case "FarPlane":
                    property = farPlane as IAnimatableProperty<T>;
                    break;
                default:
                    property = base.GetAnimatableProperty<T>(PropertyName);
                    break;
            }
            return property;
        }

        #endregion

        private void projectionChanged(object sender, EventArgs e)
        {
            InvalidateProjection();
        }

        #region Transform Utilities

        /// <summary>
        /// An angle of zero returns early and leaves Rotation untouched.
        /// </summary>
        protected void RotateOnAxis(Vector3 Axis, float Angle)
        {

            //maths for rotating about an axis
            if (Angle != 0)
            {
                //make a copy of our rotation, we'll use this for conjugation and then discard
                Quaternion InverseOfThis = Rotation;
                //maths
                InverseOfThis.Conjugate();

                // For a unit quaternion the conjugate is its inverse, so Axis is mapped through
                // the inverse of the current rotation before the turn is built around it.
                InverseOfThis.Normalize();
                Quaternion RotatedByAngleAxis = Quaternion.CreateFromAxisAngle
                    (Vector3.Transform(Axis, InverseOfThis), Angle);

                // Conjugating the axis-angle quaternion turns it by -Angle about the same axis;
                // both quaternions are renormalized so rounding does not build up over many small
                // turns.
                RotatedByAngleAxis.Conjugate();
                RotatedByAngleAxis.Normalize();

                //maths, update rotation
                Quaternion Rotated = Rotation;
                // The step is multiplied into the existing rotation instead of replacing it, so
                // successive calls compose; normalizing again keeps Rotation a unit quaternion
                // before it is stored.
                Rotated *= RotatedByAngleAxis;
                Rotated.Normalize();
                Rotation = Rotated;
            }
        }

        /// <summary>
        /// Axis is rotated by Rotation and normalized, so its length is ignored and Distance alone
        /// sets how far Position moves. For example, with identity rotation, an Axis of (0,0,2) and
        /// a Distance of 3 move Position by (0,0,3).
        /// </summary>
        protected void TranslateOnAxis(Vector3 Axis, float Distance)
        {
            //do nothing if we don't need to do anything
            if (Distance != 0)
            {
                //mathemagic:
                Vector3 ourAxis = Vector3.Transform(Axis, Rotation);
                ourAxis.Normalize();
                ourAxis *= Distance;

                //apply the vector created by our maths
                Position += ourAxis;
            }
        }

        /// <summary>
        /// Pitch, yaw and roll map to local X, Y and Z; because they are virtual, a subclass such
        /// as TrackballCamera can clamp or replace them.
        /// </summary>
        public virtual void PitchBy(float Angle)
        {
            RotateOnAxis(Vector3.UnitX, Angle);
        }

        public virtual void YawBy(float Angle)
        {
            RotateOnAxis(Vector3.UnitY, Angle);
        }

        public virtual void RollBy(float Angle)
        {
            RotateOnAxis(Vector3.UnitZ, Angle);
        }

        #endregion

        /// <summary>
        /// This runs after Entity has cleared its dirty flag, so reading Transform here returns the
        /// fresh matrix without recursing. The view is the inverse of the world transform, and the
        /// View setter inverts it again, so ViewI ends up equal to the transform up to rounding.
        /// </summary>
        protected override void OnWorldTransformUpdated()
        {
            base.OnWorldTransformUpdated();

            this.View = Matrix.Invert(Transform);
            if (ViewChanged != null)
            {
                ViewChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// The keyboard is polled every frame. P selects perspective and wins when both keys are
        /// down; O selects orthographic.
        /// </summary>
        public override void Update(GameTime GameTime)
        {
            
            KeyboardState state = Keyboard.GetState();
            if (state.IsKeyDown(Keys.P))
            {
                ProjectionMode = ProjectionMode.Perspective;
            }
            else if (state.IsKeyDown(Keys.O))
            {
                ProjectionMode = ProjectionMode.Orthographic;
            }

            // The projection is rebuilt before base.Update, so when a frame changes both the mode
            // and the pose, ViewChanged is raised with the new projection already in place.
            if (IsProjectionInvalidated)
            {
                switch (ProjectionMode)
                {
                    case ProjectionMode.Perspective:
                        // Perspective uses the field of view and aspect ratio; orthographic
                        // ignores those and uses Width and Height instead.
                        Matrix.CreatePerspectiveFieldOfView(ViewAngle, AspectRatio, NearPlane, FarPlane, out projection);
                        break;
                    case ProjectionMode.Orthographic:
                        Matrix.CreateOrthographic(Width, Height, NearPlane, FarPlane, out projection);
                        break;
                }
                updateProjection = false;
            }
            base.Update(GameTime);
           
        }

        

    }
}
