/*
 * Which colour player one takes, or Random; P1_IsWhite is zero and default.
 */
namespace AlreVan.BoardGames.Hive {



	public enum HiveSetting_Colors
	{
		P1_IsWhite	= 0,
		P1_IsBlack,
		Random
	}


}
