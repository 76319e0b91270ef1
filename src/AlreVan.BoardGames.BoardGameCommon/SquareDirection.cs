/*
 * Lists the eight directions around a square board space.
 */
namespace AlreVan.BoardGames.BoardGameCommon
{
    public enum SquareDirection
    {
        AboveCenter,
        AboveRight,
        Right,
        BelowRight,
        BelowCenter,
        BelowLeft,
        Left,
        AboveLeft
    }
}
