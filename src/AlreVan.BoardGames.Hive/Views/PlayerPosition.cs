/*
 * Left and Right sides, pinned explicitly to the int values zero and one.
 */
namespace AlreVan.BoardGames.Hive.Views
{
	internal enum PlayerPosition : int { Left = 0, Right = 1 };
}
