/*
 * Declares a callback that takes a logical gamer index; IGameLobbyView.JoinAction has this type.
 */
namespace AlreVan.GameCommon.Screens
{
    public delegate void GamerAction(LogicalGamerIndex lgi);
}
