/*
 * Keys for each session setting, with implicit values starting at Colors as zero.
 */
namespace AlreVan.BoardGames.Hive {


	public enum HiveSetting_SessionProperties
	{
		Colors,
		WhoGoesFirst,
		AiDifficulty,
		TournamentRules,
		RandGenSeed,
		PillbugEnabled,
		Debug
	}


}
