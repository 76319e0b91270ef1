/*
 * Tracks one player's unplaced Hive tiles, grouped into stacks keyed by the integer value of
 * HiveGamePieceType, together with the HUD selection among those stacks. ConfigurePieces disposes
 * the old stacks and builds the starting set, and Reset calls it and clears the per-game flags.
 * RemoveTileFromAvailableTiles and RestoreTileToAvailableTiles keep _tilesLeft and
 * QueenHasBeenPlaced in step when a tile is placed or put back, and raise PieceRemoved and
 * PieceAdded. The selectable list is rebuilt from the stacks by CycleSelected and
 * IsOutOfTiles_IgnoreCache, applying the rule that a player who has placed three tiles without the
 * queen may choose only the queen. Instances are released to a Factory pool on Dispose, and CopyTo
 * gives the destination its own piece objects.
 */
using System;
using System.Collections.Generic;
using AlreVan.BoardGames.Hive.GamePieces;
using AlreVan.BoardGames.BoardGameCommon;
using AlreVan.GameCommon;
using Microsoft.Xna.Framework.Steam;
using Microsoft.Xna.Framework.Steam.Net;

namespace AlreVan.BoardGames.Hive
{
    public class HivePlayerData : BoardGamePlayerData<HivePlayerData, HivePlayerArmyType>, IRemotePlayerData, IPlayerData
    {
        /// <summary>
        /// Scratch list shared by CycleSelected and IsOutOfTiles_IgnoreCache, created on first use
        /// with capacity 6 and cleared before each rebuild; its order follows the enumeration order
        /// of TilesForPlacement.
        /// </summary>
        public BList<HiveGamePieceType> selectableTiles;

        /// <summary>
        /// Each stack owns its pieces: ConfigurePieces and Dispose dispose every tile and set
        /// before clearing the dictionary.
        /// </summary>
        public Dictionary<int, BSet<IHiveGamePiece>> TilesForPlacement { get; private set; } = new Dictionary<int, BSet<IHiveGamePiece>>();

        /// <summary>
        /// Cached result; CycleSelected can only set it to true, while IsOutOfTiles_IgnoreCache,
        /// Reset and CopyTo can also clear it.
        /// </summary>
        public bool OutOfTiles { get; private set; }
        public bool QueenHasBeenPlaced { get; private set; }

        public event EventHandler<SelectedStackEventArgs> SelectedStackChanged;
        public event EventHandler<PieceEventArgs> PieceAdded;
        public event EventHandler<PieceEventArgs> PieceRemoved;

        /// <summary>
        /// Moves with RemoveTileFromAvailableTiles and RestoreTileToAvailableTiles;
        /// NextPlacementMustBeQueen recounts the stacks instead of reading this.
        /// </summary>
        protected int _tilesLeft;
        protected int _numTilesAtStart;
        private HiveGamePieceType _currentlySelectedStack;

        public bool LastMoveWasAutomaticallyPassed {get; set;}

        // All the update logic in HivePlayerData is done 
        // when it tries to select a new tile to play. 
        // Because of this, we need to do some of that work
        // to find out if the next player to move has any
        // pieces left. 
        // If they don't that's fine too, but we'll need
        // to know not to wait for a move from them.
        public bool IsOutOfTiles_IgnoreCache()
        {
            // Same lazy create-or-clear step as in CycleSelected, because GetSelectableTileTypes
            // only adds the full stack list when it receives an empty list.
            if (null == selectableTiles)
            {
                selectableTiles = Factory<BList<HiveGamePieceType>>.Create(6);
            }
            else
            {
                selectableTiles.Clear();
            }
            GetSelectableTileTypes(selectableTiles);
            // When the queen rule applies the list holds the queen, so the player does not count
            // as out of tiles.
            OutOfTiles = selectableTiles.Count == 0;
            return OutOfTiles;
        }
        public HiveGamePieceType SelectedStack
        {
            get
            {
                return _currentlySelectedStack;
            }
            set
            {
                // Assigning the current value does nothing: no sound and no event.
                if (_currentlySelectedStack != value)
                {
                    Sound.PlayEffect(HiveSound.Selected);
                    SelectedStackEventArgs eventArgs = null;
                    // The args are built only when someone is subscribed, and before the field
                    // changes, so they carry both the old and the new stack.
                    if( SelectedStackChanged != null)
                    {
                        eventArgs = new SelectedStackEventArgs(_currentlySelectedStack, value);
                    }
                    _currentlySelectedStack = value;
                    if (eventArgs != null)
                    {
                        SelectedStackChanged(this, eventArgs);
                    }
                }
            }
        }

