/*
 * Delegate type for a parameterless check that returns a true-or-false enabled state.
 */
namespace AlreVan.BoardGames.Hive.Screens
{


	public delegate bool IsEnabled();


}
