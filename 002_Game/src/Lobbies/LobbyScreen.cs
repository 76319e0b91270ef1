namespace AlreVan.GameCommon.Lobbies
{
    public abstract class LobbyScreen<TGameData, TGameSettings, TPlayerData> : Screen<TGameData, TGameSettings, TPlayerData>
        where TGameData : IGameData<TGameSettings, TPlayerData>, new()
        where TGameSettings : IGameSettings, new()
        where TPlayerData : IPlayerData, new()
    {
        // SKELETON: placeholder members, to be replaced by the real implementation
        public virtual void OnFinished() { }
    }
}