        /// <summary>
        /// Only clears the pass flag; the tiles are set up by Reset or ConfigurePieces.
        /// </summary>
        public override void Initialize()
        {
            LastMoveWasAutomaticallyPassed = false;
        }

        public override void CopyTo(HivePlayerData Dest)
        {
            // Builds new sets and new pieces with the same type and owner, so the two instances
            // never share tile objects and disposing one leaves the other's tiles intact.
            foreach (var Stack in TilesForPlacement)
            {
                Dest.TilesForPlacement[Stack.Key] = Factory<BSet<IHiveGamePiece>>.Create();
                for (int i = 0; i < Stack.Value.Count; ++i)
                {
                    var Tile = Stack.Value[i];
                    Dest.TilesForPlacement[Stack.Key].Add(HiveGamePiece.CreatePiece(Tile.PieceType, Tile.Owner));
                }
            }

            Dest.CopyPlayerArmyType(PlayerArmyType);
            Dest.TurnMode = TurnMode;
            Dest.IsDeterminingMove = IsDeterminingMove;

            Dest._numTilesAtStart = _numTilesAtStart;
            Dest._tilesLeft = _tilesLeft;
            Dest.QueenHasBeenPlaced = QueenHasBeenPlaced;
            Dest.OutOfTiles = OutOfTiles;
            Dest.LastMoveWasAutomaticallyPassed = LastMoveWasAutomaticallyPassed;
        }

        /// <summary>
        /// Disposes every tile and then its set, empties the dictionary and hands this instance
        /// back to the Factory pool.
        /// </summary>
        public override void Dispose()
        {
            foreach (var Stack in TilesForPlacement)
            {
                for (int i = 0; i < Stack.Value.Count; ++i)
                {
                    var Tile = Stack.Value[i];
                    Tile.Dispose();
                }

                Stack.Value.Dispose();
            }

            TilesForPlacement.Clear();

            Factory<HivePlayerData>.Release(this);
        }

        /// <summary>
        /// A null settings argument gives only the base tiles, with no pillbug.
        /// </summary>
        public void Reset(HiveGameSettings GameSettings)
        {
            ConfigurePieces(GameSettings);

            QueenHasBeenPlaced = false;
            OutOfTiles = false;
            LastMoveWasAutomaticallyPassed = false;
        }

