/*
 * A Hive ply that moves the top piece from one board coordinate to another. Instances are meant to
 * come from Factory<HivePly_Movement>. The coordinates are set by the two-argument constructor or
 * Initialize and copied by CopyTo. Write sends them and BuildFromReader rebuilds them, both in
 * source-then-destination order. Dispose clears both coordinates, so nothing that reads them may
 * run afterwards.
 */
using System;
using System.Text;
using System.IO;

using Microsoft.Xna.Framework.Steam.Net;

using AlreVan.GameCommon;
using AlreVan.BoardGames.BoardGameCommon;
using AlreVan.BoardGames.Hive.GamePieces;

namespace AlreVan.BoardGames.Hive.Plies
{
    public class HivePly_Movement : HivePly<HivePly_Movement>
    {
        #region Variables

        public BoardCoord2D SourceLocation;
        public BoardCoord2D DestinationLocation;

        [Obsolete("Calls to obsolete CTOR are only allowed through calls to factory method.")]
        public HivePly_Movement()
        {
        }

        [Obsolete("Calls to obsolete CTOR are only allowed through calls to factory method.")]
        public HivePly_Movement(BoardCoord2D sourceLocation, BoardCoord2D destLocation)
		{
            SourceLocation = sourceLocation;
            DestinationLocation = destLocation;
		}
		#endregion

        public override HivePlyType GetHivePlyType()
        {
            return HivePlyType.HivePly_Movement;
        }

        /// <summary>
        /// Both arguments must be BoardCoord2D, source first and then destination; any other type
        /// throws InvalidCastException.
        /// </summary>
        public override void Initialize(object A, object B)
        {
            SourceLocation = (BoardCoord2D)A;
            DestinationLocation = (BoardCoord2D)B;
        }

        public override void CopyTo(HivePly_Movement Dest)
        {
            base.CopyTo(Dest);
            // The coordinate references are shared with Dest, not duplicated.
            Dest.SourceLocation = SourceLocation;
            Dest.DestinationLocation = DestinationLocation;
        }

        public override void Dispose()
        {
            base.Dispose();
            this.SourceLocation = null;
            this.DestinationLocation = null;
        }

        public override void PlaySound(IGameController gameController)
        {
            HiveController controller = (HiveController)gameController;
            // Must run while the piece still sits at SourceLocation, that is, before the move
            // changes the board.
            IHiveGamePiece p = (IHiveGamePiece)controller.GameData.Board.GetSpace(SourceLocation).GetTopOccupant();
            p.PlayMovementSound();
        }

        #region ToString

        public override String ToString()
		{
			return typeof(HivePly_Movement) + "{" + "SourceLocation: " + SourceLocation + ", DestinationLocation: " + DestinationLocation + "}";
		}

		public override String ToShortString()
		{
			StringBuilder toRet = new StringBuilder();
			// A move from (1,2) to (3,4) reads Move(1,2)->(3,4).
			toRet.Append("Move(").Append(SourceLocation.X).Append(",").Append(SourceLocation.Y).Append(")->(").Append(DestinationLocation.X).Append(",").Append(DestinationLocation.Y).Append(")");
			return toRet.ToString();
		}
		#endregion

		#region GetHashCode
		public override int GetHashCode()
		{
			// Folds the four coordinates with seed 23 and factor 41. For (1,2)->(3,4) the steps
			// give 944, 38706, 1586949 and 65064913. Larger values wrap in the default unchecked
			// arithmetic.
			int result = 23;
            result = result * 41 + SourceLocation.X;
            result = result * 41 + SourceLocation.Y;
            result = result * 41 + DestinationLocation.X;
            result = result * 41 + DestinationLocation.Y;

			return result;
		}
		#endregion

        public override void Write(PacketWriter packetWriter)
        {
            base.Write(packetWriter);
            this.SourceLocation.WritePackets(packetWriter);
            this.DestinationLocation.WritePackets(packetWriter);
        }

        public static HivePly_Movement BuildFromReader(BinaryReader packetReader)
        {
            // Expects the reader at the source coordinate and reads the pair in the order Write
            // emits them after the base data.
            BoardCoord2D SourceLocation = BoardCoord2D.ReadPackets(packetReader);
            BoardCoord2D DestLocation = BoardCoord2D.ReadPackets(packetReader);
            return Factory<HivePly_Movement>.Create(SourceLocation, DestLocation);
        }
    }
}
