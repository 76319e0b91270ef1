namespace AlreVan.BoardGames.BoardGameCommon
{
    public interface IHexSpace
    {
    }
}
