using Microsoft.Xna.Framework.Steam;
using Microsoft.Xna.Framework.Steam.Net;

namespace AlreVan.GameCommon.Lobbies
{
    /// <summary>
    /// Lobby represents objects that establish the connection of gamers playing a game
    /// prior to a gameplay session of any specific game.
    /// 
    /// Implementations will connect gamers together via a peer to peer or centralized server
    /// model as defined by the actual implementations with the Lobby implementation.
    /// 
    /// A Lobby is limited to a finite number of gamers as seats to the game (which may or
    /// may not include computer controlled gamers.
    /// 
    /// Lobbies also act as the gamer listing mechanism for searching gamers based on some
    /// filter (possibly a no filter at all, nor some specified criteria as defined in
    /// the lobby implementation.
    /// 
    /// Lobby implementations should offer the ability to broadcast the availability of a
    /// new Lobby for gamers to join as well as exposing mechanisms for searching existing
    /// lobbies for gamers to join.
    /// </summary>
    public interface ILobby
    {
        /// <summary>
        /// GetSlot takes an index, and NumSlots is the count of slots to iterate over.
        /// </summary>
        int NumSlots { get; }

        LobbyPlayerSlot GetSlot(int index);

        /// <summary>
        /// MinPlayers and MaxPlayers can each be set on its own, independently of the other and of
        /// NumSlots.
        /// </summary>
        int MinPlayers { get; set; }
        int MaxPlayers { get; set; }
    }
}
