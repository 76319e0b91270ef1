/*
 * Contract for one Hive piece: its kind, owner, space and stack level, plus rule checks and move
 * generation. The AI agents read PieceType and Owner, then call GetValidPlacements to fill a list
 * they supply, or GetValidMoves for destinations from the piece's current space.
 */
using System;
using System.Xml;
using System.Collections.Generic;

using Microsoft.Xna.Framework;

using AlreVan.GameCommon;
using AlreVan.BoardGames.BoardGameCommon;

namespace AlreVan.BoardGames.Hive.GamePieces
{
	public interface IHiveGamePiece : IGamePiece, IDisposable
	{


		HiveGamePieceType PieceType { get; }
		HivePlayerArmyType Owner { get; set; }
		HiveSpace Space { get; }
		int Level { get; }

		void SetOwner( HivePlayerArmyType Owner );



		/// <summary>
		/// Returns the reachable destinations and reports any movement restriction through the out
		/// parameter; the easy agent checks Count before taking the first entry.
		/// </summary>
		AlreVan.GameCommon.IReadOnlyList< BoardCoord2D > GetValidMoves( HiveBoard board, HiveSpace mySpace,
													 HivePlayerArmyType playerWhoseTurnItIs,
													 out MovementRestriction Restriction );
		/// <summary>
		/// Adds legal placement coordinates to the caller's list instead of returning a new one, so
		/// the caller owns and disposes that list.
		/// </summary>
		void GetValidPlacements( HiveBoard hiveBoard, HiveGameSettings gameSettings, BList< BoardCoord2D > ValidPlacements );


		bool HasAtLeastOneMove( HiveBoard board, HiveSpace boardSpace, HivePlayerArmyType playerWhoseTurnItIs );
		bool ProbablyHasAtLeastOneMove( HiveBoard board, HiveSpace boardSpace, HivePlayerArmyType playerWhoseTurnItIs );
		bool IsCovered( HiveSpace spaceWhereThisPieceIs );
		bool IsFreeToMoveFrom( HiveBoard board, HiveSpace originalSpace );
		bool IsFreeToMoveTo( HiveBoard board, HiveSpace originalSpace, BoardCoord2D destination );
		bool ObeysOneHiveRule( HiveBoard board, HiveSpace originalSpace );
		bool IsValidPlacement( HiveBoard board, HiveGameSettings gameSettings, BoardCoord2D destination );
		void GetPathForMove( HiveBoard board, BoardCoord2D sourceCoords, BoardCoord2D destCoords,
							 BList< BoardCoord2D > path, HivePlayerArmyType playerArmyType );
		void PlayMovementSound();
		void writeXml( XmlWriter writer );
	}
}
