using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Steamworks;
using AlreVan.GameCommon;
using FakeNunit = AlreVan.GameCommon.FakeNunit;
using AlreVan.BoardGames.BoardGameCommon;
using AlreVan.BoardGames.BoardGameCommon.AI;
using AlreVan.BoardGames.Hive.AI;
using AlreVan.BoardGames.Hive.GamePieces;
using AlreVan.BoardGames.Hive.Plies;
using Microsoft.Xna.Framework.Steam.Net;

namespace AlreVan.BoardGames.Hive
{
    /// <summary>
    /// Runs one player's turns in a live Hive game and also serves the minimax search, whose
    /// methods work on tree nodes instead of the live game data.
    /// </summary>
    public class HivePlayerController : BoardGamePlayerController<HivePlayerData, HiveController>, IMinimaxBoardGamePlayerController<HiveGameTreeNode, HivePlayerArmyType, HiveBoard, HivePlayerData>
    {
        #region Attributes
        private const int QueenPieceType = 3;

        protected HiveBoardEvaluator hiveBoardEvaluator;
        private PacketWriter _packetWriter;
        static string _trashString;
        #endregion Attributes

        #region Constructors
        public HivePlayerController(IPlayer<HivePlayerData> player, HiveController gameController) : base(player, gameController)
        {
            hiveBoardEvaluator = new HiveBoardEvaluator(player);
            _packetWriter = new PacketWriter();
        }

        public override void NewGame()
        {
            base.NewGame();
            //ensure that this player's ply history is cleared out
            Player.Data.Reset(GameController.GameData.GameSettings);
        }
        #endregion Constructors

        #region Properties
        public override bool IsHuman { get { return true; } }
        #endregion Properties

        #region Turn methods
        public override void OnTurnStart()
        {
            base.OnTurnStart();
            // Runs at every turn start, so a player left with no legal ply is passed without any
            // input.
            PassIfNoValidMoves();
        }

        public override void OnTurnEnd()
        {
        }

        public void PassIfNoValidMoves()
        {
            //Check if we have no moves... if so, we will pass for the player's sake.
            if (!HasAtLeastOneMove())
            {
                // true marks the pass as automatic; EnactPly then sets
                // LastMoveWasAutomaticallyPassed and may grant the opponent's blocking
                // achievement.
                HivePly_Pass pass = Factory<HivePly_Pass>.Create(true);
                EnactPly(pass);
                pass.Dispose();
            }
            else
            {
                // Cleared whenever the player has a move, so the flag reflects this turn rather
                // than an earlier automatic pass.
                Player.Data.LastMoveWasAutomaticallyPassed = false;
            }
        }

        public bool HasAtLeastOneMove()
        {
            return HasAtLeastOneMove(GameController.GameData.Board, GameController.GameData.GameSettings, Player.Data);
        }

        public static bool HasAtLeastOneMove(HiveBoard board, HiveGameSettings gameSettings, HivePlayerData playerData)
        {
            // An empty board always counts as having a move; no placement or movement is checked
            // then.
            bool hasMove = board.NumPieces == 0;

            //Check if he can place another tile, by checking if he has at least one tile that can be placed, and if he has at least one open spot to place it
            if (!hasMove)
            {
                hasMove = CanPlaceAPiece(board, gameSettings, playerData);

                //Check for the pieces currently on the board that could be moved in some way
                if (!hasMove && playerData.QueenHasBeenPlaced)
                {
                    // Movement is only checked once this player's queen is placed. Every occupant
                    // of every stack is tested, each given this player's army type.
                    foreach (var space in board.SpacesDict)
                    {
                        HiveSpace hiveSpace = space.Value;
                        for (int p = 0; p < hiveSpace.Occupants.Count; p++)
                        {
                            IHiveGamePiece hgp = (IHiveGamePiece)hiveSpace.Occupants[p];
                            if (hgp.HasAtLeastOneMove(board, hiveSpace, playerData.PlayerArmyType))
                            {
                                hasMove = true;
                                break;
                            }
                        }
                        // The inner break only leaves the occupant loop; this ends the scan of
                        // spaces.
                        if (hasMove)
                            break;
                    }
                }
            }
            return hasMove;
        }

