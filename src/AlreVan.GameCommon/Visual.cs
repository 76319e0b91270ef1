using System;
using Microsoft.Xna.Framework;
using AlreVan.GameCommon.Animations;
using Microsoft.Xna.Framework.Graphics;

namespace AlreVan.GameCommon
{
    /// <summary>
    /// A 2D visual primitive. This is a common base class for most visuals, 
    /// and is composited by other visuals. However, only the 2D/3D subclasses
    /// are drawable.
    /// </summary>
    public abstract class Visual : IAnimatableObject, IVisual
    {
        /// <summary>
        /// Gets the globally unique integer for this visual.
        /// </summary>
        /// <value>VisualID.</value>
        public int VisualID { get; private set; }
        /// <summary>
        /// This is the shared counter behind VisualID. Each new visual takes the current value and
        /// then increments it, so IDs start at 1.
        /// </summary>
        public static int visualID = 1;
        private AnimatableProperty<Color> color;
        private AnimatableProperty<float> opacity;
        /// <summary>
        /// Gets or sets the color applied to the visual when rendered.
        /// </summary>
        /// <value>Color.</value>
        public Color Color { get { return color.Value; } set { color.Value = value; } }

        /// <summary>
        /// Gets or sets the opacity of the object when it is rendered.
        /// </summary>
        /// <value>Opacity.</value>
        public float Opacity { get { return opacity.Value; } set { opacity.Value = value; } }

        private Color? pickID = null;

        /// <summary>
        /// Gets or sets the color by which this visual is identified
        /// when drawn within the pick buffer. If this value is null, it
        /// is not renderered to the pick buffer.
        /// </summary>
        public Color? PickID
        {
            get { return pickID; }
            set { pickID = value; }
        }
        /// <summary>
        /// Gets or sets the parent of this node in the visual tree.
        /// </summary>
        /// <value>Parent.</value>
        public IView Parent { get; set; }

        /// <summary>
        /// Gets or sets the if the visual should be rendered. Note, even if this is true
        /// certain visuals may elect to disregard ShouldDraw. Derived classes
        /// should check if ShouldDraw is true before rendering, and if ShouldDraw
        /// is false, they are hidden.
        /// </summary>
        /// <value>ShouldDraw.</value>
        public bool IsVisible { get; set; }

