/*
 * Animates a screen change by sliding the incoming screen's texture from one full screen away to
 * the origin. The slide lasts half a second with cubic ease-in-out. Start builds the animation and
 * passes this object to the animation manager, which drives Position through
 * GetAnimatableProperty; Finished is raised when the animation completes. Draw composes the old
 * and new screen textures into the screen buffer at the current Position each frame. It either
 * pushes the old screen away or leaves it under the new one.
 */
using System;
using AlreVan.GameCommon.Animations;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace AlreVan.GameCommon.Screens
{
    public class SlideTransition : IScreenTransitionStrategy, IAnimatableObject
    {
        public event EventHandler<System.EventArgs> Finished;
        public SlideDirection SlideDirection { get; set; }
        public SlideType SlideType { get; set; }
        private AnimatableProperty<Vector2> position;

        public SlideTransition()
        {
            // By default the new screen pushes the old one out to the left.
            this.SlideDirection = SlideDirection.Left;
            this.SlideType = SlideType.Push;
            position = new AnimatableProperty<Vector2>(Vector2.Zero);
        }

        public void Start()
        {
               var m = Factory<Vector2FromToByAnimation>.Create();
                m.TargetProperty = "Position";
                m.Duration = TimeSpan.FromMilliseconds(500);
                m.EasingFunction = new CubicEase() { Mode = EasingMode.EaseInOut };

                // The start point is one output width or height off the side opposite the named
                // direction. For example, Left begins at x = OutputWidth, so the new screen moves
                // leftwards into place.
                switch (this.SlideDirection)
                {
                    case SlideDirection.Left:
                        m.From = new Vector2(GameBase.OutputWidth, 0);
                        break;
                    case SlideDirection.Right:
                        m.From = new Vector2(-GameBase.OutputWidth, 0);
                        break;
                    case SlideDirection.Up:
                        m.From = new Vector2(0, GameBase.OutputHeight);
                        break;
                    case SlideDirection.Down:
                        m.From = new Vector2(0, -GameBase.OutputHeight);
                        break;
                }
                m.To = Vector2.Zero;
                m.FillBehavior = FillBehavior.Apply;

                var controller = GameBase.AnimationManager.StartAnimation(m, this);
                // Finished is raised from the animation's completion, so subscribers must attach
                // before the animation ends.
                controller.Completed += (object sender, EventArgs e) =>
                    {
                        if (Finished != null)
                        {
                            Finished(this, EventArgs.Empty);
                        }
                    };
             }

        public void Draw(Texture2D oldTexture, Texture2D newTexture, SpriteBatch spriteBatch)
        {
            GameBase.GraphicsDevice.SetRenderTarget(GameBase.ScreenBuffer);
            // Orange shows wherever neither texture covers the buffer.
            GameBase.GraphicsDevice.Clear(Color.Orange);
            spriteBatch.Begin(SpriteSortMode.Immediate, BlendState.AlphaBlend);   

            // Cover keeps the old screen fixed under the incoming one.
            if (this.SlideType == SlideType.Cover)
            {
                spriteBatch.Draw(oldTexture, Vector2.Zero, Color.White);
            }
            else
            {
                // Push keeps the old screen exactly one screen away from the new one. For Left the
                // old screen sits at Position.X - OutputWidth, moving from 0 when X = OutputWidth
                // to -OutputWidth when X reaches 0.
                switch (this.SlideDirection)
                {
                    case SlideDirection.Left:
                        spriteBatch.Draw(oldTexture, -new Vector2(GameBase.OutputWidth - this.Position.X, 0), Color.White);
                        break;
                    case SlideDirection.Right:
                        spriteBatch.Draw(oldTexture, new Vector2(this.Position.X + GameBase.OutputWidth, 0), Color.White);
                        break;
                    case SlideDirection.Up:
                        spriteBatch.Draw(oldTexture, -new Vector2(0, GameBase.OutputHeight - this.Position.Y), Color.White);
                        break;
                    case SlideDirection.Down:
                        spriteBatch.Draw(oldTexture, new Vector2(0, this.Position.Y + GameBase.OutputHeight), Color.White);
                        break;
                }
            }

            // The new screen is drawn last so it lands on top of the old one.
            spriteBatch.Draw(newTexture, this.Position, Color.White);

            spriteBatch.End();
        }
        #region IAnimatableObject Members

        public IAnimatableProperty<T> GetAnimatableProperty<T>(string propName)
        {
              IAnimatableProperty<T> result = null;

            // Only "Position" is exposed, and the as-cast yields null unless T is Vector2; any
            // other name also returns null.
            switch (propName)
            {
                case "Position":
                    result = position as IAnimatableProperty<T>;
                    break;
            }

            return result;
        }

        public Vector2 Position
        {
            get { return position.Value; }
            set { position.Value = value; }
        }

        #endregion
    }
}
