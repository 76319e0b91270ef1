/*
 * The activities a signed-in gamer's presence can announce, kept in GamerPresence.PresenceMode.
 */
namespace Microsoft.Xna.Framework.Steam.GamerServices
{
    public enum GamerPresenceMode
    {
        ConfiguringSettings,
        DifficultyEasy,
        DifficultyMedium,
        DifficultyHard,
        DifficultyExtreme,
        LocalVersus,
        OnlineVersus,
        TheMenus,
        WaitingForPlayers
    }
}
