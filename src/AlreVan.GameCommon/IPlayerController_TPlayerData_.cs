namespace AlreVan.GameCommon
{
	/// <summary>
	/// This interface provides a default implementation of
	/// IPlayerController.
	/// 
	/// TPlayerData might not be used by this class.  Generally, it is 
	/// the actual PlayerData implementation for the controller.  This allows
	/// the Controller to reference the PlayerData without boxing or downcasting
	/// </summary>
	public interface IPlayerController<TPlayerData>
        : IPlayerController
        where TPlayerData : IPlayerData, new()
	{
	    /// <summary>
	    /// Typed player, reachable without casting.
	    /// </summary>
	    IPlayer<TPlayerData> Player { get; }
        IGameController<TPlayerData> GameController { get; }
    }

    public interface IPlayerController<TPlayerData, TGameController>
        : IPlayerController<TPlayerData>, IPlayerController
        where TPlayerData : IPlayerData, new()
        where TGameController : IGameController<TPlayerData>
    {
        /// <summary>
        /// new narrows GameController to TGameController. Implementations must also supply the
        /// IPlayerController&lt;TPlayerData&gt; member.
        /// </summary>
        new TGameController GameController { get; }
    }
}
