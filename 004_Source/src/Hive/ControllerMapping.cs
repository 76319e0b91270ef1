namespace AlreVan.BoardGames.Hive
{
    public class ControllerMapping
    {
    }
}
