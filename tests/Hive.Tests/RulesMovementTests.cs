using System.Collections.Generic;
using AlreVan.BoardGames.BoardGameCommon;
using AlreVan.BoardGames.Hive;
using AlreVan.BoardGames.Hive.GamePieces;
using Xunit;
using static Hive.Tests.RulesBoard;
using P = AlreVan.BoardGames.Hive.GamePieces.HiveGamePieceType;

namespace Hive.Tests
{
    [Collection("Rules")]
    public class RulesMovementTests
    {
        /// <summary>
        /// The expected cells for a white piece at S, below the line O (white queen), N (black
        /// queen), N+N (black ant).
        /// </summary>
        public static IEnumerable<object[]> Insects()
        {
            // The queen and the pillbug step one cell and must stay beside the hive: SE and SW
            // both touch O.
            yield return new object[] { P.Queen, new[] { At(SE), At(SW) } };
            yield return new object[] { P.Pillbug, new[] { At(SE), At(SW) } };
            // The beetle can also climb onto the queen at O.
            yield return new object[] { P.Beetle, new[] { At(SE), At(SW), At() } };
            // The grasshopper jumps the straight line O, N, N+N and lands on the first empty cell
            // beyond it.
            yield return new object[] { P.Grasshopper, new[] { At(N, N, N) } };
            // The spider's three slides round the line end beside the black queen, at N+NE or
            // N+NW.
            yield return new object[] { P.Spider, new[] { At(N, NE), At(N, NW) } };
            // The ant can reach every cell round the line of three except S, where it starts: 9
            // cells.
            yield return new object[] { P.Ant, new[] { At(SE), At(NE), At(N, NE), At(N, N, NE), At(N, N, N), At(N, N, NW), At(N, NW), At(NW), At(SW) } };
        }

        /// <summary>Each insect at the foot of a line of three: O (white queen), N (black queen), NN (black ant).</summary>
        [Theory, MemberData(nameof(Insects))]
        public void EachInsectMovesByItsOwnRule(P insect, BoardCoord2D[] expected)
        {
            HiveBoard board = NewBoard();
            board.Put(P.Queen, White, At());
            board.Put(P.Queen, Black, At(N));
            board.Put(P.Ant, Black, At(N, N));
            board.Put(insect, White, At(S));
            SameCells(expected, board.Moves(At(S), White));
            // On Black's turn the white piece has no moves at all.
            Assert.Empty(board.Moves(At(S), Black));
        }

        [Fact]
        public void NoPieceMovesBeforeItsQueenIsPlaced()
        {
            HiveBoard board = NewBoard();
            board.Put(P.Ant, White, At());
            board.Put(P.Queen, Black, At(N));
            MovementRestriction why;
            Assert.Empty(board.Moves(At(), White, out why));
            // The restriction gives the reason there are no moves, not just the fact.
            Assert.Same(HiveMovementRestriction.Queen_Not_Placed_Yet, why);
            Assert.NotEmpty(board.Moves(At(N), Black));
        }

        [Fact]
        public void APieceThatHoldsTheHiveTogetherCannotMove()
        {
            HiveBoard board = NewBoard();
            board.Put(P.Queen, White, At());
            board.Put(P.Ant, White, At(N));
            // O links the ant at N to the black queen at S, so the white queen cannot leave. The
            // ant, at the end of the line, can.
            board.Put(P.Queen, Black, At(S));
            MovementRestriction why;
            Assert.Empty(board.Moves(At(), White, out why));
            Assert.Same(HiveMovementRestriction.OneHiveRule, why);
            Assert.NotEmpty(board.Moves(At(N), White));
        }

