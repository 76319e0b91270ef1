using System;
using Microsoft.Xna.Framework.Steam.GamerServices;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework;

namespace AlreVan.GameCommon.SplashScreens
{
    /// <summary>
    /// Shows one texture for a fixed time, fading it in and out when the time allows, then calls
    /// SplashIsDone.
    /// </summary>
    public class TimedTextureSplashScreen<TGameData, TGameSettings, TPlayerData> : SplashScreen<TGameData, TGameSettings, TPlayerData>
		where TGameData : IGameData<TGameSettings, TPlayerData>, new()
		where TGameSettings : IGameSettings, new()
        where TPlayerData : IPlayerData, new()
	{
        SimpleTextureView _backgroundImageView;

        public double TotalDurationInMilliseconds { get; set; }
        public double RemainingMilliseconds { get; set; }

        public TimedTextureSplashScreen(Game<TGameData, TGameSettings, TPlayerData> game, string backgroundImage, string backgroundMusic,
            ScreenIdentifier nextScreenIdentifier,
            Color backgroundColor,
            double durationInMilliseconds)
            : base(game, backgroundImage, backgroundMusic, nextScreenIdentifier)
        {
            this.BackgroundColor = backgroundColor;

            // load the background image
            _backgroundImageView = new SimpleTextureView(backgroundImage);
            this.ForegroundLayer.AddView(_backgroundImageView);

            // do the math
            TotalDurationInMilliseconds = durationInMilliseconds;
            // The countdown starts full, so the first update begins the fade-in from zero.
            RemainingMilliseconds = this.TotalDurationInMilliseconds;
        }

        protected override void OnEnabledChanged(object sender, EventArgs args)
        {
            // Re-enabling the screen restarts the countdown, so the splash runs its whole duration
            // again.
            base.OnEnabledChanged(sender, args);

            // Set RemainingMilliseconds
            if (this.Enabled)
                this.RemainingMilliseconds = this.TotalDurationInMilliseconds;
        }

        public override void UpdateInternal(GameTime gameTime)
        {
            base.UpdateInternal(gameTime);
            
            // We don't really get any input here.  We're just updating the RemainingMilliseconds.
            // Don't update if the guide is visible.
            if (GuideUtil.IsVisible == false)
            {
                // Decrement RemainingMilliseconds
                if (RemainingMilliseconds > 0)
                {
                    // Stops while the guide is visible. This can overshoot below zero; once it is
                    // at or below zero, SplashIsDone runs on every later update.
                    RemainingMilliseconds -= gameTime.ElapsedGameTime.TotalMilliseconds;

                    // Update the opacity of the background image.
                    _backgroundImageView.SetOpacity(GetOpacity());
                }
                else
                {
                    SplashIsDone();
                }
            }
        }

        private float GetOpacity()
        {
            // All opaque by default.
            float opacity = 1.0f;

            // Let's do opacity stuff if we've got a longer display time.
            if (this.TotalDurationInMilliseconds > 2000)
            {
                // In the beginning (1000ms), ramp up.
                if (this.TotalDurationInMilliseconds - this.RemainingMilliseconds <= 1000)
                {
                    // Fade-in over the first second, e.g. total 5000 with 300 elapsed gives 0.3.
                    // Durations of 2000 or less stay fully opaque.
                    opacity = ((float)this.TotalDurationInMilliseconds - (float)this.RemainingMilliseconds) / 1000;
                }
                // Do the same at the end.
                else if (this.RemainingMilliseconds <= 1000)
                {
                    // Fade-out over the last second, e.g. 250 remaining gives 0.25.
                    opacity = (float)this.RemainingMilliseconds / 1000;
                }
            }

            return opacity;
        }
    }
}
