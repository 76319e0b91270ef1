namespace AlreVan.GameCommon
{
    using System;

    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Graphics;

    /// <summary>
    /// Draws debugging aids (the title safe area, bounding spheres) while it is enabled; code also
    /// checks Enabled to turn on its own debug output and keys.
    /// </summary>
    public static class DebugRenderer
    {
        /// <summary>
        /// Each circle is split into this many line segments.
        /// </summary>
        private const int SPHERE_SEGMENTS = 32;

        private static SpriteBatch _spriteBatch;
        private static Texture2D _whitePixel;
        private static BasicEffect _lineEffect;
        /// <summary>
        /// One more vertex than segments: the last repeats the first to close the circle. The array
        /// is reused for all three circles.
        /// </summary>
        private static VertexPositionColor[] _circle = new VertexPositionColor[SPHERE_SEGMENTS + 1];

        /// <summary>
        /// Whether debugging aids are drawn and debug behaviour is turned on.
        /// </summary>
        public static bool Enabled { get; set; }

        /// <summary>
        /// Outlines the title safe area on the current render target (the game's screen buffer).
        /// </summary>
        public static void RenderTitleSafe()
        {
            // While disabled, nothing is drawn and no graphics objects are created.
            if (!Enabled)
                return;

            GraphicsDevice device = GameBase.GraphicsDevice;
            // Made on the first enabled call against the device of that moment, then kept.
            if (_spriteBatch == null)
            {
                _spriteBatch = new SpriteBatch(device);
                _whitePixel = new Texture2D(device, 1, 1);
                // A 1x1 white texture, tinted by the Draw colour, fills solid rectangles.
                _whitePixel.SetData(new Color[] { Color.White });
            }

            // Title safe area is in layout coordinates; the screen buffer is OutputWidth x OutputHeight.
            Rectangle safe = MotiveUtil.GetTitleSafeArea_WithWindowsScaling();
            // Example: a layout width of 1280 and an output width of 1920 give 1.5, so a safe-area
            // X of 64 becomes 96. The width ratio is applied to both axes.
            float scale = (float)GameBase.OutputWidth / GameBase.TargetScreenSize.Width;
            // Each value is truncated toward zero.
            Rectangle area = new Rectangle((int)(safe.X * scale), (int)(safe.Y * scale), (int)(safe.Width * scale), (int)(safe.Height * scale));
            const int thickness = 2;

            _spriteBatch.Begin();
            // Four bars of thickness px, drawn inside the area: top, bottom, left, right.
            _spriteBatch.Draw(_whitePixel, new Rectangle(area.X, area.Y, area.Width, thickness), Color.Red);
            _spriteBatch.Draw(_whitePixel, new Rectangle(area.X, area.Bottom - thickness, area.Width, thickness), Color.Red);
            _spriteBatch.Draw(_whitePixel, new Rectangle(area.X, area.Y, thickness, area.Height), Color.Red);
            _spriteBatch.Draw(_whitePixel, new Rectangle(area.Right - thickness, area.Y, thickness, area.Height), Color.Red);
            _spriteBatch.End();
        }

        /// <summary>
        /// Draws a bounding sphere as three circles, one around each axis.
        /// </summary>
        public static void RenderBounds(BoundingSphere sphere, Camera camera, Color color)
        {
            if (!Enabled)
                return;

            GraphicsDevice device = GameBase.GraphicsDevice;
            if (_lineEffect == null)
            {
                _lineEffect = new BasicEffect(device);
                _lineEffect.VertexColorEnabled = true;
            }
            // Set on every call so the current camera is used.
            _lineEffect.World = Matrix.Identity;
            _lineEffect.View = camera.View;
            _lineEffect.Projection = camera.Projection;

            for (int axis = 0; axis < 3; axis++)
            {
                for (int i = 0; i <= SPHERE_SEGMENTS; i++)
                {
                    // At i == SPHERE_SEGMENTS the angle is 2π, the same point as i == 0, which
                    // closes the strip.
                    float angle = MathHelper.TwoPi * i / SPHERE_SEGMENTS;
                    float a = (float)Math.Cos(angle) * sphere.Radius;
                    float b = (float)Math.Sin(angle) * sphere.Radius;
                    // Axis 0 draws in the XY plane, 1 in XZ, 2 in YZ.
                    Vector3 offset = axis == 0 ? new Vector3(a, b, 0) : (axis == 1 ? new Vector3(a, 0, b) : new Vector3(0, a, b));
                    _circle[i] = new VertexPositionColor(sphere.Center + offset, color);
                }

                for (int p = 0; p < _lineEffect.CurrentTechnique.Passes.Count; p++)
                {
                    _lineEffect.CurrentTechnique.Passes[p].Apply();
                    // A LineStrip of SPHERE_SEGMENTS lines uses SPHERE_SEGMENTS + 1 vertices.
                    device.DrawUserPrimitives(PrimitiveType.LineStrip, _circle, 0, SPHERE_SEGMENTS);
                }
            }
        }
    }
}
