namespace AlreVan.BoardGames.Hive
{
    /// <summary>
    /// The mapping of game pad controls used by the 3D view; HiveController keeps one
    /// (HiveController.controllerMapping) and reads nothing from it.
    /// </summary>
    public class ControllerMapping
    {
    }
}