        /// <summary>
        /// Gets if the visual should be rendered to the screen. It also checks
        /// if the parent is hidden.
        /// </summary>
        /// <value>ShouldDraw.</value>
        public virtual bool ShouldDraw
        {
            get
            {
                // Visibility is inherited. A visual draws only if it is visible itself and its
                // parent, when present, also reports ShouldDraw.
                return IsVisible && (Parent == null || Parent.ShouldDraw);
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Visual"/> base class.
        /// </summary>
        public Visual()
            :
            base()
        {
            IsVisible = true;
            Parent = null;

            // IDs are taken in construction order and the counter is never reset here. The counter
            // is public, though, so code that changes it affects later IDs.
            VisualID = visualID++;

            // Create all animatable properties.
            color = new AnimatableProperty<Color>(Color.White);
            opacity = new AnimatableProperty<float>(1.0f);
        }

        /// <summary>
        /// The lookup is case-sensitive. It returns null for an unknown name, and also when T does
        /// not match the property's value type; for example, "Opacity" requested as Color yields
        /// null.
        /// </summary>
        protected virtual IAnimatableProperty<T> GetAnimatableProperty<T>(string Name)
        {
            IAnimatableProperty<T> result = null;
            switch (Name)
            {
                case "Color":
                    result = color as IAnimatableProperty<T>;
                    break;

                case "Opacity":
                    result = opacity as IAnimatableProperty<T>;
                    break;
            }

            return result;
        }
        /// <summary>
        /// Internal procedure to set the parent of this visual.
        /// </summary>
        internal void SetParent(IView Parent)
        {
            this.Parent = Parent;
        }

        /// <summary>
        /// This forwards to the virtual method so that derived overrides also apply when called
        /// through the interface.
        /// </summary>
        IAnimatableProperty<T> IAnimatableObject.GetAnimatableProperty<T>(string Name)
        {
            return GetAnimatableProperty<T>(Name);
        }
    }

    /// <summary>
    /// A 3D visual primitive, that is drawable and composited with other 3D visuals.
    /// This class extends Visual.
    /// </summary>
    public abstract class Visual3D : Visual
    {
        /// <summary>
        /// This is rebuilt from rotation and position whenever either of them changes.
        /// </summary>
        Matrix _transform = Matrix.Identity;
        public event EventHandler<EventArgs> PositionChanged;
        /// <summary>
        /// The default highlight is opaque yellow.
        /// </summary>
        private Color _highlightColor = Color.FromNonPremultiplied(255, 255, 0, 255);

        /// <summary>
        /// Gets or sets the depth stencil state. By default, this is set to 
        /// a depth buffer enabled state, however theoretically any depth stencil
        /// state can be used or set to accomplish whatever render target effects
        /// are being achieved.
        /// </summary>
        /// <value>The state of the depth stencil.</value>
        public DepthStencilState DepthStencilState { get; set; }
        /// <summary>
        /// Gets the transformation from world space to object local space.
        /// </summary>
        /// <value>Transform.</value>
        public Matrix Transform { get { return _transform; } }

        private AnimatableProperty<Vector3> position;
        private AnimatableProperty<Quaternion> rotation;
        private AnimatableProperty<float> saturation;
        /// <summary>
        /// Gets or sets the position of the visual. Note that all derived visuals
        /// render with this position as the center of the object.
        /// </summary>
        /// <value>Position.</value>
        public Vector3 Position { get { return position.Value; } set { position.Value = value; } }

        /// <summary>
        /// Gets or sets the rotation of the object, around its center.
        /// </summary>
        /// <value>Rotation.</value>
        public Quaternion Rotation { get { return rotation.Value; } set { rotation.Value = value; } }

        /// <summary>
        /// Gets or sets the saturation of the object, from grey to where colors
        /// are most pure. This is a percentage, where 0.0 is pure grayscale,
        /// and 1.0 is pure color.
        /// </summary>
        /// <value>Saturation.</value>
        public float Saturation { get { return saturation.Value; } set { saturation.Value = value; } }

        /// <summary>
        /// Gets the bounding sphere in world space. It is recomputed
        /// whenever the position or rotation of the visual changes.
        /// 
        /// This is so that we are able to tell if this visual exists within
        /// a particular frustum. Usually the dimensions of the BoundingSphere
        /// are estimated. Derived classes should update this as appropriate.
        /// </summary>
        /// <value>The bounding sphere.</value>
        public BoundingSphere BoundingSphere { get; protected set; }

        bool _isHighlighted;
        /// <summary>
        /// Gets or sets if the visual is to be highlighted, making it easy to tell
        /// if a visual has been selected or is being interacted with. How it is highlighted,
        /// by rendering a line drawn around the outside or being brighter, is up to the 
        /// specific 3D visual.
        /// </summary>
        public bool IsHighlighted
        {
            get { return _isHighlighted; }
            set
            {
                if (_isHighlighted != value)
                {
                    _isHighlighted = value;
                }
            }
        }
        /// <summary>
        /// Gets or sets the highlight color.
        /// </summary>
        public Color HighlightColor
        {
            get { return _highlightColor; }
            set
            {
                if (_highlightColor != value)
                {
                    _highlightColor = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets if the visual always appears on top of other visuals
        /// that have already been rendered.
        /// </summary>
        /// <value><c>true</c> if [always on top]; otherwise, <c>false</c>.</value>
        public bool AlwaysOnTop { get; set; }

        Matrix rotationMat = Matrix.Identity;
        Matrix posMat = Matrix.Identity;
        /// <summary>
        /// Constructor. Initializes all the values to the defaults.
        /// </summary>
        public Visual3D()
            : base()
        {
            AlwaysOnTop = false;
            // Each visual gets its own DepthStencilState instance, with depth testing enabled.
            DepthStencilState = new DepthStencilState() { DepthBufferEnable = true };

            position = new AnimatableProperty<Vector3>(Vector3.Zero);
            rotation = new AnimatableProperty<Quaternion>(Quaternion.Identity);
            saturation = new AnimatableProperty<float>(1.0f);
            // The bounds are a zero-radius sphere at the origin until the first recompute.
            BoundingSphere = new BoundingSphere(Vector3.Zero, 0.0f);
            // Only position and rotation changes rebuild the transform and bounds. The initial
            // values raise no event, but identity rotation at zero position already matches the
            // Identity transform.
            position.ValueChanged += new EventHandler<EventArgs>(position_ValueChanged);
            rotation.ValueChanged += new EventHandler<EventArgs>(rotation_ValueChanged);
        }

        /// <summary>
        /// Handles the ValueChanged event of the rotation control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        void rotation_ValueChanged(object sender, EventArgs e)
        {
            // The transform must be rebuilt before the bounds, because ModelVisual's
            // UpdateBoundingGeometry reads Transform.
            UpdateTransform();
            UpdateBoundingGeometry();
        }

        /// <summary>
        /// Handles the ValueChanged event of the Position control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        void position_ValueChanged(object sender, EventArgs e)
        {
            UpdateTransform();
            UpdateBoundingGeometry();

            // The event is raised after the transform and bounds are updated, so handlers see the
            // new values. Rotation changes do not raise it.
            if (PositionChanged != null)
                PositionChanged(this, EventArgs.Empty);
        }
        /// <summary>
        /// Updates the transform for the visual given the position and rotation.
        /// </summary>
        private void UpdateTransform()
        {
            Quaternion r = rotation.Value;
            Matrix.CreateFromQuaternion(ref r, out rotationMat);
            Vector3 v = position.Value;
            Matrix.CreateTranslation(ref v, out posMat);
            // XNA uses row vectors, so rotationMat times posMat rotates about the local origin
            // first and then translates. For example, position (10,0,0) with a 90 degree rotation
            // about Y moves local (1,0,0) to (10,0,-1).
            Matrix.Multiply(ref rotationMat, ref posMat, out _transform);
        }

        /// <summary>
        /// Updates the object bounds given new geometry attributes, like the position of
        /// the object, or the rotation of the object, since the bound attribute of
        /// the visual are computed in world space. World space coordinates are computed in the 
        /// BoundingSphere, and so can be used to perform intersections if necessary.
        /// Since this computation can be costly (it involves matrix transformations,
        /// and it may be computed a lot) it is only performed whenever the position
        /// or rotation is changed.
        /// </summary>
        protected abstract void UpdateBoundingGeometry();

        protected override IAnimatableProperty<T> GetAnimatableProperty<T>(string Name)
        {
            // Base names are checked first, so a derived class cannot take over "Color" or
            // "Opacity".
            var result = base.GetAnimatableProperty<T>(Name);
            if (result == null)
            {
                switch (Name)
                {
                    case "Position":
                        result = position as IAnimatableProperty<T>;
                        break;
                    case "Rotation":
                        result = rotation as IAnimatableProperty<T>;
                        break;
                    case "Saturation":
                        result = saturation as IAnimatableProperty<T>;
                        break;
                }
            }
            return result;
        }

        /// <summary>
        /// Draws the visual, with the specified camera. Please check if ShouldDraw is
        /// true before attempting to draw, as the object should not be drawn otherwise.
        /// </summary>
        /// <param name="Camera">Camera.</param>
        public abstract void Draw(GameTime GameTime, Camera Camera);
    }

    /// <summary>
    /// A common visual base class that supports rendering 3D models.
    /// </summary>
    public class ModelVisual : Visual3D
    {
        bool _useCellShading;
        bool _texturesEnabled;
        /// <summary>
        /// Gets or sets if cell shading effect is enabled.
        /// </summary>
        public bool UseCellShading
        {
            get { return _useCellShading; }
            set
            {
                if (_useCellShading != value)
                {
                    _useCellShading = value;
                }
            }
        }
        /// <summary>
        /// Gets or sets if the textures are enabled for rendering
        /// the model.
        /// </summary>
        public bool TexturesEnabled
        {
            get { return _texturesEnabled; }
            set
            {
                if (_texturesEnabled != value)
                {
                    _texturesEnabled = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets if flat shading is turned on.
        /// </summary>
        /// <value><c>true</c> if [use flat shading]; otherwise, <c>false</c>.</value>
        public bool UseFlatShading { get; set; }

        /// <summary>
        /// Gets or sets the spectral power of the specular reflection for the model. This is
        /// defaulted to 20.0f, unless otherwise configured.
        /// </summary>
        public float SpecularPower { get; set; }

        /// <summary>
        /// Gets or sets the specular intensity. This is defaulted to 0 if not configured.
        /// </summary>
        public float SpecularIntensity { get; set; }

        Model model;
        /// <summary>
        /// Gets or sets the model. Mesh parts using a BasicEffect are not drawn;
        /// a custom effect is required.
        /// </summary>
        /// <value>The model.</value>
        public Model Model
        {
            get
            {
                return model;
            }

            set
            {
                if (model != value)
                {
                    model = value;
                    if (model != null)
                    {
                        // The array is sized to the bone count. Setting Model to null keeps the
                        // old array, which goes unused because the bounds and Draw both skip a
                        // null model.
                        transforms = new Matrix[model.Bones.Count];
                    }
                    // Bounds are recomputed here because a model change does not fire the position
                    // or rotation handlers.
                    UpdateBoundingGeometry();
                }
            }
        }

        Matrix[] transforms;
        /// <summary>
        /// Initializes a new instance of the <see cref="ModelVisual"/> class.
        /// </summary>
        public ModelVisual() : base()
        {
            // Model is already null, so this setter does nothing here. The explicit
            // UpdateBoundingGeometry call below sets the initial bounds.
            Model = null;
            TexturesEnabled = true;
            UseFlatShading = false;
            UseCellShading = false;

            this.SpecularPower = 20f;
            this.SpecularIntensity = 0f;
            UpdateBoundingGeometry();
        }
        /// <summary>
        /// Updates the object bounds given new geometry attributes, like the position of
        /// the object, or the rotation of the object, since the bound attribute of
        /// the visual are computed in world space. World space coordinates are computed in the 
        /// BoundingSphere, and so can be used to perform intersections if necessary.
        /// Since this computation can be costly (it involves matrix transformations,
        /// and it may be computed a lot) it is only performed whenever the position
        /// or rotation is changed.
        /// </summary>
        protected override void UpdateBoundingGeometry()
        {
            // Merging starts from a zero-radius sphere at the origin, so the merged bounds always
            // contain the model-space origin.
            BoundingSphere = new BoundingSphere(Vector3.Zero, 0.0f);
            if (Model != null)
            {
                // Bone transforms move each mesh's sphere into model space before the spheres are
                // merged.
                Model.CopyAbsoluteBoneTransformsTo(transforms);
                // Find the bounds for each mesh in the transformed mesh.
                foreach (ModelMesh mesh in Model.Meshes)
                {
                    BoundingSphere upd = mesh.BoundingSphere.Transform(transforms[mesh.ParentBone.Index]);
                    BoundingBox.CreateFromSphere(upd);
                    BoundingSphere = BoundingSphere.CreateMerged(BoundingSphere, upd);
                }
            }
            
            // now transform the resulting BoundingSphere into world space.
            BoundingSphere = BoundingSphere.Transform(Transform);
        }

        Matrix worldMatrix = Matrix.Identity;
        /// <summary>
        /// Draws the specified model.
        /// </summary>
        /// <param name="Camera">The camera.</param>
        public override void Draw(GameTime GameTime, Camera Camera)
        {
            // An opacity of zero or less skips drawing entirely, including the debug bounds.
            if (Model != null && Opacity > 0.0f)
            {
                // The per-bone matrices are refreshed on every draw, so bone changes since the
                // last bounds update are picked up.
                Model.CopyAbsoluteBoneTransformsTo(transforms);

                // Draw the model. A model can have multiple meshes, so loop.

                for (int i = 0; i < Model.Meshes.Count; i++)
                {

                    ModelMesh mesh = Model.Meshes[i];

                    // This is where the mesh orientation is set, as well 

                    // as our camera and projection.

                    // Mesh parts using the default BasicEffect are skipped; only
                    // custom effects are rendered.
                    for (int j = 0; j < mesh.MeshParts.Count; j++)
                    {
                        ModelMeshPart part = mesh.MeshParts[j];
                        Effect effect = part.Effect;
                        // Only parts with a non-BasicEffect effect are drawn, and the named
                        // parameters below are set on those effects.
                        if (!(effect is BasicEffect))
                        {

                            Matrix upd = transforms[mesh.ParentBone.Index];
                            Matrix transform = Transform;
                            // The world matrix is the bone transform followed by the visual's
                            // rotation and translation.
                            Matrix.Multiply(ref upd, ref transform, out worldMatrix);

                            MotiveUtil.GetEffectParameter(effect, "World").SetValue(worldMatrix);
                            MotiveUtil.GetEffectParameter(effect, "View").SetValue(Camera.View);
                            MotiveUtil.GetEffectParameter(effect, "Projection").SetValue(Camera.Projection);

                            // These are optional effect parameters
                            // for the default Game Effect.
                            MotiveUtil.GetEffectParameter(effect, "Opacity").SetValue(Opacity);
                            MotiveUtil.GetEffectParameter(effect, "Color").SetValue(Color.ToVector3());
                            MotiveUtil.GetEffectParameter(effect, "Saturation").SetValue(Saturation);
                            // The highlight flag is passed to the effect as a float, 1 or 0.
                            MotiveUtil.GetEffectParameter(effect, "IsHighlighted").SetValue(IsHighlighted ? 1f : 0f);
                            // HighlightColor is only set while highlighted. Otherwise the effect
                            // keeps whatever value it last had.
                            if (IsHighlighted)
                            {
                                MotiveUtil.GetEffectParameter(effect, "HighlightColor").SetValue(HighlightColor.ToVector3());
                            }
                            MotiveUtil.GetEffectParameter(effect, "CameraPosition").SetValue(Camera.Position);
                            MotiveUtil.GetEffectParameter(effect, "CameraDirection").SetValue(Camera.LookAt);

                            // A null PickID writes Vector4.Zero, so an ID set by an earlier draw
                            // with the same effect is not left in place.
                            if (PickID != null)
                                MotiveUtil.GetEffectParameter(effect, "PickID").SetValue(PickID.Value.ToVector4());
                            else
                                MotiveUtil.GetEffectParameter(effect, "PickID").SetValue(Vector4.Zero);

                             
                            for (int t = 0; t < effect.CurrentTechnique.Passes.Count; t++)
                            {
                                // Each pass is applied and then draws the same mesh part again.
                                effect.CurrentTechnique.Passes[t].Apply();
                                
                                GameBase.GraphicsDevice.SetVertexBuffer(part.VertexBuffer);
                                GameBase.GraphicsDevice.Indices = part.IndexBuffer;
                                // NOTE: Because we are using MeshParts, this does not look up
                                // a single index buffer, but is actually an offset into one
                                // (to make it more memory and bus efficient)
                                GameBase.GraphicsDevice.DrawIndexedPrimitives(
                                      PrimitiveType.TriangleList,
                                      part.VertexOffset,
                                      0,
                                      part.NumVertices,
                                      part.StartIndex,
                                      part.PrimitiveCount);
                            }
                        }
                    }
                }
                // Debug bounds are drawn once per visual, after all meshes, and only when the
                // model itself was drawn.
                DebugRenderer.RenderBounds(BoundingSphere, Camera, Color.LightGray);
            }
        }
    }
}
