/*
 * A screen that plays background music through the base Screen and, when SplashIsDone is called,
 * writes the screen identifier given at construction into the game data as the next screen.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Steam.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace AlreVan.GameCommon
{
    public class SplashScreen<TGameData, TGameSettings, TPlayerData> : Screen<TGameData, TGameSettings, TPlayerData>
        where TGameData : IGameData<TGameSettings, TPlayerData>, new()
        where TGameSettings : IGameSettings, new()
        where TPlayerData : IPlayerData, new()
    {
        private ScreenIdentifier _nextScreenIdentifier;

        public SplashScreen(Game<TGameData, TGameSettings, TPlayerData> game, string backgroundImage, string backgroundMusic, ScreenIdentifier nextScreenIdentifier)
            : base(game, backgroundMusic)
        {
            _nextScreenIdentifier = nextScreenIdentifier;
        }

        /// <summary>
        /// Only records the next screen identifier in Game.Data; this method does not switch
        /// screens itself.
        /// </summary>
        protected void SplashIsDone()
        {
            var data = Game.Data;
            data.NextScreenIdentifier = _nextScreenIdentifier;
        }
    }
}
