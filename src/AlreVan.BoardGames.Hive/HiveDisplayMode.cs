/*
 * Board display themes; Standard is zero, so an unset value means Standard.
 */
namespace AlreVan.BoardGames.Hive {


	public enum HiveDisplayMode
	{
		Standard	= 0,
		Classic,
		Carbon
	}


}
