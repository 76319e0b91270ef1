namespace AlreVan.GameCommon
{
    /// <summary>
    /// What the mouse is over, decoded from the colour of the pick buffer under it.
    /// </summary>
    public interface IMousePickingResult
    {
    }
}