        public bool CanPlaceAPiece()
        {
            return CanPlaceAPiece(GameController.GameData.Board, GameController.GameData.GameSettings, Player.Data);
        }

        public static bool CanPlaceAPiece(HiveBoard board, HiveGameSettings gameSettings, HivePlayerData playerData)
        {
            bool canPlaceAPiece = false;
            if (!playerData.OutOfTiles)
            {
                foreach (var hiveGamePieceSet in playerData.TilesForPlacement.Values)
                {
                    if (hiveGamePieceSet.Count > 0)
                    {
                        // Placement depends on piece type, not instance, so the first piece of a
                        // set stands for all of them.
                        IHiveGamePiece testGamePiece = hiveGamePieceSet[0];
                        var possiblePlacements = Factory<BList<BoardCoord2D>>.Create(50);
                        testGamePiece.GetValidPlacements(board, gameSettings, possiblePlacements);

                        // Stops at the first type with any legal spot; one is enough to answer the
                        // question.
                        if (possiblePlacements.Count > 0)
                        {
                            canPlaceAPiece = true;
                            break;
                        }
                        possiblePlacements.Dispose();
                    }
                }
            }
            return canPlaceAPiece;
        }

        public void OnTurnPassed()
        {
            MessageBoxUtil.Notify(Player.Data.PlayerArmyType.ArmyTypeName + " has no moves. Turn automatically passed.");
        }

        #endregion Turn methods

        #region Update/Undo Methods
        public override void Update(GameTime gameTime)
        {
        }

        public void UndoPly()
        {
            if (GameController.GameData.PlyHistory.Count > 0)
            {
                IHivePly plyToUndo = (IHivePly)GameController.GameData.PlyHistory.Pop();

                //also, pop the last entry from the poisition history so that we undo the repeated position undo information
                if (GameController.GameData.PositionHistory.Count > 0)
                {
                    GameController.GameData.PositionHistory.RemoveAt(GameController.GameData.PositionHistory.Count - 1);
                }

                if (GameController.GameData.PositionHistory.Count > 0)
                {
                    GameController.GameData.PositionHistory.RemoveAt(GameController.GameData.PositionHistory.Count - 1);
                }

                HiveBoard board = GameController.GameData.Board;
                HivePlayerData activePlayerData = Player.Data;
                // The undone ply is applied to the side opposite this controller's player: its
                // pass flag is cleared and a placed tile goes back to its tiles.
                HivePlayerData inactivePlayerData = (HivePlayerData)GameController.GameData.GetPlayerByPlayerArmyType(activePlayerData.PlayerArmyType.OtherType()).Data;

                //check for double passes... see if the plies are pass plies
                if (plyToUndo is HivePly_Pass)
                {
                    //here is where the inactive player data got recorded... we must decide whether to undo it
                    inactivePlayerData.LastMoveWasAutomaticallyPassed = false;

                    //there is nothing to do to the board... just nothing!
                    this.OnPlyFinished();
                }
                else if (plyToUndo is HivePly_Placement)
                {
                    HivePly_Placement placementPly = (HivePly_Placement)plyToUndo;

                    //take the piece from the board
                    IHiveGamePiece hiveGamePiece = (IHiveGamePiece)board.GetSpace(placementPly.LocationToPlacePiece).GetTopOccupant();
                    // Undo takes the latest ply only, so the piece it placed is still the top
                    // occupant at that coordinate.
                    board.RemovePiece(placementPly.LocationToPlacePiece, hiveGamePiece);

                    //undo the Data change (force the specific piece back into the set of pieces to place)
                    inactivePlayerData.RestoreTileToAvailableTiles(hiveGamePiece);

                    this.OnPlyFinished();
                }
                else if (plyToUndo is HivePly_Movement)
                {
                    HivePly_Movement movementPly = (HivePly_Movement)plyToUndo;

                    HiveSpace hiveSpace = board.GetSpace(movementPly.DestinationLocation);
                    IHiveGamePiece hgp = (IHiveGamePiece)hiveSpace.GetTopOccupant();

                    // Moves the top piece back from destination to source. OnPlyFinished is the
                    // completion callback here, so the finished event fires when the move ends,
                    // not immediately as for the other ply types.
                    board.MovePiece(movementPly.DestinationLocation, hgp, movementPly.SourceLocation, this.OnPlyFinished);
                }
                else
                {
                    // OnPlyFinished still fires after the failed assertion, so anything waiting on
                    // the finished event is not left waiting.
                    FakeNunit.Assert.Fail("Tried to UNDO a HivePly which is not of a known/handled type. Ply: " + plyToUndo);
                    this.OnPlyFinished();
                }
            }
            else
            {
                Logger.log(LogLevel.Info, "Tried to pop a move off of the move history (undo the move) but there were no moves to undo.");
                MessageBoxUtil.Notify("Could not undo yet... there are no moves to undo!");
            }
        }

