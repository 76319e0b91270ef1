namespace AlreVan.GameCommon.Lobbies
{
    public class LobbyPlayerSlot_RemotePlayer
    {
    }
}
