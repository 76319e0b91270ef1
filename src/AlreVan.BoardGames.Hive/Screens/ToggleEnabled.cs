/*
 * Delegate type for a parameterless action returning nothing, paired with the IsEnabled check.
 */
namespace AlreVan.BoardGames.Hive.Screens
{


	public delegate void ToggleEnabled();


}
