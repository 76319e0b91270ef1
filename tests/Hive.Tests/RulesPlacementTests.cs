/*
 * Checks where a piece may be placed on hand-built boards, through RulesBoard.Placements, which
 * asks a fresh piece of the given type and owner for its valid cells. The cases run from an empty
 * board, to pieces of both colours, to the tournament rule that keeps the queen out of each
 * player's first placement. The last case forces the queen on a player's fourth placement, tracked
 * in HivePlayerData.
 */
using System.Linq;
using AlreVan.BoardGames.Hive;
using Xunit;
using static Hive.Tests.RulesBoard;
using P = AlreVan.BoardGames.Hive.GamePieces.HiveGamePieceType;

namespace Hive.Tests
{
    [Collection("Rules")]
    public class RulesPlacementTests
    {
        readonly HiveGameSettings settings = new HiveGameSettings { TournamentRules = false };

        [Fact]
        public void FirstPieceGoesAtTheOriginAndTheSecondTouchesIt()
        {
            HiveBoard board = NewBoard();
            // On an empty board the only cell offered is the origin.
            SameCells(new[] { At() }, board.Placements(P.Ant, White, settings));

            board.Put(P.Ant, White, At());
            // With one piece down, any of its six neighbours will do, even though that piece is
            // the other colour.
            SameCells(new[] { At(N), At(NE), At(SE), At(S), At(SW), At(NW) }, board.Placements(P.Spider, Black, settings));
        }

        [Fact]
        public void LaterPiecesTouchOnlyTheirOwnColourTakenFromTheTopOfEachStack()
        {
            HiveBoard board = NewBoard();
            board.Put(P.Queen, White, At());
            board.Put(P.Queen, Black, At(N));
            // With both queens down, each colour may only use the three cells on its own queen's
            // far side.
            SameCells(new[] { At(SE), At(S), At(SW) }, board.Placements(P.Ant, White, settings));
            SameCells(new[] { At(N, NW), At(N, N), At(N, NE) }, board.Placements(P.Ant, Black, settings));

            // The black beetle makes the stack at O black on top: White touches no white top piece
            // and has nowhere to go, while Black gets 8 cells.
            board.Put(P.Beetle, Black, At());    // a black beetle on the white queen
            Assert.Empty(board.Placements(P.Ant, White, settings));
            Assert.Equal(8, board.Placements(P.Ant, Black, settings).Length);
        }

        [Fact]
        public void TournamentRulesKeepTheQueenOutOfEachPlayersFirstPlacement()
        {
            // Tournament rules keep the queen off the empty board; the relaxed settings allow it.
            HiveGameSettings tournament = new HiveGameSettings { TournamentRules = true };
            HiveBoard board = NewBoard();
            Assert.Empty(board.Placements(P.Queen, White, tournament));
            Assert.NotEmpty(board.Placements(P.Queen, White, settings));

            board.Put(P.Ant, White, At());
            // Black's first placement is barred from the queen too, though other insects may go
            // down.
            Assert.Empty(board.Placements(P.Queen, Black, tournament));
            Assert.NotEmpty(board.Placements(P.Spider, Black, tournament));

            board.Put(P.Ant, Black, At(N));
            // Once each side has placed once, White's queen may go down under tournament rules.
            Assert.NotEmpty(board.Placements(P.Queen, White, tournament));
        }

        [Fact]
        public void TheQueenMustBeTheFourthPlacementIfNotPlacedBefore()
        {
            HiveBoard board = NewBoard();
            HivePlayerData white = Player(White, settings);
            // Three non-queen pieces go down in a column at O, S and S+S, taken from White's own
            // tiles. Before each one, the queen is not yet forced.
            P[] firstThree = { P.Ant, P.Spider, P.Beetle };
            for (int i = 0; i < firstThree.Length; i++)
            {
                Assert.False(white.NextPlacementMustBeQueen());
                HiveController.PlacePieceForData(At(Enumerable.Repeat(S, i).ToArray()), white.TilesForPlacement[(int)firstThree[i]].First(), board, white);
            }
            // After three placements without the queen, the fourth must be it, and placing it at
            // S+S+S clears the flag.
            Assert.True(white.NextPlacementMustBeQueen());

            HiveController.PlacePieceForData(At(S, S, S), white.TilesForPlacement[(int)P.Queen].First(), board, white);
            Assert.False(white.NextPlacementMustBeQueen());
        }
    }
}
