/*
 * AI levels from Easy at zero through Insane; Easy is the default value.
 */
namespace AlreVan.BoardGames.Hive {


	public enum HiveSetting_AiDifficulty
	{
		Easy	= 0,
		Medium,
		Hard,
		Expert,
		Insane
	}


}
