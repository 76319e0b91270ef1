/*
 * Holds the board coordinate found by a mouse pick, set once through the constructor and settable
 * afterwards.
 */
using AlreVan.GameCommon;

namespace AlreVan.BoardGames.BoardGameCommon {
	public class BoardGameMousePickingResult<TBoardCoord> : IMousePickingResult
        where TBoardCoord: IBoardCoord
    {
		public TBoardCoord BoardCoord { get; set; }

        public BoardGameMousePickingResult(TBoardCoord boardCoord) {
            BoardCoord  = boardCoord;
        }

    }
 
}