        public void EnactPly(IHivePly ply)
        {
            //store off the game over here, because after applying the ply, it may not be true
            bool gameOverBeforePlyApplied = GameController.GameData.IsGameOver;

            //store off if the move is pillbug powered BEFORE the ply is applied
            bool pilloted = false;

            // The ply is recorded before it is sent or applied, so history already holds it when
            // the turn-end and achievement code run.
            GameController.GameData.PlyHistory.Push(ply);

            GameController.AllowShowingStacks = false;
            GameController.StopShowingCoveredPiecesInstantly();

            //If Online:
            //send the ply data to the network (if this is distributed)
            if (GameController.GameData.NetworkSession != null && !GameController.GameData.NetworkSession.IsDisposed)
            {
                // Only plies made by a local gamer are written to the session, sent reliably and
                // in order so peers receive them in the sequence they were made.
                if (Player.Data.NetworkGamer.IsLocal)
                {
                    ply.Write(_packetWriter);
                    ((LocalNetworkGamer)Player.Data.NetworkGamer).SendData(_packetWriter, SendDataOptions.ReliableInOrder);
                }
            }

            ply.PlaySound(GameController);

            if (ply is HivePly_Pass)
            {
                HivePly_Pass hpp = (HivePly_Pass)ply;
                if (hpp.WasAutomatic)
                {
                    Player.Data.LastMoveWasAutomaticallyPassed = true;

                    //consider for achievements
                    IPlayer<HivePlayerData> otherPlayer = (IPlayer<HivePlayerData>)GameController.GameData.GetPlayerByPlayerArmyType(Player.Data.PlayerArmyType.OtherType());
                    // The achievement goes to the opponent who forced the pass, and only when that
                    // opponent is a local human whose gamer tag matches the current Steam account.
                    if (otherPlayer.IsLocalHuman && otherPlayer.Data.GamerTag == Steam.GetUserAccountID().ToString())
                    {
                        // Checked first so an already earned achievement is not unlocked and
                        // committed again.
                        if (!Steam.Stats.HasEarnedAchievement("ACH_BLOCKMOVES"))
                        {
                            Steam.Stats.UnlockAchievement("ACH_BLOCKMOVES");
                            Steam.Stats.CommitStats();
                        }
                    }
                }
                // A pass ends the turn at once; OnPlyFinished is called directly because no board
                // change is animated.
                OnTurnPassed();
                GameController.PlayerIsDoneWithTurn();

                this.OnPlyFinished();
            }
            else
            {
                if (ply is HivePly_Movement)
                {
                    HivePly_Movement hpm = (HivePly_Movement)ply;

                    HiveSpace hs = GameController.GameData.Board.GetSpace(hpm.SourceLocation); //do this BEFORE the ply is allowed to modify the board
                    // pilloted must be worked out from the board before the move; after
                    // EnactPlyOnState the piece is no longer at SourceLocation.
                    IHiveGamePiece hgp = (IHiveGamePiece)hs.GetTopOccupant();

                    //determine if the move is pillbug powered
                    pilloted = Pillbug.IsValidPillbugPoweredMove(
                       hgp,
                       GameController.GameData.Board,
                        hs,
                        hpm.DestinationLocation,
                        Player.Data.PlayerArmyType);
                }

                // The board change goes through the same static path the search uses;
                // OnPlyFinished is handed on as the callback for movement.
                EnactPlyOnState(ply, GameController.GameData.Board, Player.Data, this.OnPlyFinished);

                //Increment the number of Hive Tiles that have been placed
                if (ply is HivePly_Placement)
                {
                    GameController.GameData.NumTilesPlaced++;
                }
                else if (ply is HivePly_Movement)
                {
                    GameController.GameData.NumTilesMoved++;
                }

                //rumble
                if (Player.Data.LogicalGamerIndex != null)
                {
                    // Only players with a logical gamer index get rumble feedback.
                    Game<HiveGameData, HiveGameSettings, HivePlayerData>.RumbleManager.StartRumble(GameController.CurrentGameTime, Player.Data.LogicalGamerIndex.Value, 0.1);
                }

                GameController.PlayerIsDoneWithTurn();

                // Movement plies fire OnPlyFinished through the MovePiece callback; calling it
                // here as well would fire the event twice.
                if (!(ply is HivePly_Movement))
                {
                    this.OnPlyFinished();
                }
            }

            // True only on the ply that takes the game from running to over; a game already over
            // before this ply reports false.
            bool gameOverAfterPlyApplied = !gameOverBeforePlyApplied && GameController.GameData.IsGameOver; //if the game wasn't over before, but it is now

            //Grant Achievements at the end of a turn
            HiveAchievements.GrantAchievementsAtEndOfTurn(this, ply, gameOverAfterPlyApplied, pilloted);
        }

