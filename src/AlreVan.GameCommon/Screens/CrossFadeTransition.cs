/*
 * Cross-fades between two screen textures. Start animates Opacity from 0 to 1 over 500 ms through
 * the animation manager and raises Finished when the controller completes. Draw writes both
 * textures into the screen buffer, weighting the old one by 1 - Opacity and the new one by
 * Opacity. GetAnimatableProperty is how the animation reaches the opacity value.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using AlreVan.GameCommon.Animations;
using AlreVan.GameCommon;
using System;


namespace AlreVan.GameCommon.Screens
{
	public class CrossFadeTransition : IScreenTransitionStrategy, IAnimatableObject
	{
		public float Opacity
		{
			get
			{
				return opacity.Value;
			}
			
			set
			{
				opacity.Value = value;
			}
		}
		
		AnimatableProperty<float> opacity;
		
		public CrossFadeTransition()
		{
			opacity = new AnimatableProperty<float>(0);
		}
		
		public void Start()
		{
			SingleFromToByAnimation animation = Factory<SingleFromToByAnimation>.Create();
			animation.TargetProperty = "Opacity";
			animation.Duration = TimeSpan.FromMilliseconds(500);
			animation.From = 0;
			animation.To = 1;
			animation.FillBehavior = FillBehavior.Apply;
			
			AnimationController controller = GameBase.AnimationManager.StartAnimation(animation, this);
			
			// Finished is raised from the controller's Completed event, so it fires only after the
			// full fade.
			controller.Completed += 
				delegate
				{
					if(Finished != null)
						Finished(this, EventArgs.Empty);
				};
		}
		
		public void Draw(Texture2D oldTexture, Texture2D newTexture, SpriteBatch spriteBatch)
		{
			GameBase.GraphicsDevice.SetRenderTarget(GameBase.ScreenBuffer);
			GameBase.GraphicsDevice.Clear(Color.Black);
			spriteBatch.Begin(SpriteSortMode.Immediate, BlendState.AlphaBlend);
			// At Opacity 0.25 the old texture is drawn with its color scaled by 0.75 and the new
			// one by 0.25.
			spriteBatch.Draw(oldTexture, Vector2.Zero, Color.White * (1 - Opacity));
			spriteBatch.Draw(newTexture, Vector2.Zero, Color.White * Opacity);
			spriteBatch.End();
		}
		
		public IAnimatableProperty<T> GetAnimatableProperty<T>(string propName)
		{
			IAnimatableProperty<T> prop = null;
			
			switch (propName)
			{
				case "Opacity":
					// Returns null if T isn't float, as with any other property name.
					prop = opacity as IAnimatableProperty<T>;
					break;
			}
			
			return prop;
		}
		
		public event EventHandler<EventArgs> Finished;
	}
}