        public void ConfigurePieces(HiveGameSettings gameSettings)
        {
            // The old tiles and sets are disposed before the dictionary is cleared.
            foreach (var Stack in TilesForPlacement.Values)
            {
                for (int i = 0; i < Stack.Count; ++i)
                {
                    var Tile = Stack[i];
                    Tile.Dispose();
                }

                Stack.Dispose();
            }

            TilesForPlacement.Clear();

            // Base set: 3 ants, 2 beetles, 3 grasshoppers, 1 queen and 2 spiders, 11 tiles; with
            // the pillbug there are 12.
            TilesForPlacement[(int)HiveGamePieceType.Ant] = Factory<BSet<IHiveGamePiece>>.Create(3);
            TilesForPlacement[(int)HiveGamePieceType.Ant].Add(Factory<Ant>.Create(PlayerArmyType));
            TilesForPlacement[(int)HiveGamePieceType.Ant].Add(Factory<Ant>.Create(PlayerArmyType));
            TilesForPlacement[(int)HiveGamePieceType.Ant].Add(Factory<Ant>.Create(PlayerArmyType));

            TilesForPlacement[(int)HiveGamePieceType.Beetle] = Factory<BSet<IHiveGamePiece>>.Create(2);
            TilesForPlacement[(int)HiveGamePieceType.Beetle].Add(Factory<Beetle>.Create(PlayerArmyType));
            TilesForPlacement[(int)HiveGamePieceType.Beetle].Add(Factory<Beetle>.Create(PlayerArmyType));

            TilesForPlacement[(int)HiveGamePieceType.Grasshopper] = Factory<BSet<IHiveGamePiece>>.Create(3);
            TilesForPlacement[(int)HiveGamePieceType.Grasshopper].Add(Factory<Grasshopper>.Create(PlayerArmyType));
            TilesForPlacement[(int)HiveGamePieceType.Grasshopper].Add(Factory<Grasshopper>.Create(PlayerArmyType));
            TilesForPlacement[(int)HiveGamePieceType.Grasshopper].Add(Factory<Grasshopper>.Create(PlayerArmyType));

            TilesForPlacement[(int)HiveGamePieceType.Queen] = Factory<BSet<IHiveGamePiece>>.Create(1);
            TilesForPlacement[(int)HiveGamePieceType.Queen].Add(Factory<Queen>.Create(PlayerArmyType));

            TilesForPlacement[(int)HiveGamePieceType.Spider] = Factory<BSet<IHiveGamePiece>>.Create(2);
            TilesForPlacement[(int)HiveGamePieceType.Spider].Add(Factory<Spider>.Create(PlayerArmyType));
            TilesForPlacement[(int)HiveGamePieceType.Spider].Add(Factory<Spider>.Create(PlayerArmyType));

            if (null != gameSettings && gameSettings.PillbugEnabled)
            {
                TilesForPlacement[(int)HiveGamePieceType.Pillbug] = Factory<BSet<IHiveGamePiece>>.Create(1);
                TilesForPlacement[(int)HiveGamePieceType.Pillbug].Add(Factory<Pillbug>.Create(PlayerArmyType));
            }

            // The Mosquito and Ladybug stacks are created empty, so they add nothing to
            // _numTilesAtStart and GetSelectableTileTypes never offers them.
            if (null != gameSettings && gameSettings.MosquitoEnabled)
            {
                TilesForPlacement[(int)HiveGamePieceType.Mosquito] = Factory<BSet<IHiveGamePiece>>.Create(1);
            }

            if (null != gameSettings && gameSettings.LadybugEnabled)
            {
                TilesForPlacement[(int)HiveGamePieceType.Ladybug] = Factory<BSet<IHiveGamePiece>>.Create(1);
            }

            // E.g. with the pillbug enabled this sums to 12, and _tilesLeft starts at 12.
            _numTilesAtStart = 0;
            foreach (var StackOfTiles in TilesForPlacement)
            {
                _numTilesAtStart += StackOfTiles.Value.Count;
            }

            _tilesLeft = _numTilesAtStart;
        }

        /// <summary>
        /// Resets with null settings, so after an army change the player has only the 11 base tiles
        /// even if the pillbug was enabled.
        /// </summary>
        public void HivePlayerData_OnArmyChanged(object sender, ArmyChangedEventArgs<HivePlayerArmyType> hivePlayerArmyType)
        {
            Reset(null);
        }

        public void CycleSelectedLeft()
        {
            Logger.log(LogLevel.Information, "Moving cursor of highlighted tile in the HUD to the left for " + PlayerArmyType);
            CycleSelected(-1);
        }
        public void CycleSelectedRight()
        {
            Logger.log(LogLevel.Information, "Moving cursor of highlighted tile in the HUD to the right for " + PlayerArmyType);
            CycleSelected(1);
        }

        public void CycleSelected(int changeInIndex)
        {
            if (null == selectableTiles)
            {
                selectableTiles = Factory<BList<HiveGamePieceType>>.Create(6);
            }
            else
            {
                selectableTiles.Clear();
            }
            GetSelectableTileTypes(selectableTiles);

            // IndexOf gives -1 when the current stack is no longer listed, so moving right from it
            // lands on index 0.
            int selectedIndex = selectableTiles.IndexOf(_currentlySelectedStack);

            if (selectableTiles.Count == 0)
            {
                OutOfTiles = true;
            }
            else if (selectableTiles.Count == 1)
            {
                // A single option is selected whichever way the player moved.
                SelectedStack = selectableTiles[0];

                // I think this message is annoying if players can
                // select something else.
                if (changeInIndex != 0 && 
                    SelectedStack != HiveGamePieceType.Queen && 
                    !NextPlacementMustBeQueen())
                {
                    // Plays only when the player pressed left or right (changeInIndex nonzero) and
                    // the lone option is not the forced queen.
                    Sound.PlayEffect(HiveSound.Invalid);
                }
            }
            else
            {
                selectedIndex = MathExtensions.Mod(selectedIndex + changeInIndex, selectableTiles.Count);
                SelectedStack = selectableTiles[selectedIndex];
            }
        }

