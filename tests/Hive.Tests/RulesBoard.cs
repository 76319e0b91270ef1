using System.Collections.Generic;
using System.Linq;
using AlreVan.BoardGames.BoardGameCommon;
using AlreVan.BoardGames.Hive;
using AlreVan.BoardGames.Hive.GamePieces;
using AlreVan.GameCommon;
using Xunit;

namespace Hive.Tests
{
    /// <summary>
    /// The rules tests share the game's static pools and caches (Factory, HexSpace): they run one at a time, and never
    /// beside the tests that run the game.
    /// </summary>
    [CollectionDefinition("Rules", DisableParallelization = true)]
    public class RulesCollection
    {
    }

    /// <summary>
    /// Small positions for the rules tests, built as the game builds them: pieces from HiveGamePiece.CreatePiece,
    /// placed with HiveBoard.AddPiece, moved with HiveBoard.MovePiece. Cells are named by a walk from (0,0).
    /// </summary>
    static class RulesBoard
    {
        /// <summary>
        /// Short names for the six hex directions; N and S are the cells straight above and below.
        /// </summary>
        public const HexDirection N = HexDirection.AboveCenter, NE = HexDirection.AboveRight, SE = HexDirection.BelowRight,
            S = HexDirection.BelowCenter, SW = HexDirection.BelowLeft, NW = HexDirection.AboveLeft;
        public static readonly HivePlayerArmyType White = HivePlayerArmyType.White, Black = HivePlayerArmyType.Black;

        /// <summary>
        /// With no steps this is the origin (0,0). Each step moves one cell: At(N, N) is two cells
        /// above the origin, and At(N, NE) is above it and then up to the right.
        /// </summary>
        public static BoardCoord2D At(params HexDirection[] walk)
        {
            BoardCoord2D c = BoardCoord2D.Get(0, 0);
            foreach (HexDirection d in walk)
                c = HexSpace.CoordsInDirection(c, d);
            return c;
        }

        /// <summary>
        /// Boards come from the shared Factory pool, which is why the rules tests do not run in
        /// parallel.
        /// </summary>
        public static HiveBoard NewBoard() { return Factory<HiveBoard>.Create(); }

        public static IHiveGamePiece Put(this HiveBoard board, HiveGamePieceType type, HivePlayerArmyType owner, BoardCoord2D at)
        {
            IHiveGamePiece piece = HiveGamePiece.CreatePiece(type, owner);
            board.AddPiece(at, piece);
            return piece;
        }

        public static IHiveGamePiece Top(this HiveBoard board, BoardCoord2D at)
        {
            return (IHiveGamePiece)board.GetSpace(at).GetTopOccupant();
        }

        /// <summary>The valid moves of the top piece at a cell, for the player whose turn it is.</summary>
        public static BoardCoord2D[] Moves(this HiveBoard board, BoardCoord2D at, HivePlayerArmyType turn)
        {
            MovementRestriction restriction;
            return Moves(board, at, turn, out restriction);
        }

        /// <summary>
        /// The moves are copied into a plain array so that the assertions and LINQ can take them.
        /// </summary>
        public static BoardCoord2D[] Moves(this HiveBoard board, BoardCoord2D at, HivePlayerArmyType turn, out MovementRestriction restriction)
        {
            HiveSpace space = board.GetSpace(at);
            AlreVan.GameCommon.IReadOnlyList<BoardCoord2D> moves = board.Top(at).GetValidMoves(board, space, turn, out restriction);
            BoardCoord2D[] result = new BoardCoord2D[moves.Count];
            moves.CopyTo(result);
            return result;
        }

        /// <summary>A player's data at the start of a game, as HivePlayerController.NewGame sets it up.</summary>
        public static HivePlayerData Player(HivePlayerArmyType army, HiveGameSettings settings)
        {
            HivePlayerData data = Factory<HivePlayerData>.Create();
            data.PlayerArmyType = army;
            data.Reset(settings);
            return data;
        }

        public static BoardCoord2D[] Placements(this HiveBoard board, HiveGamePieceType type, HivePlayerArmyType owner, HiveGameSettings settings)
        {
            // The piece is made only to ask where it could go; it is never put on the board. The
            // 50 is only the list's starting size.
            IHiveGamePiece piece = HiveGamePiece.CreatePiece(type, owner);
            BList<BoardCoord2D> placements = Factory<BList<BoardCoord2D>>.Create(50);
            piece.GetValidPlacements(board, settings, placements);
            return placements.ToArray();
        }

        public static void SameCells(IEnumerable<BoardCoord2D> expected, IEnumerable<BoardCoord2D> actual)
        {
            // Cells are compared as sorted strings, so order does not matter. Repeats in actual
            // are dropped first, so expected must list each cell once.
            Assert.Equal(expected.Select(c => c.ToString()).OrderBy(s => s), actual.Distinct().Select(c => c.ToString()).OrderBy(s => s));
        }
    }
}
