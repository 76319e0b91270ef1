namespace AlreVan.GameCommon
{
    public interface IGameController<TPlayerData>
        where TPlayerData : IPlayerData, new()
    {
    }
}
