using AlreVan.BoardGames.BoardGameCommon;

namespace AlreVan.BoardGames.Hive.Plies
{
    public interface IHivePly : IPly
    {
    }
}
