using AlreVan.BoardGames.BoardGameCommon;

namespace AlreVan.BoardGames.Hive.Plies
{
    /// <summary>
    /// A Hive ply: HivePly_Pass, HivePly_Movement or HivePly_Placement (see HivePly&lt;T&gt;).
    /// </summary>
    public interface IHivePly : IPly
    {
    }
}
