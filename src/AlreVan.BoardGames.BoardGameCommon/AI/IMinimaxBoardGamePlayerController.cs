/*
 * Defines the interface a game supplies so a minimax-style search can drive it. The search gets a
 * root node, collects legal plies into a caller-owned list, applies a ply with ModifyNode and
 * scores the resulting nodes. It stops at nodes that CheckIsGameOver reports as finished.
 * GetEmergencyPly supplies a fallback move.
 */
using AlreVan.GameCommon;



using AlreVan.BoardGames.BoardGameCommon.AI;

namespace AlreVan.BoardGames.BoardGameCommon.AI
{
    //Only the non simple board game will implement this.
    public interface IMinimaxBoardGamePlayerController<GTN, T, TBoard, TBGPlayerData>
        where GTN : GameTreeNode<GTN, T, TBoard, TBGPlayerData>, new()
        where T : PlayerArmyType
        where TBoard : IBoard<TBoard>, IBoard, IFactoryCreatable<TBoard>, new()
        where TBGPlayerData : BoardGamePlayerData<TBGPlayerData, T>, IFactoryCreatable<TBGPlayerData>, new()
    {
        void GetAllPossiblePlies(GameTreeNode<GTN, T, TBoard, TBGPlayerData> node, BList<IPly> allPossiblePlies);
        double GetScoreForNode(GameTreeNode<GTN, T, TBoard, TBGPlayerData> node);
        /// <summary>
        /// Same scoring as the overload above; when logDetails is set, an explanation can be passed
        /// back through the ref details string.
        /// </summary>
        double GetScoreForNode(GameTreeNode<GTN, T, TBoard, TBGPlayerData> node, bool logDetails, ref string details);

        IPly GetEmergencyPly();

        GameTreeNode<GTN, T, TBoard, TBGPlayerData> GetRootNode();
        GameTreeNode<GTN, T, TBoard, TBGPlayerData> ModifyNode(GameTreeNode<GTN, T, TBoard, TBGPlayerData> initialNode, IPly ply);
        GameOutcome CheckIsGameOver(GameTreeNode<GTN, T, TBoard, TBGPlayerData> node);
    }
}
