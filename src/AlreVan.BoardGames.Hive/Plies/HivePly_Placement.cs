/*
 * Represents a Hive move that places a piece of a given type at a board coordinate, with cloning,
 * hashing, sound and network serialization. The location arrives through Initialize, and the piece
 * type is set separately afterwards. Initialize also fills a static table of all piece types the
 * first time it runs, and GetHashCode reads that table. Write sends the piece type's name followed
 * by the location, and BuildFromReader reads those two values back in the same order to rebuild a
 * ply through the factory.
 */
using System;
using System.IO;
using System.Reflection;
using System.Text;
using AlreVan.BoardGames.BoardGameCommon;
using AlreVan.BoardGames.Hive.GamePieces;
using AlreVan.GameCommon;
using Microsoft.Xna.Framework.Steam.Net;

namespace AlreVan.BoardGames.Hive.Plies
{
	public class HivePly_Placement : HivePly<HivePly_Placement>
	{
		[Obsolete] public HivePly_Placement() { }
		[Obsolete] public HivePly_Placement(HiveGamePieceType pieceToPlace, BoardCoord2D locationToPlacePiece)
		{
			PieceTypeToPlace = pieceToPlace;
			LocationToPlacePiece = locationToPlacePiece;
		}
		

		public HiveGamePieceType PieceTypeToPlace;
		public BoardCoord2D LocationToPlacePiece;

		public override HivePlyType GetHivePlyType() { return HivePlyType.HivePly_Placement; }
		public override void Initialize(object A)
		{
			// Only the location comes in through the argument, so the caller must assign
			// PieceTypeToPlace afterwards, as BuildFromReader does.
			this.LocationToPlacePiece = (BoardCoord2D)A;

			// The table is static and shared by all instances, so it is built once. GetHashCode
			// works only after some instance has run Initialize.
			if (_allPieceTypes == null) {
	            Enum[] HiveGamePieceTypeEnums = MotiveUtil.GetEnumValues(typeof(HiveGamePieceType));
	            _allPieceTypes = new HiveGamePieceType[HiveGamePieceTypeEnums.Length];
	            for (int nn=0; nn<HiveGamePieceTypeEnums.Length; ++nn) {  _allPieceTypes[nn] = (HiveGamePieceType)HiveGamePieceTypeEnums[nn];  }
			}
		}

		public override void CopyTo( HivePly_Placement Dest )
		{
			base.CopyTo( Dest );
			
			Dest.PieceTypeToPlace = this.PieceTypeToPlace;
			Dest.LocationToPlacePiece = this.LocationToPlacePiece;
		}

		public override void Dispose()
		{
			base.Dispose();

			this.LocationToPlacePiece = null;
		}

		public override void PlaySound(IGameController gameController) { Sound.PlayEffect(HiveSound.PlacedPiece); }

		public override string ToString() { return MethodInfo.GetCurrentMethod().DeclaringType +"{"+ "PieceTypeToPlace: "+this.PieceTypeToPlace +", LocationToPlacePiece: "+this.LocationToPlacePiece+ "}"; }

		public override string ToShortString()
		{
			StringBuilder sb = new StringBuilder();
			sb.Append("Place[").Append(this.PieceTypeToPlace).Append("](").Append(this.LocationToPlacePiece.X).Append(",").Append(this.LocationToPlacePiece.Y).Append(")");
			return sb.ToString();
		}


      private static HiveGamePieceType[] _allPieceTypes;
	public override int GetHashCode()
		{
			int hashCode = 19;
			{
				// The piece type adds its position in the enum table. For index 2 at (3,4):
				// 19+2=21, 21*37+3=780, 780*37+4=28864.
				hashCode += Array.IndexOf( _allPieceTypes, this.PieceTypeToPlace );
				hashCode = (hashCode * 37) + this.LocationToPlacePiece.X;
				hashCode = (hashCode * 37) + this.LocationToPlacePiece.Y;
			}
			return hashCode;
		}

		public override void Write(PacketWriter packetWriter)
		{
			base.Write(packetWriter);

			// The type is sent as its name, which BuildFromReader parses back case-insensitively,
			// so renaming an enum member breaks the exchange.
			packetWriter.Write(this.PieceTypeToPlace.ToString());
			this.LocationToPlacePiece.WritePackets(packetWriter);
		}
		
		public static HivePly_Placement BuildFromReader(BinaryReader packetReader)
		{
			HiveGamePieceType pieceTypeToMove = (HiveGamePieceType)Enum.Parse(typeof(HiveGamePieceType), packetReader.ReadString(), true);
			BoardCoord2D locationToPlacePiece = BoardCoord2D.ReadPackets(packetReader);

			HivePly_Placement v = Factory<HivePly_Placement>.Create(locationToPlacePiece);
			v.PieceTypeToPlace = pieceTypeToMove;

			return v;
		}
	}
}