        /// <summary>
        /// The queen at O. NE is a hole closed by a ring of pieces (N, NE+N, NE+NE, NE+SE, SE); the ring goes on from SE
        /// round below S (S+SE, S+S, S+SW).
        /// </summary>
        [Fact]
        public void PiecesSlideOnlyThroughOpenGapsAndAlongTheHive()
        {
            HiveBoard board = NewBoard();
            board.Put(P.Queen, White, At());
            board.Put(P.Queen, Black, At(N));
            foreach (BoardCoord2D c in new[] { At(NE, N), At(NE, NE), At(NE, SE), At(SE), At(S, SE), At(S, S), At(S, SW) })
                board.Put(P.Spider, Black, c);
            // NE is a gate (N and SE both taken). SW touches the hive (at S+SW), but the step there loses touch with it
            // (S and NW are empty). NW and S slide along the hive.
            SameCells(new[] { At(NW), At(S) }, board.Moves(At(), White));
        }

        /// <summary>The ant at S can go round the hive but not into the hole at O, which it could only enter
        /// through the gate between SE and SW (the hole runs on to N and NE, all of them closed in).</summary>
        [Fact]
        public void AnAntCannotEnterAHoleThroughAGate()
        {
            HiveBoard board = NewBoard();
            board.Put(P.Queen, White, At(NW));
            board.Put(P.Queen, Black, At(SE));
            foreach (BoardCoord2D c in new[] { At(SW), At(N, N), At(N, NE), At(N, NW), At(NE, NE), At(NE, SE) })
                board.Put(P.Spider, Black, c);
            board.Put(P.Ant, White, At(S));
            BoardCoord2D[] moves = board.Moves(At(S), White);
            Assert.DoesNotContain(At(), moves);
            Assert.Equal(14, moves.Length);    // the 14 cells round the outside of the hive
            // The ant's own check on that single cell agrees with the list of its moves.
            Assert.False(((Ant)board.Top(At(S))).IsValidMove(board, board.GetSpace(At(S)), At(), White));
        }

        [Fact]
        public void ABeetleClimbsOnTopAndOnlyTheTopPieceOfAStackMoves()
        {
            HiveBoard board = NewBoard();
            IHiveGamePiece queen = board.Put(P.Queen, White, At());
            board.Put(P.Queen, Black, At(N));
            IHiveGamePiece beetle = board.Put(P.Beetle, White, At(S));
            // The beetle climbs onto the white queen. From up there it may step to any of the six
            // cells round O, including N onto the black queen and S, which it has just left.
            board.MovePiece(At(S), beetle, At(), null, White);
            SameCells(new[] { At(N), At(NE), At(SE), At(S), At(SW), At(NW) }, board.Moves(At(), White));

            // The black beetle climbs onto the black queen at N, then onto the stack at O. That
            // stack is now three high: the white queen, the white beetle, then the black beetle.
            IHiveGamePiece blackBeetle = board.Put(P.Beetle, Black, At(N, N));
            board.MovePiece(At(N, N), blackBeetle, At(N), null, Black);
            board.MovePiece(At(N), blackBeetle, At(), null, Black);
            MovementRestriction why;
            // Pieces under the top of a stack have no moves, even on their owner's turn.
            Assert.Equal(0, beetle.GetValidMoves(board, board.GetSpace(At()), White, out why).Count);
            Assert.Equal(0, queen.GetValidMoves(board, board.GetSpace(At()), White, out why).Count);
            Assert.NotEmpty(board.Moves(At(), Black));
        }

        /// <summary>A beetle at S beside the queen at O; SE and SW, the cells on either side of that step, get taller.</summary>
        [Fact]
        public void ABeetleCannotClimbThroughAGateOfHigherStacks()
        {
            HiveBoard board = NewBoard();
            board.Put(P.Queen, White, At());
            board.Put(P.Queen, Black, At(N));
            board.Put(P.Beetle, White, At(S));
            board.Put(P.Ant, Black, At(SE));
            // SE is now two high and SW one high; with one side higher the climb onto O is still
            // allowed.
            board.Put(P.Beetle, Black, At(SE));
            board.Put(P.Ant, Black, At(SW));
            Assert.Contains(At(), board.Moves(At(S), White));
            // With both sides of the step two high, the climb to O is blocked.
            board.Put(P.Beetle, Black, At(SW));
            Assert.DoesNotContain(At(), board.Moves(At(S), White));
        }
    }
}
