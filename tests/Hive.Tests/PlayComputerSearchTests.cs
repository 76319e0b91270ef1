using System;
using System.Collections.Generic;
using AlreVan.BoardGames.BoardGameCommon;
using AlreVan.BoardGames.BoardGameCommon.AI;
using AlreVan.BoardGames.Hive;
using AlreVan.BoardGames.Hive.AI;
using AlreVan.BoardGames.Hive.GamePieces;
using AlreVan.BoardGames.Hive.Plies;
using AlreVan.GameCommon;
using Xunit;

namespace Hive.Tests
{
    /// <summary>
    /// The computer's search (the tree interface of the player controller, HivePlayerController) and its board
    /// evaluator, on positions reached by playing through the game controller: a searched node must stand for
    /// the position it claims to be.
    /// </summary>
    [Collection("Game")]
    public class PlayComputerSearchTests
    {
        readonly GameHarness h;
        public PlayComputerSearchTests(GameHarness h) { this.h = h; }

        /// <summary>Pass and Play, White first; both place a spider, then both their queens. White is to play.</summary>
        void StartWithBothQueensPlaced(bool pillbug)
        {
            PlayDriver.StartGame(h, m => m.Hotseat(LogicalGamerIndex.One), HiveScreenIdentifier.GameSettingsScreen, s =>
            {
                s.Colors = HiveSetting_Colors.P1_IsWhite;
                s.WhoGoesFirst = HiveSetting_WhoGoesFirst.P1;
                s.PillbugEnabled = pillbug;
            });
            PlayDriver.Place(h, pillbug ? HiveGamePieceType.Pillbug : HiveGamePieceType.Spider);
            PlayDriver.Place(h, HiveGamePieceType.Spider);
            PlayDriver.Place(h, pillbug ? HiveGamePieceType.Grasshopper : HiveGamePieceType.Queen);
            PlayDriver.Place(h, HiveGamePieceType.Queen);
            if (pillbug)
            {
                PlayDriver.Place(h, HiveGamePieceType.Queen);
                PlayDriver.Place(h, HiveGamePieceType.Ant);
            }
        }

        /// <summary>Call on the game thread.</summary>
        HivePlayerController ActiveController()
        {
            return (HivePlayerController)h.Game.Data.GetActivePlayer().Controller;
        }

        /// <summary>The score the active player's evaluator gives the node reached from the live position by the ply.</summary>
        double SearchedScore(IHivePly ply)
        {
            return h.OnGameThread(() =>
            {
                HivePlayerController controller = ActiveController();
                var root = controller.GetRootNode(); // wraps the live board: never disposed
                var node = controller.ModifyNode(root, ply);
                double score = controller.GetScoreForNode(node);
                node.Dispose();
                return score;
            });
        }

        double LiveScore(HivePlayerController controller)
        {
            return h.OnGameThread(() => controller.GetScoreForNode(controller.GetRootNode()));
        }

        /// <summary>The evaluator scores the node's position: its own player data (one ant fewer to place).</summary>
        [Fact]
        public void ASearchedPlacementScoresAsTheSamePlacementPlayedForReal()
        {
            StartWithBothQueensPlaced(false);
            HivePlayerController white = (HivePlayerController)PlayDriver.ActivePlayer(h).Controller;

            BoardCoord2D antAt = h.OnGameThread(() =>
            {
                BList<BoardCoord2D> coords = Factory<BList<BoardCoord2D>>.Create(50);
                h.Game.Data.GetActivePlayerData().TilesForPlacement[(int)HiveGamePieceType.Ant][0].GetValidPlacements(h.Game.Data.Board, h.Game.Data.GameSettings, coords);
                BoardCoord2D first = coords[0];
                coords.Dispose();
                return first;
            });
            HivePly_Placement placement = h.OnGameThread(() => Factory<HivePly_Placement>.Create(antAt));
            placement.PieceTypeToPlace = HiveGamePieceType.Ant;
            double searched = SearchedScore(placement);
            PlayDriver.Place(h, HiveGamePieceType.Ant, c => c == antAt);
            Assert.Equal(LiveScore(white), searched);

            Assert.True(h.GoTo(ScreenIdentifier.MainMenu));
        }

