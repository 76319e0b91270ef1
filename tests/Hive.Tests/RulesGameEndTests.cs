/*
 * Checks the three ways HiveController.CheckIsGameOver ends a game on hand-built boards: a queen
 * ringed on all six sides, two passes in a row, and a position reached for the fourth time. Each
 * test gets fresh white and black player data under relaxed rules, passed in White, Black order.
 * Outcomes are read as zero-sum results per army. The last argument to CheckIsGameOver is the
 * repeat count, passed as 0 except in the repetition test.
 */
using System.Linq;
using AlreVan.BoardGames.BoardGameCommon;
using AlreVan.BoardGames.Hive;
using AlreVan.BoardGames.Hive.GamePieces;
using AlreVan.BoardGames.Hive.Plies;
using AlreVan.GameCommon;
using Xunit;
using static Hive.Tests.RulesBoard;
using P = AlreVan.BoardGames.Hive.GamePieces.HiveGamePieceType;
using Result = AlreVan.GameCommon.ZeroSumGameOutcome.Result;

namespace Hive.Tests
{
    [Collection("Rules")]
    public class RulesGameEndTests
    {
        readonly HiveGameSettings settings = new HiveGameSettings { TournamentRules = false };
        readonly HivePlayerData white, black;
        readonly BList<HivePlayerData> players = Factory<BList<HivePlayerData>>.Create(2);

        public RulesGameEndTests()
        {
            white = Player(White, settings);
            black = Player(Black, settings);
            players.Add(white);
            players.Add(black);
        }

        /// <summary>
        /// Fails unless the outcome is a ZeroSumGameOutcome, then checks the result recorded for
        /// each army.
        /// </summary>
        static void AssertOutcome(GameOutcome outcome, Result forWhite, Result forBlack)
        {
            ZeroSumGameOutcome zs = Assert.IsType<ZeroSumGameOutcome>(outcome);
            Assert.Equal(forWhite, zs.ResultsByArmy[White]);
            Assert.Equal(forBlack, zs.ResultsByArmy[Black]);
        }

        [Fact]
        public void ASurroundedQueenLosesAndTwoSurroundedQueensDraw()
        {
            HiveBoard board = NewBoard();
            board.Put(P.Queen, White, At());
            board.Put(P.Queen, Black, At(N));
            // Round the white queen at O: N holds the black queen, NE, SE and SW black ants, and S
            // a white ant.
            foreach (HexDirection d in new[] { NE, SE, S, SW })
                board.Put(P.Ant, d == S ? White : Black, At(d));
            IHiveGamePiece ant = board.Put(P.Ant, White, At(N, N));
            // NW is still empty, so no queen is ringed and no outcome is reported.
            Assert.Null(HiveController.CheckIsGameOver(board, players, 0));

            board.MovePiece(At(N, N), ant, At(NW), null, White);    // the seventh piece closes the ring round the white queen
            AssertOutcome(HiveController.CheckIsGameOver(board, players, 0), Result.Loss, Result.Win);

            // These fill N+NW, N+N and N+NE, the cells round the black queen not already taken, so
            // both queens are ringed at once.
            foreach (HexDirection d in new[] { NW, N, NE })
                board.Put(P.Grasshopper, White, At(N, d));
            AssertOutcome(HiveController.CheckIsGameOver(board, players, 0), Result.Tie, Result.Tie);
        }

        /// <summary>
        /// The white queen at O, black pieces round it from N to S: no cell beside a white piece is free of black ones,
        /// so White has nothing to place, but its queen can still slide.
        /// </summary>
        [Fact]
        public void APlayerWithNoPlacementAndNoMovePassesAndTwoSuchPassesDraw()
        {
            HiveBoard board = NewBoard();
            // The queen comes from White's own tiles and is placed along with its player data,
            // unlike the Black pieces put straight on the board.
            HiveController.PlacePieceForData(At(), white.TilesForPlacement[(int)P.Queen].First(), board, white);
            board.Put(P.Queen, Black, At(N));
            foreach (HexDirection d in new[] { NE, SE, S })
                board.Put(P.Ant, Black, At(d));
            // The queen can still slide, so White has a move even with nowhere to place.
            Assert.True(HivePlayerController.HasAtLeastOneMove(board, settings, white));

            board.Put(P.Beetle, Black, At());    // as if it had climbed onto the queen
            // Black pieces top every stack, so Black still has moves.
            Assert.False(HivePlayerController.HasAtLeastOneMove(board, settings, white));
            Assert.True(HivePlayerController.HasAtLeastOneMove(board, settings, black));

            // One pass each, White first: after White's alone there is no end, and after Black's
            // the game is a draw.
            HivePlayerController.EnactPlyOnState(Factory<HivePly_Pass>.Create(true), board, white, null);
            Assert.Null(HiveController.CheckIsGameOver(board, players, 0));
            HivePlayerController.EnactPlyOnState(Factory<HivePly_Pass>.Create(true), board, black, null);
            AssertOutcome(HiveController.CheckIsGameOver(board, players, 0), Result.Tie, Result.Tie);

            // The white beetle puts White on top of the stack at O again.
            board.Put(P.Beetle, White, At());    // a white beetle on top of the stack has moves again
            Assert.True(HivePlayerController.HasAtLeastOneMove(board, settings, white));
        }

        /// <summary>A white and a black ant step to and fro; the position is stored after each move, as HiveController.OnTurnEnd does.</summary>
        [Fact]
        public void APositionReachedForTheFourthTimeIsADraw()
        {
            // A full HiveGameData is used because the repeat count comes from its position
            // history.
            HiveGameData game = new HiveGameData();
            game.NewGame(false);
            HiveBoard board = game.Board;
            board.Put(P.Queen, White, At());
            board.Put(P.Queen, Black, At(N));
            board.Put(P.Ant, White, At(S));
            board.Put(P.Ant, Black, At(N, N));
            // The start is stored once, as the position's first occurrence.
            game.StoreCurrentPositionInHistory();

            // Each ant shuttles between two cells: index i is where it stands, and 1 - i is where
            // it goes.
            BoardCoord2D[] whiteAnt = { At(S), At(SE) }, blackAnt = { At(N, N), At(N, NE) };
            for (int occurrence = 2; occurrence <= 4; occurrence++)
            {
                // At i = 0 both ants step away, and at i = 1 they step back, so each pass of the
                // outer loop ends on the starting position again.
                for (int i = 0; i < 2; i++)
                {
                    board.MovePiece(whiteAnt[i], board.Top(whiteAnt[i]), whiteAnt[1 - i], null, White);
                    game.StoreCurrentPositionInHistory();
                    board.MovePiece(blackAnt[i], board.Top(blackAnt[i]), blackAnt[1 - i], null, Black);
                    game.StoreCurrentPositionInHistory();
                }
                // The count is occurrences minus one: 1, 2, then 3. Only the fourth occurrence,
                // passed as 3, ends the game in a tie.
                Assert.Equal(occurrence - 1, game.NumRepeatedPositions);
                GameOutcome outcome = HiveController.CheckIsGameOver(board, players, game.NumRepeatedPositions);
                if (occurrence < 4)
                    Assert.Null(outcome);
                else
                    AssertOutcome(outcome, Result.Tie, Result.Tie);
            }
        }
    }
}
