/*
 * The kinds a ply can be: pass, movement or placement; Pass is zero.
 */
using AlreVan.BoardGames.BoardGameCommon;

namespace AlreVan.BoardGames.Hive.Plies
{
	public enum HivePlyType
	{
		HivePly_Pass	= 0,
		HivePly_Movement,
		HivePly_Placement
	}
}
