/*
 * Defines a player's controller and data, and whether the player is local, human, or both.
 */
namespace AlreVan.GameCommon
{
    public interface IPlayer
    {
        IPlayerController Controller { get; set; }
		IPlayerData Data { get; }
        bool IsLocal { get; }
		bool IsHuman { get; }

        bool IsLocalHuman { get; }
	}
}
