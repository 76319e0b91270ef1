namespace AlreVan.GameCommon
{
	/// <summary>
	/// Interface provides a default implementation of IPlayer.
	/// 
	/// TPlayerData is the actual PlayerData implementation for the controller.
	/// This allows the Player to reference the PlayerData without any
	/// Boxing/Casting
	/// </summary>
	public interface IPlayer<TPlayerData>
        : IPlayer
        where TPlayerData : IPlayerData, new()
	{
        /// <summary>
        /// Each new member hides its IPlayer counterpart. Implementations provide both, one for
        /// typed callers and one for untyped callers.
        /// </summary>
        new IPlayerController<TPlayerData> Controller { get; set; }
        new TPlayerData Data { get; }
        new bool IsLocal { get; }
        new bool IsHuman { get; }
        new bool IsLocalHuman { get; }

        /// <summary>
        /// Only the second overload passes a presenceValue.
        /// </summary>
        void SetGamerPresence(Microsoft.Xna.Framework.Steam.GamerServices.GamerPresenceMode presenceMode);
        void SetGamerPresence(Microsoft.Xna.Framework.Steam.GamerServices.GamerPresenceMode presenceMode, int presenceValue);
    }
}
