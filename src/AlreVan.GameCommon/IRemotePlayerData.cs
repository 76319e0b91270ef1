using Microsoft.Xna.Framework.Steam.Net;

namespace AlreVan.GameCommon
{
    /// <summary>
    /// This is broken out into an interface because it is referenced from IPlayer, 
    /// which is also referenced by IGameData.
    /// 
    /// Actual implementation of an IPlayerData is stored in BasePlayerData.
    /// This avoids many many lines of declarations in every new game implementation
    /// </summary>
    public interface IRemotePlayerData : IPlayerData
    {
        /// <summary>
        /// The only thing this adds to IPlayerData is the NetworkGamer, and it is settable.
        /// </summary>
        NetworkGamer NetworkGamer { get; set; }
    }
}
