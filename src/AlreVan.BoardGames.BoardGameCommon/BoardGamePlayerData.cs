/*
 * Marker base that joins the shared PlayerData type to IBoardGamePlayerData, so board-game code
 * can constrain on one type; it adds no members.
 */
using AlreVan.GameCommon;

namespace AlreVan.BoardGames.BoardGameCommon
{
    public abstract class BoardGamePlayerData<TPlayerData, TPlayerArmyType> : PlayerData<TPlayerData, TPlayerArmyType>, IBoardGamePlayerData
        where TPlayerData : PlayerData<TPlayerData, TPlayerArmyType>, IFactoryCreatable<TPlayerData>, new()
        where TPlayerArmyType : PlayerArmyType
    {

    }
}
