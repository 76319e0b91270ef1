namespace AlreVan.BoardGames.BoardGameCommon
{
    /// <summary>
    /// A board space with six neighbours (HexSpace&lt;T&gt;); boards use it to choose hexagonal cursor movement.
    /// </summary>
    public interface IHexSpace
    {
    }
}