        //used to finish the last step of a ply - firing the callback in game data that the ply has been enacted
        private void OnPlyFinished()
        {
            GameController.GameData.FirePlyAnimationFinished();
        }

        /// <summary>
        /// Applies a ply to any board and player data, for the live game and for search nodes
        /// alike. It does not touch history, tile counters or turn order. plyFinished may be null
        /// and is only passed on for movement.
        /// </summary>
        public static void EnactPlyOnState(IHivePly ply, HiveBoard board, HivePlayerData activePlayerData, PlyFinishedCallback plyFinished)
        {
            if (ply is HivePly_Pass)
            {
                HivePly_Pass hpp = (HivePly_Pass)ply;
                if (hpp.WasAutomatic)
                {
                    activePlayerData.LastMoveWasAutomaticallyPassed = true;
                }
            }
            else if (ply is HivePly_Placement)
            {
                HivePly_Placement hpp = (HivePly_Placement)ply;

                // The first tile in the set for the ply's piece type is used; the ply names a
                // type, not a specific tile.
                IHiveGamePiece piece = activePlayerData.TilesForPlacement[(int)hpp.PieceTypeToPlace].First();
                // Owner is set at placement; move generation compares against it when choosing
                // which pieces this player may move.
                piece.Owner = activePlayerData.PlayerArmyType;

                HiveController.PlacePieceForData(hpp.LocationToPlacePiece, piece, board, activePlayerData);
            }
            else if (ply is HivePly_Movement)
            {
                HivePly_Movement hpm = (HivePly_Movement)ply;
                HiveSpace hs = board.GetSpace(hpm.SourceLocation); //do this BEFORE the ply is allowed to modify the board
                IHiveGamePiece hgp = (IHiveGamePiece)hs.GetTopOccupant();

                board.MovePiece(hpm.SourceLocation, hgp, hpm.DestinationLocation, plyFinished, activePlayerData.PlayerArmyType);
            }
            else
            {
                FakeNunit.Assert.Fail("Tried to enact a HivePly which is not of a known/handled type. Ply: " + ply);
            }
        }
        #endregion Update/Undo Methods

