/*
 * Which player opens the game, or Random; P1 is zero and default.
 */
namespace AlreVan.BoardGames.Hive {

	public enum HiveSetting_WhoGoesFirst
	{
		P1	= 0,
		P2,
		Random
	}


}
