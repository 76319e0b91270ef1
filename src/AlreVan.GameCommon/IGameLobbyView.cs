/*
 * Defines a view that holds an untyped lobby object and a per-gamer join action.
 */
using AlreVan.GameCommon.Screens;

namespace AlreVan.GameCommon
{
    public interface IGameLobbyView : IView
    {
        object Lobby { get; set; }
        GamerAction JoinAction { get; set; }
    }
}