        #region AI Methods

        public void GetAllPossiblePlies(GameTreeNode<HiveGameTreeNode, HivePlayerArmyType, HiveBoard, HivePlayerData> node, BList<IPly> allPossiblePlies)
        {
            HivePlayerData activePlayerData = (HivePlayerData)node.GetActivePlayer();

            //1 - account for placing a piece (query all pieces this player would be allowed to place)
            if (!activePlayerData.OutOfTiles)
            {
                foreach (var entry in activePlayerData.TilesForPlacement)
                {
                    if (entry.Value.Count > 0)
                    {
                        //if the queen must be placed next, only the queen is considered
                        if (!activePlayerData.NextPlacementMustBeQueen() || entry.Key == QueenPieceType)
                        {
                            //we can just test using the first piece of the set... because as of now, the placement is based on game piece type, not the strict instance
                            //if we're looking at placement, choosing a different game piece in a set like "other spiders" will yield the same result.
                            IHiveGamePiece testGamePiece = entry.Value[0];

                            //We need a buffer of results from GetValidPlacements; it is allocated once here.
                            BList<BoardCoord2D> possiblePlacements = Factory<BList<BoardCoord2D>>.Create(50);

                            //get the valid placements of that piece on the board
                            testGamePiece.GetValidPlacements(node.Board, GameController.GameData.GameSettings, possiblePlacements);

                            //consider each of these locations
                            foreach (BoardCoord2D newLocation in possiblePlacements)
                            {
                                //possible move
                                HivePly_Placement placementPly = Factory<HivePly_Placement>.Create(newLocation);
                                // The ply records only the type; the actual tile is picked when
                                // the ply is enacted.
                                placementPly.PieceTypeToPlace = testGamePiece.PieceType;
                                allPossiblePlies.Add(placementPly);
                            }
                            //put this list back... we're done with it... if it got resized to be big, that's okay.
                            possiblePlacements.Dispose();
                        }
                    }
                }
            }

            //2 - account for moving a piece on the board already
            if (activePlayerData.QueenHasBeenPlaced)
            {
                HivePlayerArmyType buildingPlayer = node.GetActivePlayer().PlayerArmyType;

                foreach (var keyValPair in node.Board.SpacesDict)
                {
                    HiveSpace hiveSpace = keyValPair.Value;
                    // Only the top piece of each stack is considered for movement, and only if
                    // this player owns it.
                    IHiveGamePiece hgp = (IHiveGamePiece)hiveSpace.GetTopOccupant();

                    if (hgp != null && hgp.Owner == activePlayerData.PlayerArmyType)
                    {
                        MovementRestriction restriction = null;
                        AlreVan.GameCommon.IReadOnlyList<BoardCoord2D> validMoves = hgp.GetValidMoves(node.Board, hiveSpace, buildingPlayer, out restriction);
                        for (int m = 0; m < validMoves.Count; m++)
                        {
                            BoardCoord2D newLocation = validMoves[m];
                            allPossiblePlies.Add(Factory<HivePly_Movement>.Create(hiveSpace.Coord, newLocation));
                        }
                    }
                }
            }

            // A pass is added only when nothing else is legal, so the search always has at least
            // one ply to try.
            if (allPossiblePlies.Count == 0)
                allPossiblePlies.Add(Factory<HivePly_Pass>.Create(true));
        }

        public double GetScoreForNode(GameTreeNode<HiveGameTreeNode, HivePlayerArmyType, HiveBoard, HivePlayerData> node)
        {
            // Detailed scoring text is not wanted here; it is written into _trashString and
            // dropped.
            return GetScoreForNode(node, false, ref _trashString);
        }

