using AlreVan.BoardGames.BoardGameCommon;
using AlreVan.BoardGames.Hive;
using AlreVan.BoardGames.Hive.GamePieces;
using Xunit;
using static Hive.Tests.RulesBoard;
using P = AlreVan.BoardGames.Hive.GamePieces.HiveGamePieceType;

namespace Hive.Tests
{
    /// <summary>
    /// The Pillbug's rules, reached directly: its pieces are made and placed on a board as the game does once the
    /// expansion is enabled; the purchase gate (Pillbug.IsUnlocked) is neither used nor passed.
    /// </summary>
    [Collection("Rules")]
    public class RulesPillbugTests
    {
        /// <summary>
        /// A white pillbug at O. Around it: N a black queen and NE a white ant, each free to leave the hive; S a black ant,
        /// holding the white queen at S+S to the hive; SE a black beetle on a white ant; SW a black spider, the last
        /// piece placed. NW is the one empty cell beside the pillbug.
        /// </summary>
        static HiveBoard Position()
        {
            HiveBoard board = NewBoard();
            board.Put(P.Pillbug, White, At());
            board.Put(P.Queen, Black, At(N));
            board.Put(P.Ant, White, At(NE));
            board.Put(P.Ant, Black, At(S));
            board.Put(P.Queen, White, At(S, S));
            board.Put(P.Ant, White, At(SE));
            board.Put(P.Beetle, Black, At(SE));
            board.Put(P.Spider, Black, At(SW));
            return board;
        }

        [Fact]
        public void ThePillbugMovesANeighbourOfEitherColourOverItselfToAnEmptyCellBesideIt()
        {
            HiveBoard board = Position();
            // On White's turn the black queen can only be moved by White's pillbug, over it to NW,
            // the one empty cell beside it.
            SameCells(new[] { At(NW) }, board.Moves(At(N), White));

            MovementRestriction why;
            // Each other neighbour is blocked for its own reason: S holds the white queen to the
            // hive, SE is a stack, and SW was the last piece placed.
            Assert.Empty(board.Moves(At(S), White, out why));
            Assert.Same(HiveMovementRestriction.OneHiveRule, why);
            Assert.Empty(board.Moves(At(SE), White, out why));
            Assert.Same(HiveMovementRestriction.Pillbug_CantMoveStack, why);
            Assert.Empty(board.Moves(At(SW), White, out why));
            Assert.Same(HiveMovementRestriction.Pillbug_CantMoveLastPieceMoved, why);

            // The pillbug's power is its owner's only.
            Assert.Empty(board.Moves(At(NE), Black));
        }

        [Fact]
        public void APieceMovedByThePillbugCannotMoveOnTheNextTurn()
        {
            HiveBoard board = Position();
            // White moving the black queen to NW stands for the pillbug's throw; that queen is
            // then stunned for Black's next turn.
            board.MovePiece(At(N), board.Top(At(N)), At(NW), null, White);

            MovementRestriction why;
            Assert.Empty(board.Moves(At(NW), Black, out why));
            Assert.Same(HiveMovementRestriction.Pillbug_Stunned, why);

            // Black makes any other move, here the spider's first valid one.
            board.MovePiece(At(SW), board.Top(At(SW)), board.Moves(At(SW), Black)[0], null, Black);
            board.Moves(At(NW), Black, out why);
            // NotSame, because once the stun is lifted the queen may still be held back for some
            // other reason.
            Assert.NotSame(HiveMovementRestriction.Pillbug_Stunned, why);
        }
    }
}
