namespace AlreVan.BoardGames.Hive {


	/* OBSERVATIONS:
	 *
	 *	There are three possibilities with regards to
	 *	Rematch state for one Player:
	 *		1) There is no outstanding Rematch request.
	 *		2) This Player has requested a Rematch and they're just waiting for an opponent response.
	 *		3) This Player's opponent has requested a Rematch, and they're waiting for a response from this Player.
	 */


	public enum RematchState
	{
		/// <summary>
		/// None is 0, so a default-initialised state means no outstanding rematch request.
		/// </summary>
		None					= 0,
		WaitingForOpponent,
		OpponentWaiting
	}


}