        [Fact]
        public void ReachingOneChildAgainAndAgainIsNoRepetitionDraw()
        {
            StartWithBothQueensPlaced(false);
            BoardCoord2D queenAt = h.OnGameThread(() => h.Game.Data.Board.GetQueenIfPlaced(HivePlayerArmyType.White).Space.Coord);
            BoardCoord2D to = PlayDriver.MovesOf(h, queenAt)[0];
            h.OnGameThread(() =>
            {
                HivePlayerController controller = ActiveController();
                var root = controller.GetRootNode();
                HivePly_Movement move = Factory<HivePly_Movement>.Create(queenAt, to);
                // the search visits a child several times (pre-scoring, then the search itself, at each depth)
                for (int visit = 0; visit < 4; visit++)
                {
                    var node = controller.ModifyNode(root, move);
                    Assert.Null(controller.CheckIsGameOver(node));
                    node.Dispose();
                }
            });
            Assert.True(h.GoTo(ScreenIdentifier.MainMenu));
        }

        [Fact]
        public void ACopiedNodeOffersTheSamePliesAsTheLiveBoard()
        {
            StartWithBothQueensPlaced(true);
            h.OnGameThread(() =>
            {
                HivePlayerController controller = ActiveController();
                var root = controller.GetRootNode();
                var copy = ((HiveGameTreeNode)root).Copy();
                Assert.Equal(Plies(controller, root), Plies(controller, copy));
                copy.Dispose();
            });
            Assert.True(h.GoTo(ScreenIdentifier.MainMenu));
        }

        /// <summary>
        /// Black's movable ant and queen stand on either side of White's queen: for White's evaluator their mobility
        /// counts against White (the multiplier for mobility next to a queen once took the enemy's negative weight,
        /// which the enemy's weight turned into a bonus for White).
        /// </summary>
        [Fact]
        public void EnemyMobilityNextToTheFriendlyQueenCountsAgainstTheFriendlySide()
        {
            BoardCoord2D queenAt = HiveController.DEFAULT_STARTING_COORDS;
            PlayDriver.StartOnSetBoard(h, b =>
            {
                b[queenAt] = Tuple.Create(HivePlayerArmyType.White, HiveGamePieceType.Queen);
                b[HexSpace.CoordsInDirection(queenAt, HexDirection.AboveCenter)] = Tuple.Create(HivePlayerArmyType.Black, HiveGamePieceType.Ant);
                b[HexSpace.CoordsInDirection(queenAt, HexDirection.BelowCenter)] = Tuple.Create(HivePlayerArmyType.Black, HiveGamePieceType.Queen);
            });
            IPlayer<HivePlayerData> white = PlayDriver.Player(h, 0);
            HiveGameTreeNode root = h.OnGameThread(() => (HiveGameTreeNode)((HivePlayerController)white.Controller).GetRootNode());
            string details = h.OnGameThread(() =>
            {
                string log = null;
                new HiveBoardEvaluator(white).Heuristic_AlreVan_1(root, h.Game.Data.GameSettings, true, ref log);
                return log;
            });
            string enemyMobility = Array.Find(details.Split('\n'), line => line.Contains("EnemyTotalAvailableMoves"));
            Assert.True(double.Parse(enemyMobility.Substring(enemyMobility.LastIndexOf('=') + 1), System.Globalization.CultureInfo.InvariantCulture) < 0, enemyMobility);

            // the older dumbot heuristic scores the same board, queens and all (its tables weigh no queen)
            double dumbot = h.OnGameThread(() => new HiveBoardEvaluator(white).Heuristic_Dumbot(root, h.Game.Data.GameSettings));
            Assert.False(double.IsNaN(dumbot));
            Assert.True(h.GoTo(ScreenIdentifier.MainMenu));
        }

        static SortedSet<string> Plies(HivePlayerController controller, GameTreeNode<HiveGameTreeNode, HivePlayerArmyType, HiveBoard, HivePlayerData> node)
        {
            BList<IPly> plies = Factory<BList<IPly>>.Create();
            controller.GetAllPossiblePlies(node, plies);
            SortedSet<string> names = new SortedSet<string>();
            foreach (IPly ply in plies)
            {
                names.Add(ply.ToString());
                ply.Dispose();
            }
            plies.Dispose();
            return names;
        }
    }
}
