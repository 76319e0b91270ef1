namespace AlreVan.GameCommon
{
    public class SimpleView : View
    {
    }
}
