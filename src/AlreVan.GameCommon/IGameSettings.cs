/*
 * Defines game settings with a debug flag, a reset to defaults, and conversion to and from network
 * session properties.
 */
using Microsoft.Xna.Framework.Steam.Net;
namespace AlreVan.GameCommon
{
    public interface IGameSettings
    {
        bool IsDebug { get; }
        void RestoreDefaults();
        NetworkSessionProperties ToNetworkSessionProperties();
        void LoadFromNetworkSessionProperties(NetworkSessionProperties networkSessionProperties);
    }
}
