/*
 * Keeps an object's position, scale and rotation as animatable values and derives a world matrix
 * from them lazily. Each value's change handler only sets a dirty flag. The matrix is rebuilt when
 * Transform is read or Update runs, and then the OnWorldTransformUpdated hook fires so subclasses
 * can react, as the camera does by deriving its view. Animation code reaches the three values by
 * name through the IAnimatableObject lookup, which subclasses can extend.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using AlreVan.GameCommon.Animations;

namespace AlreVan.GameCommon
{
    public abstract class Entity : IEntity, IAnimatableObject
    {
        #region Fields
        
        private AnimatableProperty<Vector3> position;
        private AnimatableProperty<Vector3> scale;
        private AnimatableProperty<Quaternion> rotation;
        
        /// <summary>
        /// This is the dirty flag: transformChanged and Invalidate set it, and UpdateTransform
        /// clears it.
        /// </summary>
        private bool updateTransform;
        private Matrix transform;
        private BlendState blendState;
        private RasterizerState rasterizerState;
        private DepthStencilState depthStencilState;


        #endregion

        #region Events

        public event EventHandler<EventArgs> BoundingSphereChanged;

        #endregion

        #region Properties

        /// <summary>
        /// Rewritten by UpdateBoundingGeometry each time the transform is rebuilt, always as
        /// zero-size volumes at the origin.
        /// </summary>
        public BoundingSphere BoundingSphere { get; private set; }
        public BoundingBox BoundingBox { get; private set; }

        public Vector3 Position
        {
            get { return position.Value; }
            set { position.Value = value; }
        }

        public Vector3 Scale
        {
            get { return scale.Value; }
            set { scale.Value = value; }
        }

        public Quaternion Rotation
        {
            get { return rotation.Value; }
            set { rotation.Value = value; }
        }

        /// <summary>
        /// Reading this property may rebuild the matrix, and so run OnWorldTransformUpdated and
        /// raise its events as a side effect.
        /// </summary>
        public Matrix Transform 
        {
            get
            {
                UpdateTransform();
                return transform;
            }
        }

        #endregion

        #region IAnimatableObject implementation

        /// <summary>
        /// The explicit interface member forwards to the protected virtual lookup, so subclasses
        /// extend the list of names by overriding that method.
        /// </summary>
        IAnimatableProperty<T> IAnimatableObject.GetAnimatableProperty<T>(string PropertyName)
        {
            return GetAnimatableProperty<T>(PropertyName);
        }
        
        /// <summary>
        /// Returns null for an unknown name, and for a known name requested with the wrong T,
        /// because the as cast fails without throwing.
        /// </summary>
        protected virtual IAnimatableProperty<T> GetAnimatableProperty<T>(string PropertyName)
        {
            IAnimatableProperty<T> property = null;
            switch (PropertyName)
            {
                case "Position":
                    property = position as IAnimatableProperty<T>;
                    break;
                case "Rotation":
                    property = rotation as IAnimatableProperty<T>;
                    break;
                case "Scale":
                    property = scale as IAnimatableProperty<T>;
                    break;
                default:
                    property = null;
                    break;
            }
            return property;
        }

        #endregion

        #region Public Interface

        public void Invalidate()
        {
            updateTransform = true;
        }

        protected bool IsInvalidated
        {
            get { return updateTransform; }
        }

        #endregion

        #region Initialization

        public Entity()
        {
            scale = new AnimatableProperty<Vector3>(Vector3.One);
            scale.ValueChanged += new EventHandler<EventArgs>(transformChanged);

            position = new AnimatableProperty<Vector3>(Vector3.Zero);
            position.ValueChanged += new EventHandler<EventArgs>(transformChanged);

            rotation = new AnimatableProperty<Quaternion>(Quaternion.Identity);
            rotation.ValueChanged += new EventHandler<EventArgs>(transformChanged);

            // Starting clean with an identity matrix is consistent, because unit scale, zero
            // position and identity rotation produce identity.
            updateTransform = false;
            transform = Matrix.Identity;
            blendState = BlendState.AlphaBlend;
            rasterizerState = RasterizerState.CullCounterClockwise;
            depthStencilState = DepthStencilState.Default;

            BoundingSphere = new BoundingSphere(Vector3.Zero, 0.0f);
        }

        #endregion

        #region Transform Utilities

        private void transformChanged(object sender, EventArgs e)
        {
            Invalidate();
        }

        #endregion

        #region Update

        public virtual void Update(GameTime GameTime)
        {
            UpdateTransform();
        }

        #endregion

        #region Transform

        private void UpdateTransform()
        {
            if (updateTransform)
            {
                // XNA uses row vectors, so points are scaled, then rotated, then translated. With
                // scale 2, identity rotation and position (1,0,0), the point (1,0,0) becomes
                // (2,0,0) and then (3,0,0).
                transform = Matrix.CreateScale(scale.Value) 
                    * Matrix.CreateFromQuaternion(rotation.Value) 
                    * Matrix.CreateTranslation(position.Value);
                // The flag is cleared before the hook runs, so the hook can read Transform without
                // triggering another rebuild or recursing.
                updateTransform = false;
                OnWorldTransformUpdated();
            }

        }

        #endregion

        #region Bounding Volumes

        private void UpdateBoundingGeometry()
        {
            BoundingSphere = new BoundingSphere(Vector3.Zero, 0.0f);
            BoundingBox = new BoundingBox(Vector3.Zero, Vector3.Zero);
            if (BoundingSphereChanged != null)
            {
                BoundingSphereChanged(this, EventArgs.Empty);
            }
        }

        #endregion

        #region Overridables

        /// <summary>
        /// An override should call the base so that the bounding volumes are refreshed and
        /// BoundingSphereChanged is raised.
        /// </summary>
        protected virtual void OnWorldTransformUpdated()
        {
            UpdateBoundingGeometry();
        }

        #endregion
    }
}
