namespace AlreVan.GameCommon.Screens
{
    public class TextBlobView : View
    {
    }
}
