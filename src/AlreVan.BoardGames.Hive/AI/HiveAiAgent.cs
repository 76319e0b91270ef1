using System;
using System.Collections.Generic;
using AlreVan.BoardGames.BoardGameCommon;
using AlreVan.BoardGames.BoardGameCommon.AI;
using AlreVan.BoardGames.Hive.Controllers;
using AlreVan.BoardGames.Hive.GamePieces;
using AlreVan.BoardGames.Hive.Plies;
using AlreVan.GameCommon;

namespace AlreVan.BoardGames.Hive.AI
{
    /// <summary>
    /// A simple AI agent that uses the MiniMax algorithm with A-B pruning
    /// to choose a strong or even optimal move given a search depth limit.
    /// </summary>
    public abstract class HiveAiAgent : MinimaxBoardGameAgent<HiveGameTreeNode, IHivePly, HiveGameSettings, HivePlayerData, HivePlayerArmyType, HiveController, HivePlayerController, HiveGameData, HiveBoard>
    {
        /// <summary>
        /// Keys are (int)HiveGamePieceType values. GetRandomPieceByWeight reads the values as
        /// probabilities in enumeration order. If they sum to less than 1, the leftover share
        /// selects Ant. A type with no entry is never drawn.
        /// </summary>
        protected Dictionary<int, double> OpeningWeightByPieceType;


        public HiveAiAgent(HiveComputerPlayerController computerPlayerController)
            : base(computerPlayerController)
        {
            // These defaults sum to 1.0 (0.01 + 0.04 + 0.70 + 0 + 0.25). Subclasses replace the
            // whole dictionary instead of editing it.
            OpeningWeightByPieceType = new Dictionary<int, double> {   {(int)HiveGamePieceType.Ant, 1.0/100 },
                                                                       {(int)HiveGamePieceType.Beetle, 4.0/100 },
                                                                       {(int)HiveGamePieceType.Grasshopper, 70.0/100 },
                                                                       {(int)HiveGamePieceType.Ladybug, 0.0/100 },
                                                                       {(int)HiveGamePieceType.Spider, 25.0/100 } };
        }


        public override IHivePly CalculateNextPly()
        {
            // Check for opening move.
            IHivePly nextMove = null;
            // The opening rules cover only boards with 0 to 3 pieces. The minimax search takes
            // over from 4 pieces on, or whenever GetHiveOpening returns null.
            if (BoardGamePlayerController.GameController.GameData.Board.NumPieces <= 3)
            {
                nextMove = GetHiveOpening();
            }

            // We couldn't find an opening move so use the AlphaBeta algorithm.
            if (nextMove == null)
            {
                nextMove = base.CalculateNextPly();
            }

            return nextMove;
        }
        
        
        /// <summary>
        /// Return an Opening ply. This only applies when the game board has less than 4 pieces.
        /// 0 Pieces: Play a Placement at the default starting coords by random tile selection.
        /// 1 Piece: Play a Placement one space up to the right of the existing piece by random tile selection.
        /// 2 or 3 Pieces: Play a Placement at the first valid placement, preferring a Ladybug tile, else by random tile selection.
        /// Return null if no opening ply could be found.
        /// </summary>
        protected IHivePly GetHiveOpening()
        {
            IHivePly hiveOpeningPly = null;

            // Depending on the number of pieces, perform the opening move.
            int numPieces = BoardGamePlayerController.GameController.GameData.Board.NumPieces;
            if (numPieces == 0)
            {
                // The very first ply of the game always lands on the fixed starting coord, with a
                // weighted random type.
                hiveOpeningPly = Factory<HivePly_Placement>.Create(HiveController.DEFAULT_STARTING_COORDS);
                ((HivePly_Placement)hiveOpeningPly).PieceTypeToPlace = GetRandomPieceByWeight();
            }
            else if (numPieces == 1)
            {
                // Find an arbitrary piece in the level 0, and play a placement one space up to the right.
                foreach (KeyValuePair<BoardCoord2D, HiveSpace> keyValue in BoardGamePlayerController.GameController.GameData.Board.SpacesDict)
                {
                    HiveSpace hiveSpace = keyValue.Value;
                    if (hiveSpace != null && !hiveSpace.IsEmpty())
                    {
                        // The second piece goes AboveRight of the first occupied space found on
                        // the hex grid. The loop stops at that space.
                        BoardCoord2D newCoord = HexSpace.CoordsInDirection(hiveSpace.Coord, HexDirection.AboveRight);
                        hiveOpeningPly = Factory<HivePly_Placement>.Create(newCoord);
                        ((HivePly_Placement)hiveOpeningPly).PieceTypeToPlace = GetRandomPieceByWeight();
                        break;
                    }
                }
            }
            else if (numPieces == 2 || numPieces == 3)
            {
                // If we've made the first move, place the piece on a tile that can move out to any space with really high probability.
                BSet<IHiveGamePiece> possiblePiecesToPlace;
                // A Ladybug is used if one remains. Otherwise a weighted random type is drawn.
                // This fallback indexer expects the drawn type to have an entry in
                // TilesForPlacement. The random draw never yields Ladybug while its weight is 0.
                if (!BoardGamePlayerController.Player.Data.TilesForPlacement.TryGetValue((int)HiveGamePieceType.Ladybug, out possiblePiecesToPlace) || possiblePiecesToPlace.Count == 0)
                {
                    possiblePiecesToPlace = BoardGamePlayerController.Player.Data.TilesForPlacement[(int)GetRandomPieceByWeight()];
                }

                // The fallback set can also be empty. In that case no opening is produced, and the
                // search decides the move.
                if (possiblePiecesToPlace.Count > 0)
                {
                    // Takes the first piece in the set and its first valid placement, without
                    // scoring either.
                    IHiveGamePiece placementPiece = possiblePiecesToPlace[0];
                    BList<BoardCoord2D> validPlacements = Factory<BList<BoardCoord2D>>.Create(50);
                    placementPiece.GetValidPlacements(BoardGamePlayerController.GameController.GameData.Board, BoardGamePlayerController.GameController.GameData.GameSettings, validPlacements);
                    if (validPlacements.Count > 0)
                    {
                        BoardCoord2D coordToPlace = validPlacements[0];
                        hiveOpeningPly = Factory<HivePly_Placement>.Create(coordToPlace);
                        ((HivePly_Placement)hiveOpeningPly).PieceTypeToPlace = placementPiece.PieceType;
                    }
                    // Disposed whether or not a placement was found.
                    validPlacements.Dispose();
                }
            }
            return hiveOpeningPly;
        }


        /// <summary>
        /// Roulette-wheel draw over OpeningWeightByPieceType. A uniform pick in [0,1) has each
        /// weight subtracted from it until one weight exceeds what is left. With the base weights
        /// and pick 0.3: Ant leaves 0.29, Beetle leaves 0.25, then Grasshopper's 0.70 exceeds 0.25,
        /// so Grasshopper is chosen.
        /// </summary>
        private HiveGamePieceType GetRandomPieceByWeight()
        {
            // Returned when the pick outlasts every weight, which can only happen when the weights
            // sum to less than 1.
            HiveGamePieceType selectedPieceType = HiveGamePieceType.Ant;

            Random generator = new Random();
            double pick = generator.NextDouble();
            foreach (KeyValuePair<int, double> keyValuePair in OpeningWeightByPieceType)
            {
                // A zero weight can never win, because pick is never negative.
                if (keyValuePair.Value > pick)
                {
                    selectedPieceType = (HiveGamePieceType)keyValuePair.Key;
                    break;
                }
                pick -= keyValuePair.Value;
            }

            return selectedPieceType;
        }
    }
}
