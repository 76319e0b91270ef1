/*
 * Board-game specialization of GameScreen that adds no behaviour. It repeats the base type's
 * generic constraints and passes the game to the base constructor.
 */
using AlreVan.GameCommon;

namespace AlreVan.BoardGames.BoardGameCommon.Screens
{
    public class BoardGameScreen<TGameData, TGameSettings, TPlayerData> : GameScreen<TGameData, TGameSettings, TPlayerData> 
        where TGameData : IGameData<TGameSettings, TPlayerData>, new()
        where TGameSettings : IGameSettings, new() 
        where TPlayerData : IPlayerData, new()
    {
        public BoardGameScreen(GameCommon.Game<TGameData, TGameSettings, TPlayerData> Game) : base(Game)
        {

        }
    }
}
