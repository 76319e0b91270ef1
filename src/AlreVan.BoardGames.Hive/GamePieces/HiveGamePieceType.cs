/*
 * Piece kinds, numbered up from Ant at zero, so Pillbug is five.
 */
namespace AlreVan.BoardGames.Hive.GamePieces {
	public enum HiveGamePieceType
	{
		Ant				= 0,
		Beetle,
		Grasshopper,
		Queen,
		Spider,
		Pillbug,
		Mosquito,
		Ladybug,
		HiveGamePiece
	}
	
	
}
