/*
 * Cross-fades between two screen textures in two consecutive phases. Start runs two 1000 ms
 * animations on this object: OutOpacity goes from 1 to 0 immediately, and InOpacity goes from 0 to
 * 1 after a 1000 ms delay. The old screen therefore fades out during the first second and the new
 * one fades in during the second. The animations reach the two opacity fields by name through
 * GetAnimatableProperty, and Finished is raised when the fade-in completes. Draw renders both
 * textures into GameBase.ScreenBuffer at the current opacities.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using AlreVan.GameCommon.Animations;

namespace AlreVan.GameCommon.Screens
{
    public class FadeOutFadeInTransition : IScreenTransitionStrategy, IAnimatableObject
    {
		#region Events

		public event EventHandler<EventArgs> Finished;
		#endregion

		#region Private Members

		private AnimatableProperty<float> outOpacity;
		private AnimatableProperty<float> inOpacity;

		#endregion

		#region Properties

		/// <summary>
		/// Gets or sets the Opacity of the screen that's transitioning out.
		/// </summary>
		public float OutOpacity
		{
			get { return this.outOpacity.Value; }
			set { this.outOpacity.Value = value; }
		}
		
		/// <summary>
		/// Gets or sets the Opacity of the screen that's transitioning in.
		/// </summary>
		public float InOpacity
		{
			get { return this.inOpacity.Value; }
			set { this.inOpacity.Value = value; }
		}

        public Color OutScreenBg { get; set; }
        public Color InScreenBg { get; set; }
		#endregion

		#region Construction

		public FadeOutFadeInTransition()
        {
			// The initial values match the start of the fade, so drawing before Start shows only
			// the old screen.
			this.outOpacity = new AnimatableProperty<float>(1f);
			this.inOpacity = new AnimatableProperty<float>(0f);
            OutScreenBg = Color.Red;
            InScreenBg = Color.Red;
        }

		#endregion

		#region Transition

		public void Start()
        {
			SingleFromToByAnimation fadeOutAnimation = Factory<SingleFromToByAnimation>.Create();
			// TargetProperty strings must match the names in GetAnimatableProperty exactly, or the
			// lookup returns null.
			fadeOutAnimation.TargetProperty = "OutOpacity";
			fadeOutAnimation.Duration = TimeSpan.FromMilliseconds(1000);
			fadeOutAnimation.From = 1.0f;
			fadeOutAnimation.To = 0f;
			fadeOutAnimation.FillBehavior = FillBehavior.Apply;

			SingleFromToByAnimation fadeInAnimation = Factory<SingleFromToByAnimation>.Create();
			fadeInAnimation.TargetProperty = "InOpacity";
			fadeInAnimation.Duration = TimeSpan.FromMilliseconds(1000);
			fadeInAnimation.StartDelay = TimeSpan.FromMilliseconds(1000);
			fadeInAnimation.From = 0f;
			fadeInAnimation.To = 1.0f;
			fadeInAnimation.FillBehavior = FillBehavior.Apply;
			
			GameBase.AnimationManager.StartAnimation(fadeOutAnimation, this);
			AnimationController fadeInController = GameBase.AnimationManager.StartAnimation(fadeInAnimation, this);

			// Finished hangs only on the fade-in, which ends last, about 2000 ms after Start.
			fadeInController.Completed += ((sender, e) =>
				{
					if (this.Finished != null)
					{
						this.Finished(this, EventArgs.Empty);
					}
				});
        }

        /// <summary>
        /// The clear colour follows the phase. It uses OutScreenBg while the old screen is still
        /// visible, InScreenBg once only the new one is, and black when both opacities are zero.
        /// </summary>
        public void Draw(Texture2D oldTexture, Texture2D newTexture, SpriteBatch spriteBatch)
        {
            // Draw
			GameBase.GraphicsDevice.SetRenderTarget(GameBase.ScreenBuffer);

            // Clear the screen first!
            if (this.OutOpacity > 0)
                GameBase.GraphicsDevice.Clear(this.OutScreenBg);
            else if (this.InOpacity > 0)
                GameBase.GraphicsDevice.Clear(this.InScreenBg);
            else
            {
                GameBase.GraphicsDevice.Clear(Color.Black); // Clear is cheap. 
            }
				
            spriteBatch.Begin(SpriteSortMode.BackToFront, BlendState.AlphaBlend);

            // Draw the screen textures.
            spriteBatch.Draw(oldTexture, Vector2.Zero, Color.White * this.OutOpacity);
            // Multiplying White by an opacity scales all four channels. For example, 0.5 gives
            // roughly half-intensity, half-alpha white, which fades the texture under AlphaBlend's
            // premultiplied blending.
            spriteBatch.Draw(newTexture, Vector2.Zero, Color.White * this.InOpacity);

            spriteBatch.End();
        }
        #endregion

        #region IAnimatableObject
        /// <summary>
        /// Returns null for an unknown name, or when T is not float, because the as cast then
        /// fails.
        /// </summary>
        public IAnimatableProperty<T> GetAnimatableProperty<T>(string propName)
        {
            IAnimatableProperty<T> prop = null;

            switch (propName)
            {
                case "OutOpacity": prop = this.outOpacity as IAnimatableProperty<T>; break;
                case "InOpacity": prop = this.inOpacity as IAnimatableProperty<T>; break;
            }

            return prop;
        }
        #endregion
    }
}
