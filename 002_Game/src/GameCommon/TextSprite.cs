namespace AlreVan.GameCommon
{
    public class TextSprite
    {
    }
}
