/*
 * A screen that shows a supplied vertical tab control by adding it to the foreground layer, while
 * the game and background music name pass straight to the base Screen.
 */
using Microsoft.Xna.Framework;
using AlreVan.GameCommon;
using Microsoft.Xna.Framework.Graphics;

namespace AlreVan.GameCommon.Dialogs
{
    public class VerticalTabControlScreen<TGameData, TGameSettings, TPlayerData> : Screen<TGameData, TGameSettings, TPlayerData>
        where TGameData : IGameData<TGameSettings, TPlayerData>, new()
        where TGameSettings : IGameSettings, new()
        where TPlayerData : IPlayerData, new()
    {
        private VerticalTabControlView tabView;
        
        public VerticalTabControlScreen(Game<TGameData, TGameSettings, TPlayerData> game, VerticalTabControlView tabControl, string bgMusic)
            : base(game, bgMusic)
        {
            ForegroundLayer.AddView(tabControl);
            tabView = tabControl;
        }
        /// <summary>
        /// Only forwards to the base update, so no tab-specific work is done here each frame.
        /// </summary>
        public override void UpdateInternal(GameTime gameTime)
        {
            base.UpdateInternal(gameTime);
        }
    }
}
