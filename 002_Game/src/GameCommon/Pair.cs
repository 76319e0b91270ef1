namespace AlreVan.GameCommon
{
    public class Pair<T1, T2>
    {
    }
}
