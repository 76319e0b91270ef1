/*
 * Defines four gamer slots, One to Four, with underlying values 0 to 3.
 */
namespace AlreVan.GameCommon
{
    public enum LogicalGamerIndex
    {
        One,
        Two,
        Three,
        Four
    }
}
