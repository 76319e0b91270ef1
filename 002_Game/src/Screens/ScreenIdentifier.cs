namespace AlreVan.GameCommon
{
    public class ScreenIdentifier
    {
        // SKELETON: placeholder members, to be replaced by the real implementation
        public virtual BSet<string> GetValidScreenIdentifierStrings() { return null; }
    }
}
