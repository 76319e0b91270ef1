namespace AlreVan.GameCommon
{
    /// <summary>
    /// A game controller whose players hold data of type TPlayerData; the type a player controller
    /// knows its game controller by (IPlayerController&lt;TPlayerData&gt;.GameController).
    /// </summary>
    public interface IGameController<TPlayerData>
        where TPlayerData : IPlayerData, new()
    {
    }
}