        public double GetScoreForNode(GameTreeNode<HiveGameTreeNode, HivePlayerArmyType, HiveBoard, HivePlayerData> node, bool logDetails, ref string details)
        {
            // Stays double.MinValue if the outcome result is not recognised.
            double score = double.MinValue;

            ZeroSumGameOutcome outcome = (ZeroSumGameOutcome)this.CheckIsGameOver(node);

            if (outcome != null)
            {
                ZeroSumGameOutcome.Result result = outcome.ResultsByArmy[Player.Data.PlayerArmyType];

                if (result == ZeroSumGameOutcome.Result.WIN)
                {
                    // Wins and losses use the extreme doubles, so a decided game ranks at or
                    // beyond any heuristic score; a tie scores 0.
                    score = double.MaxValue;
                }
                else if (result == ZeroSumGameOutcome.Result.LOSS)
                {
                    score = double.MinValue;
                }
                else if (result == ZeroSumGameOutcome.Result.TIE)
                {
                    score = 0;
                }
                else
                {
                    FakeNunit.Assert.Fail("ZeroSumGameOutcome not understood while scoring a GameTreeNode for AI. Result was: " + result);
                }
            }
            else
            {
                //use board evaluation method
                score = hiveBoardEvaluator.Heuristic_AlreVan_1((HiveGameTreeNode)node, GameController.GameData.GameSettings, logDetails, ref details);
            }

            return score;
        }

        public IPly GetEmergencyPly()
        {
            //at this point, there were no plies found, so pass.
            return Factory<HivePly_Pass>.Create(true);
        }

        public GameTreeNode<HiveGameTreeNode, HivePlayerArmyType, HiveBoard, HivePlayerData> GetRootNode()
        {
            BList<HivePlayerData> playerDatas = Factory<BList<HivePlayerData>>.Create();

            for (int p = 0; p < GameController.GameData.Players.Count; p++)
            {
                var player = GameController.GameData.Players[p];
                playerDatas.Add(player.Data);
            }

            HiveGameTreeNode hgtn = Factory<HiveGameTreeNode>.Create(GameController.GameData.Board, playerDatas);
            playerDatas.Dispose();
            return hgtn;
        }
        public GameTreeNode<HiveGameTreeNode, HivePlayerArmyType, HiveBoard, HivePlayerData> ModifyNode(GameTreeNode<HiveGameTreeNode, HivePlayerArmyType, HiveBoard, HivePlayerData> initialNode, IPly ply)
        {
            HiveGameTreeNode initialHiveTreeNode = (HiveGameTreeNode)initialNode;

            // The ply is applied to a copy so the parent node stays as it was for its other
            // children.
            HiveGameTreeNode hiveTreeNode = initialHiveTreeNode.Copy();

            HivePlayerData activePlayerDataForNode = (HivePlayerData)hiveTreeNode.GetActivePlayer();

            if (ply is HivePly_Placement)
            {
                //for placement plies, we must clear the position history out, because the game will now be locked in its
                //position until the currently playing player decides to move a board piece
                //See the Hive ruleset under "Repetition"
                hiveTreeNode.PositionHistory.Clear();
            }

            //5 - apply the plies to the board of the node so that we can recurse and build a tree out of it
            EnactPlyOnState((IHivePly)ply, hiveTreeNode.Board, activePlayerDataForNode, null);

            //6 - the next person gets to play...
            hiveTreeNode.SwitchActivePlayer();

            return hiveTreeNode;
        }

        public GameOutcome CheckIsGameOver(GameTreeNode<HiveGameTreeNode, HivePlayerArmyType, HiveBoard, HivePlayerData> node)
        {
            HiveGameTreeNode hgtn = (HiveGameTreeNode)node;
            // Uses the node's board, player data and repeated-position count, not those of the
            // live game.
            return HiveController.CheckIsGameOver(hgtn.Board, hgtn.PlayerDatas, hgtn.NumRepeatedPositions);
        }

        #endregion AI Methods
    }
}
