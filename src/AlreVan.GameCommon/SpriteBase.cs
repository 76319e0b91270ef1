using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using AlreVan.GameCommon.Animations;

namespace AlreVan.GameCommon
{
    /// <summary>
    /// The common base of all 2D sprites. Sprites are laid out in the virtual
    /// field of <see cref="GameBase.TargetScreenSize"/>, relative to their parent view,
    /// and scaled to the output size when drawn.
    /// </summary>
    public abstract class SpriteBase : Visual, ISprite
    {
        /// <summary>A 1x1 white texture, shared by the sprites that draw plain colors.</summary>
        private static Texture2D singleWhitePixel;

        /// <summary>
        /// Held as animatable properties so GetAnimatableProperty can hand them to animations by
        /// name.
        /// </summary>
        private AnimatableProperty<Vector2> position;
        private AnimatableProperty<Vector2> scale;
        private AnimatableProperty<float> rotation;

        /// <summary>
        /// Gets a 1x1 white texture, created on first use on <see cref="GameBase.GraphicsDevice"/>.
        /// </summary>
        public static Texture2D SingleWhitePixel
        {
            get
            {
                // Created lazily on GameBase.GraphicsDevice, which must exist by then, and
                // recreated if the old texture was disposed.
                if (singleWhitePixel == null || singleWhitePixel.IsDisposed)
                {
                    singleWhitePixel = new Texture2D(GameBase.GraphicsDevice, 1, 1);
                    singleWhitePixel.SetData(new Color[] { Color.White });
                }
                return singleWhitePixel;
            }
        }

        /// <inheritdoc/>
        public bool IncludeInBounds { get; set; }

        /// <summary>
        /// Gets or sets the position of the sprite, relative to its parent view.
        /// </summary>
        public Vector2 Position { get { return position.Value; } set { position.Value = value; } }

        /// <summary>
        /// Gets or sets the scale of the sprite. A negative component flips the sprite.
        /// </summary>
        public Vector2 Scale { get { return scale.Value; } set { scale.Value = value; } }

        /// <summary>
        /// Gets or sets the origin of the sprite, as a fraction of its width and height.
        /// </summary>
        public Vector2 Origin { get; set; }

        /// <summary>
        /// Gets or sets the rotation of the sprite, in radians, around its origin.
        /// </summary>
        public float Rotation { get { return rotation.Value; } set { rotation.Value = value; } }

        /// <inheritdoc/>
        public int ZIndex { get; set; }

        /// <inheritdoc/>
        public abstract float Width { get; }

        /// <inheritdoc/>
        public abstract float Height { get; }

        /// <summary>
        /// Gets the position of the sprite in the virtual screen field: its position
        /// added to the screen position of its parent view.
        /// </summary>
        public Vector2 ScreenPosition
        {
            get
            {
                if (Parent != null)
                {
                    // Adds up positions through the whole parent chain, because the parent's
                    // ScreenPosition includes its own parents.
                    return Parent.ScreenPosition + Position;
                }
                return Position;
            }
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        protected SpriteBase()
        {
            IncludeInBounds = true;
            Origin = Vector2.Zero;
            ZIndex = 0;
            // Defaults are the identity: no offset, unit scale and no rotation.
            position = new AnimatableProperty<Vector2>(Vector2.Zero);
            scale = new AnimatableProperty<Vector2>(Vector2.One);
            rotation = new AnimatableProperty<float>(0.0f);
        }

        /// <inheritdoc/>
        public abstract void Draw(GameTime GameTime, SpriteBatch SpriteBatch);

        /// <inheritdoc/>
        protected override IAnimatableProperty<T> GetAnimatableProperty<T>(string Name)
        {
            // Names known to the base class take priority. The `as` yields null when T does not
            // match, e.g. asking for "Rotation" as Vector2.
            var result = base.GetAnimatableProperty<T>(Name);
            if (result == null)
            {
                switch (Name)
                {
                    case "Position":
                        result = position as IAnimatableProperty<T>;
                        break;
                    case "Scale":
                        result = scale as IAnimatableProperty<T>;
                        break;
                    case "Rotation":
                        result = rotation as IAnimatableProperty<T>;
                        break;
                }
            }
            return result;
        }

        #region Scaling from the virtual field to the output

        /// <summary>
        /// Gets the factor from the virtual screen field (<see cref="GameBase.TargetScreenSize"/>)
        /// to the render targets, which are as wide as the back buffer.
        /// </summary>
        protected static float OutputScale
        {
            // Uses width only, so both axes get the same factor. For example, 1920 output over a
            // 1280 target gives 1.5.
            get { return GameBase.OutputWidth / (float)GameBase.TargetScreenSize.Width; }
        }

        /// <summary>
        /// Converts a position in the virtual screen field to a position on the render target.
        /// </summary>
        protected static Vector2 ScalePosition(Vector2 Position)
        {
            return Position * OutputScale;
        }

        /// <summary>
        /// Converts a sprite scale into the scale to draw with on the render target.
        /// </summary>
        protected static Vector2 ScaleScale(Vector2 Scale)
        {
            return Scale * OutputScale;
        }

        /// <summary>
        /// Converts a rectangle in the virtual screen field to a rectangle on the render target.
        /// </summary>
        protected static Rectangle ScaleRectangle(Rectangle Rectangle)
        {
            float outputScale = OutputScale;
            // Rounds the edges rather than the size, so neighbouring rectangles share an edge
            // without gaps. At 1.5, X=0,W=1 ends at 2, and X=1 starts at 2.
            int left = (int)Math.Round(Rectangle.X * outputScale);
            int top = (int)Math.Round(Rectangle.Y * outputScale);
            int right = (int)Math.Round((Rectangle.X + Rectangle.Width) * outputScale);
            int bottom = (int)Math.Round((Rectangle.Y + Rectangle.Height) * outputScale);
            return new Rectangle(left, top, right - left, bottom - top);
        }

        /// <summary>
        /// Converts a line thickness in the virtual screen field to pixels on the render target.
        /// </summary>
        protected static int ScaleLineHeight(int LineHeight)
        {
            // Can round to 0 for thin lines at small scales, e.g. 1 at 0.4. Callers that must show
            // a line clamp it themselves.
            return (int)Math.Round(LineHeight * OutputScale);
        }

        #endregion
    }
}