        /// <summary>
        /// Expects an empty list; the Count check below is what makes the queen rule exclusive,
        /// since adding the queen skips every other stack.
        /// </summary>
        private void GetSelectableTileTypes(BList<HiveGamePieceType> selectableTiles)
        {
            // If this is the next player's fourth move and
            // they don't have a queen on the board, ONLY
            // place a queen on the next move.
            if (NextPlacementMustBeQueen())
            {
                selectableTiles.Add(HiveGamePieceType.Queen);
                // The notice is shown on every call while the rule applies, including calls from
                // IsOutOfTiles_IgnoreCache.
                MessageBoxUtil.Notify("You must place your Queen by your fourth turn.");
            }

            if (selectableTiles.Count == 0)
            {
                foreach (var pieceType in TilesForPlacement)
                {
                    if (pieceType.Value.Count > 0)
                    {
                        selectableTiles.Add((HiveGamePieceType)(pieceType.Key));
                    }
                }
            }
        }

        /// <summary>
        /// Compares the tiles still in the stacks with the starting count; e.g. 11 at start and 8
        /// left means 3 placed, so the fourth placement must be the queen. Only exactly three
        /// placed triggers the rule.
        /// </summary>
        public bool NextPlacementMustBeQueen()
        {
            bool nextMustBeQueen = false;
            if (!QueenHasBeenPlaced)
            {
                int tilesPlaced = 0;
                foreach (var stack in TilesForPlacement)
                {
                    tilesPlaced += stack.Value.Count;
                }
                if ((_numTilesAtStart - tilesPlaced) == 3)
                {
                    nextMustBeQueen = true;
                }
            }

            return nextMustBeQueen;
        }

        /// <summary>
        /// The stack's first tile is removed, not the object passed in; a type with no stack in the
        /// dictionary makes the indexer throw KeyNotFoundException.
        /// </summary>
        public void RemoveTileFromAvailableTiles(IHiveGamePiece pieceBeingPlaced)
        {
            var TilesForPlacementLocal = TilesForPlacement;
            var tilesForPlayer = TilesForPlacementLocal[(int)pieceBeingPlaced.PieceType];
            if (tilesForPlayer.Count > 0)
            {
                --_tilesLeft;
                tilesForPlayer.Remove(tilesForPlayer.First());

                if (null != PieceRemoved)
                {
                    PieceRemoved(this, new PieceEventArgs(pieceBeingPlaced.PieceType));
                }
            }
            else
            {
                Logger.log(LogLevel.Error, "The player just placed a piece that wasn't in a stack of available tiles!");
            }

            // Checks the runtime type rather than PieceType.
            if (null != pieceBeingPlaced as Queen)
            {
                QueenHasBeenPlaced = true;
            }
        }
        /// <summary>
        /// Puts back the object it is given, with no check on the stack's size.
        /// </summary>
        public void RestoreTileToAvailableTiles(IHiveGamePiece pieceBeingRestored)
        {
            var TilesForPlacementLocal = TilesForPlacement;
            var tilesForPlayer = TilesForPlacementLocal[(int)pieceBeingRestored.PieceType];
            ++_tilesLeft;

            // PieceAdded fires before the tile is back in its stack, so a handler that reads
            // TilesForPlacement at that point still sees the old count.
            if (null != PieceAdded)
            {
                PieceAdded(this, new PieceEventArgs(pieceBeingRestored.PieceType));
            }

            tilesForPlayer.Add(pieceBeingRestored);
            if (null != pieceBeingRestored as Queen)
            {
                QueenHasBeenPlaced = false;
            }
        }

        public override string ToString()
        {
            // "num TilesForPlacement" is the number of stacks, not the number of tiles.
            return "HivePlayerData{" +
                "\n   PlayerArmyType: " + PlayerArmyType +
                "\n   QueenHasBeenPlaced: " + QueenHasBeenPlaced +
                "\n   TurnMode: " + TurnMode +
                "\n   OutOfTiles: " + OutOfTiles +
                "\n   num TilesForPlacement: " + TilesForPlacement.Values.Count +
                "\n   IsMyTurn: " + IsMyTurn +
                "\n}";
        }

        // required by IRemotePlayerData interface
        NetworkGamer IRemotePlayerData.NetworkGamer
        {
            // Forwards to the inherited NetworkGamer property.
            get { return this.NetworkGamer; }
            set { this.NetworkGamer = value; }
        }
    }
}
