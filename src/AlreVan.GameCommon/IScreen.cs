using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
namespace AlreVan.GameCommon
{
    public interface IScreen
    {
        IGame Game { get; }

        Camera PrimaryCamera { get; }
        #region GameScreen Management
        bool Visible { get; set; }
        bool Enabled { get; set; }
        
        /// <summary>
        /// IdleUpdate and Update both take GameTime and are separate entry points for a screen.
        /// </summary>
        void IdleUpdate(GameTime gameTime);
        void Update(GameTime gameTime);
        void Draw(GameTime gameTime, SpriteBatch batch, RenderTarget2D screenTarget);
        #endregion

        #region Sounds
        void TakeOverPlayingSong(SoundEffectInstance cueToTakeOver);
        void PauseMusic();
        string GetBackgroundMusicName();
        SoundEffectInstance GetBackgroundMusic();
        void ClearBackgroundMusic();
        #endregion

        /// <summary>
        /// Its two arguments are what IDialogView exposes as ParentScreen and OpenedBy.
        /// </summary>
        void ShowDialog(IDialogView Dialog, LogicalGamerIndex LogicalGamerIndex);
        void Shutdown();
        void Resize();

        /// <summary>
        /// This was needed for the static bg screen because the gamertags but we don't create
        /// the drawables via the refbuffer (the controls like playerinfo are not retrieved by the
        /// gameData).  This method goes passes them again so we can change the font size.
        /// </summary>
        void RegisterControl(IControl Control);
        /// <summary>
        /// Counterpart of RegisterControl. Pass the same IControl to reverse the registration.
        /// </summary>
        void UnregisterControl(IControl Control);
    }
}
