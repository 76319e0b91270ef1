namespace AlreVan.BoardGames.BoardGameCommon
{
    /// <summary>
    /// A board coordinate in floating point (e.g. BoardCoord2DF), for positions between spaces.
    /// </summary>
    public interface IBoardCoordF
    {
    }
}
