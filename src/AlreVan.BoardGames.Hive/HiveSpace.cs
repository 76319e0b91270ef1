using System;
using System.Collections.Generic;
using System.Linq;
using AlreVan.BoardGames.BoardGameCommon;
using AlreVan.BoardGames.Hive.GamePieces;
using AlreVan.GameCommon;

namespace AlreVan.BoardGames.Hive
{
    public class HiveSpace : HexSpace<HiveSpace>
    {
        private List<ModelVisual> tileStack = new List<ModelVisual>();

        #region ICopyable< HiveSpace > Members

        public override void CopyTo(HiveSpace Dest)
        {
            Dest.Coord = Coord;

            for (int i = 0; i < Occupants.Count; ++i)
            {
                IGamePiece gp = Occupants[i];
                // Pieces are copied from index 0 upward, the bottom-first order GetLevelOf reads
                // as level, so levels carry over if AddPiece appends in call order.
                Dest.AddPiece(gp.Copy());
            }
        }

        #endregion

        /// <returns> Get's the level of the piece from bottom up. The first piece on the ground would be level 0, the second piece on the ground would be level 1, etc. Returns -1 if the passed in GamePiece is not on this space or is null. </returns>
        public int GetLevelOf(IHiveGamePiece GamePiece)
        {
            // Level is the index in occupants, so this holds only while occupants stays ordered
            // bottom-first.
            return (new List<IGamePiece>(occupants)).IndexOf(GamePiece);
        }
    }
}
