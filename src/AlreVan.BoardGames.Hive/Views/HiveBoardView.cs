/*
 * Renders a Hive board in 3D and keeps it in step with the game state by handling board and
 * game-data events. Each piece shown has a PieceParts pair of tile and insect visuals in
 * _pieceMap. A cursor, a ghost tile and a ghost insect preview the selected piece at the cursor,
 * and a reusable pool of highlight tiles marks possible moves. Moves play as timelines on the
 * animation manager, and the moved insect's timeline runs the board's ply callback when it
 * completes. Display-mode changes, resets and refreshes only set flags, which UpdateInternal acts
 * on during the next update; most other changes end by recomputing the bounding sphere.
 */
namespace AlreVan.BoardGames.Hive.Views {
    using AlreVan.BoardGames.BoardGameCommon;
    using AlreVan.BoardGames.Hive.Controllers;
    using AlreVan.BoardGames.Hive.GamePieces;
    using AlreVan.GameCommon;
    using AlreVan.GameCommon.Animations;
    using AlreVan.GameCommon.FakeNunit;
    using KonamiCodeXna;
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Graphics;
    using Steamworks;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    
    /// <summary>
    /// Implements IHasBoundingSphere through the BoundingSphere property and the
    /// BoundingSphereChanged event. UpdateBoundingSphere maintains both and is called after nearly
    /// every visual change.
    /// </summary>
    public class HiveBoardView : GameView<HiveGameData>, IHasBoundingSphere {
        
        /// <summary>
        /// Board_HoverStack sets the cursor and ghost opacities to zero, and Board_UnhoverStack
        /// writes these three constants back. They are therefore both the resting look and the
        /// restored look of those visuals.
        /// </summary>
        private const float CURSOR_VISUAL_OPACITY = 1f;
        
        private const float GHOST_TILE_OPACITY = 0.51f;
        
        private const float GHOST_INSECT_OPACITY = 0.49f;
        
        /// <summary>
        /// Target of the half-second fade-in that each possible-move tile runs from zero in
        /// Board_PossibleMovesChanged.
        /// </summary>
        private const float POSSIBLE_MOVES_TILE_OPACITY = 0.5f;
        
        private static readonly Color COLOR_BLACK = new Color(0.208f, 0.208f, 0.208f);
        
        private static readonly Color COLOR_WHITE = Color.White;
        
        /// <summary>
        /// Default color of possible-move tiles. COLOR_HIGHLIGHT_PILLBUG replaces it, destination
        /// by destination, where the move is valid only through a pillbug's power.
        /// </summary>
        private static readonly Color COLOR_HIGHLIGHT = new Color(1f, 0.655f, 0.082f);
        
        private static readonly Color COLOR_HIGHLIGHT_PILLBUG = new Color(0.365f, 0.761f, 0.647f);
        
        private ModelVisual cursorVisual;
        
        private ModelVisual ghostTileVisual;
        
        private Visual3D ghostInsectVisual;
        
        /// <summary>
        /// Holds one PieceParts per piece currently drawn. AddPiece inserts entries, and
        /// RemovePiece and ResetBoard delete them. Most handlers look up with TryGetValue, so
        /// events about pieces without visuals are ignored. Direct indexing, as in PointAtInsect
        /// and the pillbug branch of Board_PieceMoved, throws KeyNotFoundException when the piece
        /// is absent.
        /// </summary>
        private System.Collections.Generic.Dictionary<IHiveGamePiece, PieceParts> _pieceMap = new System.Collections.Generic.Dictionary<IHiveGamePiece, PieceParts>();
        
        /// <summary>
        /// Pool of possible-move tiles reused by index. It grows only inside
        /// Board_PossibleMovesChanged, and surplus entries are hidden rather than removed. Only
        /// ResetBoard empties it.
        /// </summary>
        private System.Collections.Generic.List<ModelVisual> _possibleMovesVisuals = new System.Collections.Generic.List<ModelVisual>();
        
        /// <summary>
        /// Used for both the lift and the delayed fade in Board_HoverStack, and as the start delay
        /// and length of the return moves in Board_UnhoverStack.
        /// </summary>
        private TimeSpan HOVER_ANIMATION_DURATION = TimeSpan.FromSeconds(0.25);
        
        private BoundingSphere _boundingSphere = new BoundingSphere(Vector3.Zero, 0f);
        
        /// <summary>
        /// Set by the display-mode event and consumed by UpdateModels on the next update, so
        /// visuals are swapped inside the update loop rather than inside the event handler.
        /// </summary>
        private bool _needUpdateModels;
        
        /// <summary>
        /// Set by the board's reset and refresh events and cleared by UpdateInternal after it has
        /// run ResetBoard or RefreshBoard.
        /// </summary>
        private bool boardReset;
        
        private bool boardRefresh;
        
        /// <summary>
        /// Extra tile shown at the vacated position during grasshopper jumps and stack climbs. It
        /// starts fully transparent, and controller_Completed fades it back to zero once the move
        /// finishes.
        /// </summary>
        private ModelVisual helperTile;
        
        /// <summary>
        /// Piece whose tile carries the red last-move highlight; the selection and ply handlers
        /// skip it when clearing highlights. AddPiece also sets it, so after a refresh it is the
        /// last piece re-added.
        /// </summary>
        private IHiveGamePiece pieceLastMoved;
        
        /// <summary>
        /// Callback taken from the latest PieceMoved event. controller_Completed calls it once and
        /// then clears it.
        /// </summary>
        private PlyFinishedCallback plyCallback;
        
        /// <summary>
        /// Height of one stacked occupant. A space with n occupants places the next level at n *
        /// 0.36, so a two-piece stack raises highlights and ghosts to 0.72.
        /// </summary>
        public static float levelMult = 0.36f;
        
        /// <summary>
        /// These are static and every constructor rewrites them from the tile model, so all views
        /// share one value. Until a view has been built both are zero, and BoardCoordToPosition
        /// then maps every coordinate to the origin.
        /// </summary>
        private static float tileEdgeLength = 0f;
        
        private static float tileHeight = 0f;
        
        public HiveBoardView(HiveGameData GameData) : 
                base(GameData) {
            // The kunai cursor appears only when the board cursor is enabled and an active gamepad
            // is in two-dimensional input mode. The ghost tile and ghost insect follow
            // CursorEnabled alone.
            GamePadHelper activeGamePad = GamePadHelper.GetActiveGamePad(GameData);
            this.cursorVisual = new ModelVisual();
            this.cursorVisual.IsVisible = (base.GameData.Board.CursorEnabled && (null != activeGamePad) && (activeGamePad.InputMode == InputMode.TwoDimensional));
            this.cursorVisual.Model = MotiveUtil.LoadContent<Model>("Models\\Wand\\Kunai");
            this.cursorVisual.Position = BoardCoordFToPosition(base.GameData.Board.CursorCoordsF);
            this.cursorVisual.Opacity = CURSOR_VISUAL_OPACITY;
            base.AddVisual(this.cursorVisual);
            this.ghostTileVisual = new ModelVisual();
            this.ghostTileVisual.IsVisible = base.GameData.Board.CursorEnabled;
            this.ghostTileVisual.Model = MotiveUtil.LoadContent<Model>("Models\\Tile\\tile");
            this.ghostTileVisual.TexturesEnabled = false;
            this.ghostTileVisual.Opacity = GHOST_TILE_OPACITY;
            base.AddVisual(this.ghostTileVisual);
            // Classic and Carbon draw the ghost insect as a flat, always-on-top Quad cut from the
            // tile sprite sheet. Standard and any other mode use a cell-shaded model. UpdateModels
            // repeats this same choice when the mode changes, so the two places must be changed
            // together.
            switch (GameData.DisplayMode) {
                case HiveDisplayMode.Classic:
                case HiveDisplayMode.Carbon:
                    this.ghostInsectVisual = new Quad();
                    ((Quad)(this.ghostInsectVisual)).IsVisible = base.GameData.Board.CursorEnabled;
                    ((Quad)(this.ghostInsectVisual)).AlwaysOnTop = true;
                    ((Quad)(this.ghostInsectVisual)).Width = 1.65f;
                    ((Quad)(this.ghostInsectVisual)).Depth = 1.65f;
                    // With no selected piece the Quad gets an empty texture rectangle, so nothing
                    // from the sprite sheet is drawn.
                    if ((base.GameData.SelectedPiece != null)) {
                        ((Quad)(this.ghostInsectVisual)).TextureBounds = Tile.PieceTypeToTextureBounds(base.GameData.SelectedPiece.Owner, base.GameData.SelectedPiece.PieceType, false, true);
                    }
                    else {
                        ((Quad)(this.ghostInsectVisual)).TextureBounds = Rectangle.Empty;
                    }
                    ((Quad)(this.ghostInsectVisual)).Texture = new ResourceTextureResolver("Textures/2dTiles/tilesprites");
                    break;
                case HiveDisplayMode.Standard:
                default:
                    this.ghostInsectVisual = new ModelVisual();
                    ((ModelVisual)(this.ghostInsectVisual)).IsVisible = base.GameData.Board.CursorEnabled;
                    ((ModelVisual)(this.ghostInsectVisual)).Model = GamePieceToModel(base.GameData.SelectedPiece);
                    ((ModelVisual)(this.ghostInsectVisual)).Opacity = GHOST_INSECT_OPACITY;
                    ((ModelVisual)(this.ghostInsectVisual)).UseCellShading = true;
                    break;
            }
            base.AddVisual(this.ghostInsectVisual);
            this.helperTile = new ModelVisual();
            this.helperTile.TexturesEnabled = false;
            this.helperTile.Model = MotiveUtil.LoadContent<Model>("Models\\Tile\\tile");
            this.helperTile.Color = COLOR_BLACK;
            // The helper tile starts black and fully transparent. Board_PieceMoved recolors it to
            // the mover's army and makes it opaque only for moves that leave a visible gap.
            this.helperTile.Opacity = 0f;
            base.AddVisual(this.helperTile);
            // Get the tile edge length.
            BoundingSphere boundingSphere = new BoundingSphere(Vector3.Zero, 0f);
            Matrix[] boneTransforms = new Matrix[this.helperTile.Model.Bones.Count];
            this.helperTile.Model.CopyAbsoluteBoneTransformsTo(boneTransforms);
            foreach (ModelMesh mesh in this.helperTile.Model.Meshes) {
                boundingSphere = BoundingSphere.CreateMerged(boundingSphere, mesh.BoundingSphere);
            }
            tileEdgeLength = boundingSphere.Radius;
            // Calculate the height of the tile.
            tileHeight = ((float)(Math.Sqrt(3)))*(tileEdgeLength);
            // Load visuals already in the game state.
            this.CreateSpaceVisuals();
            base.GameData.SelectedPieceChanged += this.GameData_SelectedPieceChanged;
            base.GameData.Board.PieceAdded += this.Board_PieceAdded;
            base.GameData.Board.PieceRemoved += this.Board_PieceRemoved;
            base.GameData.Board.PieceMoved += this.Board_PieceMoved;
            base.GameData.Board.CursorChanged += this.Board_CursorChanged;
            base.GameData.Board.PossibleMovesChanged += this.Board_PossibleMovesChanged;
            base.GameData.Board.StateReset += this.Board_StateReset;
            base.GameData.Board.StateRefresh += this.Board_StateRefresh;
            base.GameData.Board.HoverStack_Start += this.Board_HoverStack;
            base.GameData.Board.HoverStack_Stop += this.Board_UnhoverStack;
            base.GameData.PlyAnimationFinished += this.GameData_PlyAnimationFinished;
            base.GameData.DisplayModeChanged += this.GameData_DisplayModeChanged;
        }
        
        /// <summary>
        /// Only flags the change; UpdateModels swaps the ghost and insect visuals during the next
        /// UpdateInternal.
        /// </summary>
        private void GameData_DisplayModeChanged(object sender, HiveDisplayModeChangedEventArgs e) {
            this._needUpdateModels = true;
        }
        
        /// <summary>
        /// Rebuilds the ghost insect in the form the current display mode needs, keeping its
        /// position. It then re-creates every piece's insect model and re-adds the insect visuals.
        /// It does nothing unless the display-mode flag is set, and clears that flag afterwards.
        /// </summary>
        private void UpdateModels() {
            if (this._needUpdateModels) {
                base.RemoveVisual(this.ghostInsectVisual);
                // The position is read before the ghost is replaced, so the new visual appears
                // where the old one was instead of at its default position.
                Vector3 ghostPosition = this.ghostInsectVisual.Position;
                switch (base.GameData.DisplayMode) {
                    case HiveDisplayMode.Classic:
                    case HiveDisplayMode.Carbon:
                        this.ghostInsectVisual = new Quad();
                        ((Quad)(this.ghostInsectVisual)).Position = ghostPosition;
                        ((Quad)(this.ghostInsectVisual)).IsVisible = base.GameData.Board.CursorEnabled;
                        ((Quad)(this.ghostInsectVisual)).AlwaysOnTop = true;
                        ((Quad)(this.ghostInsectVisual)).Width = 1.65f;
                        ((Quad)(this.ghostInsectVisual)).Depth = 1.65f;
                        if ((base.GameData.SelectedPiece != null)) {
                            ((Quad)(this.ghostInsectVisual)).TextureBounds = Tile.PieceTypeToTextureBounds(base.GameData.SelectedPiece.Owner, base.GameData.SelectedPiece.PieceType, false, true);
                        }
                        else {
                            ((Quad)(this.ghostInsectVisual)).TextureBounds = Rectangle.Empty;
                        }
                        ((Quad)(this.ghostInsectVisual)).Texture = new ResourceTextureResolver("Textures/2dTiles/tilesprites");
                        break;
                    case HiveDisplayMode.Standard:
                    default:
                        this.ghostInsectVisual = new ModelVisual();
                        ((ModelVisual)(this.ghostInsectVisual)).Position = ghostPosition;
                        ((ModelVisual)(this.ghostInsectVisual)).IsVisible = base.GameData.Board.CursorEnabled;
                        ((ModelVisual)(this.ghostInsectVisual)).Model = GamePieceToModel(base.GameData.SelectedPiece);
                        ((ModelVisual)(this.ghostInsectVisual)).Opacity = GHOST_INSECT_OPACITY;
                        ((ModelVisual)(this.ghostInsectVisual)).UseCellShading = true;
                        break;
                }
                base.AddVisual(this.ghostInsectVisual);
                // Queen insects have their PositionChanged handler detached before
                // UpdateInsectModel and attached again afterwards. This binds the handler to
                // whatever Insect object PieceParts holds after the update, and avoids a double
                // subscription when the object is the same.
                foreach (KeyValuePair<IHiveGamePiece, PieceParts> kv in this._pieceMap) {
                    base.RemoveVisual(kv.Value.Insect);
                    if (kv.Key is Queen) {
                        kv.Value.Insect.PositionChanged -= this.Insect_PositionChanged;
                    }
                    kv.Value.UpdateInsectModel();
                    base.AddVisual(kv.Value.Insect);
                    if (kv.Key is Queen) {
                        kv.Value.Insect.PositionChanged += this.Insect_PositionChanged;
                    }
                }
                this._needUpdateModels = false;
            }
        }
        
        /// <summary>
        /// Restyles tiles once a ply's animation ends. On game over, pieces outside the endgame set
        /// lose their highlight and fade to zero saturation over one second, while endgame pieces
        /// are highlighted. Otherwise, only the red last-move marker survives. Either way the
        /// bounding sphere is recomputed.
        /// </summary>
        private void GameData_PlyAnimationFinished(object sender, EventArgs e) {
            if (base.GameData.IsGameOver) {
                BSet<IHiveGamePiece> EndgamePieces = Factory<BSet<IHiveGamePiece>>.Create();
                // GetEndgamePieces fills the set; membership alone decides whether a piece is
                // desaturated or highlighted below.
                base.GameData.GetEndgamePieces(true, EndgamePieces);
                foreach (KeyValuePair<IHiveGamePiece, PieceParts> kv in this._pieceMap) {
                    if (!EndgamePieces.Contains(kv.Key)) {
                        kv.Value.Tile.IsHighlighted = false;
                        SingleFromToByAnimation animation = Factory<SingleFromToByAnimation>.Create();
                        animation.TargetObject = kv.Value.Insect;
                        animation.TargetProperty = "Saturation";
                        animation.To = 0f;
                        animation.Duration = new System.Nullable<TimeSpan>(TimeSpan.FromSeconds(1));
                        GameBase.AnimationManager.StartAnimation(animation, kv.Value.Insect);
                    }
                    else {
                        kv.Value.Tile.IsHighlighted = true;
                        // The last-moved tile keeps its red highlight, while every other endgame
                        // tile turns yellow.
                        if ((kv.Key != this.pieceLastMoved)) {
                            kv.Value.Tile.HighlightColor = Color.FromNonPremultiplied(255, 255, 0, 255);
                        }
                    }
                }
            }
            else {
                // Every tile except the last-moved one is unhighlighted, and its highlight color
                // is reset to yellow so later highlights start from that color.
                foreach (KeyValuePair<IHiveGamePiece, PieceParts> kv in this._pieceMap) {
                    if ((kv.Key != this.pieceLastMoved)) {
                        kv.Value.Tile.IsHighlighted = false;
                        kv.Value.Tile.HighlightColor = Color.FromNonPremultiplied(255, 255, 0, 255);
                    }
                }
            }
            this.UpdateBoundingSphere();
        }
        
        private void Board_StateReset(object sender, EventArgs e) {
            this.boardReset = true;
        }
        
        private void Board_StateRefresh(object sender, EventArgs e) {
            this.boardRefresh = true;
        }
        
        /// <summary>
        /// Removes every piece visual and every possible-move tile from the view, empties both
        /// collections and hides the cursor and ghosts. pieceLastMoved and plyCallback are left
        /// untouched.
        /// </summary>
        private void ResetBoard() {
            foreach (KeyValuePair<IHiveGamePiece, PieceParts> kv in this._pieceMap) {
                this.RemoveVisual(kv.Value.Tile);
                this.RemoveVisual(kv.Value.Insect);
            }
            this._pieceMap.Clear();
            foreach (ModelVisual visual in this._possibleMovesVisuals) {
                this.RemoveVisual(visual);
            }
            // With the pool empty, the next possible-moves event builds fresh tiles instead of
            // reusing removed ones.
            this._possibleMovesVisuals.Clear();
            this.cursorVisual.IsVisible = false;
            this.ghostInsectVisual.IsVisible = false;
            this.ghostTileVisual.IsVisible = false;
            this.UpdateBoundingSphere();
        }
        
        /// <summary>
        /// Rebuilds the view from Board.Pieces after a full reset. Each re-added tile starts with
        /// the red highlight that AddPiece gives it, and pieceLastMoved ends as the last piece
        /// enumerated.
        /// </summary>
        private void RefreshBoard() {
            this.ResetBoard();
            foreach (IHiveGamePiece gamePiece in base.GameData.Board.Pieces) {
                this.AddPiece(gamePiece);
            }
            this.UpdateBoundingSphere();
        }
        
        /// <summary>
        /// UpdateModels runs before any reset or refresh. When both flags are set in the same frame
        /// the reset runs first, and the refresh then resets again before re-adding pieces.
        /// </summary>
        protected override void UpdateInternal(GameTime gameTime) {
            base.UpdateInternal(gameTime);
            this.UpdateModels();
            if (this.boardReset) {
                this.ResetBoard();
                this.boardReset = false;
            }
            if (this.boardRefresh) {
                this.RefreshBoard();
                this.boardRefresh = false;
            }
        }
        
        /// <summary>
        /// Moves the plain highlight from the old selection to the new one. The old tile keeps its
        /// highlight when it is the last-moved piece, so the red marker is not lost. Pieces without
        /// visuals are skipped on either side.
        /// </summary>
        private void GameData_SelectedPieceChanged(object sender, SelectedPieceChangedEventArgs e) {
            PieceParts oldPieceParts = null;
            if ((((null != e.OldSelected) 
                        && (e.OldSelected != this.pieceLastMoved)) 
                        && this._pieceMap.TryGetValue(e.OldSelected, out oldPieceParts))) {
                oldPieceParts.Tile.IsHighlighted = false;
            }
            PieceParts NewPieceParts = null;
            if (((null != e.NewSelected) 
                        && this._pieceMap.TryGetValue(e.NewSelected, out NewPieceParts))) {
                NewPieceParts.Tile.IsHighlighted = true;
            }
        }
        
        private bool IsFakeGrasshopper(IHiveGamePiece Piece, BList<BoardCoord2D> Path) {
            bool fakeGrasshopper = false;
            return fakeGrasshopper;
        }
        
        /// <summary>
        /// Shows one highlight tile per possible destination by reusing pooled tiles by index and
        /// creating new ones only when the pool is too small. Tiles beyond the new count are
        /// hidden. A null list therefore hides every tile. The first destination also becomes the
        /// cursor location.
        /// </summary>
        private void Board_PossibleMovesChanged(
                    object sender, 
                    PossibleMovesChangedEventArgs<BoardCoord2D> e) {
            int i = 0;
            if ((e.PossibleMoves != null)) {
                bool cursorHasBeenSet = false;
                foreach (BoardCoord2D pos in e.PossibleMoves) {
                    ModelVisual modelVisual = null;
                    // The pool grows by exactly one tile per destination beyond its current size;
                    // for example, five destinations with a pool of three create two new tiles.
                    if ((this._possibleMovesVisuals.Count <= i)) {
                        modelVisual = new ModelVisual();
                        modelVisual.Model = MotiveUtil.LoadContent<Model>("Models\\Tile\\tile");
                        modelVisual.TexturesEnabled = false;
                        modelVisual.Color = COLOR_HIGHLIGHT;
                        modelVisual.IsHighlighted = true;
                        this.AddVisual(modelVisual);
                        this._possibleMovesVisuals.Add(modelVisual);
                    }
                    this._possibleMovesVisuals[i].Position = BoardCoordToPosition(pos);
                    this._possibleMovesVisuals[i].PickID = HiveMousePickingEncoder.GeneratePickId(pos);
                    HiveSpace space = base.GameData.Board.GetSpace(pos);
                    // No space at the destination means ground level, so the tile sits at height
                    // 0. A space with one occupant raises it to 0.36.
                    int level = (null == space) ? 0 : space.NumOccupants;
                    this._possibleMovesVisuals[i].Position = new Vector3(this._possibleMovesVisuals[i].Position.X, (level * levelMult), this._possibleMovesVisuals[i].Position.Z);
                    // Opacity is reset to zero before the fade, so a reused tile fades in again
                    // instead of starting at its old opacity.
                    this._possibleMovesVisuals[i].Opacity = 0f;
                    SingleFromToByAnimation fadeInAnimation = Factory<SingleFromToByAnimation>.Create();
                    fadeInAnimation.TargetProperty = "Opacity";
                    fadeInAnimation.Duration = new System.Nullable<TimeSpan>(TimeSpan.FromSeconds(0.5));
                    fadeInAnimation.To = POSSIBLE_MOVES_TILE_OPACITY;
                    GameBase.AnimationManager.StartAnimation(fadeInAnimation, _possibleMovesVisuals[i]);
                    this._possibleMovesVisuals[i].IsVisible = true;
                    // The pillbug check uses the selected piece's current space and the active
                    // player's army, and it picks the tile color for this destination only.
                    if (Pillbug.IsValidPillbugPoweredMove(GameData.SelectedPiece, GameData.Board, GameData.SelectedPiece.Space, pos, GameData.GetActivePlayerData().PlayerArmyType)) {
                        this._possibleMovesVisuals[i].Color = COLOR_HIGHLIGHT_PILLBUG;
                    }
                    else {
                        this._possibleMovesVisuals[i].Color = COLOR_HIGHLIGHT;
                    }
                    // Only the first destination in the list moves the cursor, and doing so also
                    // enables the cursor.
                    if ((cursorHasBeenSet == false)) {
                        base.GameData.Board.SetCursorLocation(pos);
                        base.GameData.Board.CursorEnabled = true;
                        cursorHasBeenSet = true;
                    }
                    i++;
                }
            }
            for (; (i < this._possibleMovesVisuals.Count); i++) {
                this._possibleMovesVisuals[i].IsVisible = false;
            }
            this.UpdateBoundingSphere();
        }
        
        /// <summary>
        /// Animates a move and records its ply callback. The red last-move marker moves to the new
        /// piece, and its pick id is updated to the new coordinates. The path from GetPathForMove
        /// selects one of three animations: a pillbug throw, a grasshopper jump, or a walk that
        /// climbs and descends stacks. Everything happens only if the moved piece has visuals.
        /// </summary>
        private void Board_PieceMoved(
                    object sender, 
                    PieceMovedEventArgs<BoardCoord2D, IHiveGamePiece> e) {
            this.plyCallback = e.PlyFinished;
            if ((this.pieceLastMoved != null)) {
                // Unhighlight the last tile
                PieceParts oldPieceParts = null;
                if (this._pieceMap.TryGetValue(this.pieceLastMoved, out oldPieceParts)) {
                    oldPieceParts.Tile.IsHighlighted = false;
                }
            }
            this.pieceLastMoved = e.Piece;
            PieceParts NewPieceParts = null;
            if (this._pieceMap.TryGetValue(e.Piece, out NewPieceParts)) {
                NewPieceParts.Tile.IsHighlighted = true;
                NewPieceParts.Tile.HighlightColor = Color.FromNonPremultiplied(255, 0, 0, 255);
                // Tile and insect get the pick id of the destination, so mouse picking at the new
                // space finds this piece.
                Color pickId = HiveMousePickingEncoder.GeneratePickId(e.NewCoords);
                NewPieceParts.Tile.PickID = pickId;
                NewPieceParts.Insect.PickID = pickId;
                // Four groups of timelines are built. parallelAnimation drives the moved insect
                // and chainAnimation its tile. insectAnimations holds one timeline per other
                // affected insect, and tileAnimation drives helperTile. All of them are started
                // together after the branch.
                BList<BoardCoord2D> path = Factory<BList<BoardCoord2D>>.Create();
                HivePlayerArmyType armyType = base.GameData.GetActivePlayerData().PlayerArmyType;
                e.Piece.GetPathForMove(GameData.Board, e.OldCoords, e.NewCoords, path, armyType);
                Timeline parallelAnimation = new Timeline();
                Timeline chainAnimation = new Timeline();
                Timeline tileAnimation = null;
                System.Collections.Generic.Dictionary<Visual3D, Timeline> insectAnimations = new System.Collections.Generic.Dictionary<Visual3D, Timeline>();
                // The helper tile takes the mover's army color, so a revealed gap looks like the
                // moved tile.
                this.helperTile.Color = ArmyToColor(e.Piece.Owner);
                if (Pillbug.IsValidPillbugPoweredMove(e.Piece, GameData.Board, e.Piece.Space, e.NewCoords, armyType)) {
                    // The first path entry is treated as the pillbug's space. The map lookup below
                    // needs its top occupant to be a Pillbug that has visuals.
                    Pillbug pillbug = GameData.Board.GetSpace(path[0]).GetTopOccupant() as Pillbug;
                    PieceParts pillbugParts = this._pieceMap[pillbug];
                    Timeline pillbugAnimation = new Timeline();
                    insectAnimations.Add(pillbugParts.Insect, pillbugAnimation);
                    PieceParts movedPieceParts = this._pieceMap[e.Piece];
                    // Lift the moved tile
                    Vector3FromToByAnimation tileMoveUpAnimation = Factory<Vector3FromToByAnimation>.Create();
                    tileMoveUpAnimation.By = new Vector3(0, 0.3f, 0);
                    tileMoveUpAnimation.TargetProperty = "Position";
                    tileMoveUpAnimation.Duration = new System.Nullable<TimeSpan>(TimeSpan.FromSeconds(PieceParts.spaceMoveSeconds));
                    chainAnimation.Add(tileMoveUpAnimation);
                    // Lift the moved insect
                    Vector3FromToByAnimation insectMoveUpAnimation = Factory<Vector3FromToByAnimation>.Create();
                    insectMoveUpAnimation.By = new Vector3(0, 0.3f, 0);
                    insectMoveUpAnimation.TargetProperty = "Position";
                    insectMoveUpAnimation.Duration = new System.Nullable<TimeSpan>(TimeSpan.FromSeconds(PieceParts.spaceMoveSeconds));
                    parallelAnimation.Add(insectMoveUpAnimation);
                    Vector3 pillbugPosition = BoardCoordToPosition(path[0]);
                    Vector3 oldInsectPosition = BoardCoordToPosition(e.OldCoords);
                    Vector3 newInsectPosition = BoardCoordToPosition(e.NewCoords);
                    // Turn the pillbug towards the piece it moves
                    QuaternionFromToByAnimation pillbugTurnAnimation = Factory<QuaternionFromToByAnimation>.Create();
                    // The pillbug first turns to face the piece it is about to lift. Its later
                    // hops are delayed in multiples of PieceParts.spaceMoveSeconds.
                    pillbugTurnAnimation.To = GetRotationTo(pillbugPosition, oldInsectPosition);
                    pillbugTurnAnimation.TargetProperty = "Rotation";
                    pillbugTurnAnimation.EasingFunction = new CubicEase() { Mode = EasingMode.EaseOut };
                    pillbugTurnAnimation.Duration = new System.Nullable<TimeSpan>(TimeSpan.FromSeconds(PieceParts.spaceMoveSeconds));
                    pillbugAnimation.Add(pillbugTurnAnimation);
                    // The pillbug hops while picking the piece up
                    Vector3FromToByAnimation pillbugHopUpAnimation = Factory<Vector3FromToByAnimation>.Create();
                    pillbugHopUpAnimation.By = new Vector3(0f, 0.2f, 0);
                    pillbugHopUpAnimation.TargetProperty = "Position";
                    pillbugHopUpAnimation.EasingFunction = new CubicEase() { Mode = EasingMode.EaseIn };
                    pillbugHopUpAnimation.StartDelay = TimeSpan.FromSeconds(PieceParts.spaceMoveSeconds);
                    pillbugHopUpAnimation.Duration = new System.Nullable<TimeSpan>(TimeSpan.FromSeconds(PieceParts.spaceMoveSeconds * 0.3f));
                    pillbugAnimation.Add(pillbugHopUpAnimation);
                    Vector3FromToByAnimation pillbugHopDownAnimation = Factory<Vector3FromToByAnimation>.Create();
                    pillbugHopDownAnimation.By = new Vector3(0, -0.2f, 0);
                    pillbugHopDownAnimation.TargetProperty = "Position";
                    pillbugHopDownAnimation.EasingFunction = new CubicEase() { Mode = EasingMode.EaseOut };
                    pillbugHopDownAnimation.Duration = new System.Nullable<TimeSpan>(TimeSpan.FromSeconds(PieceParts.spaceMoveSeconds * 0.3f));
                    pillbugAnimation.Add(pillbugHopDownAnimation);
                    // Carry the moved piece up towards the pillbug
                    Vector3FromToByAnimation tileToPillbugAnimation = Factory<Vector3FromToByAnimation>.Create();
                    // The arc peaks 2.2 above the midpoint between start and pillbug. For a start
                    // at (0,0,0) and a pillbug at (3,0,0), the peak is (1.5,2.2,0).
                    tileToPillbugAnimation.To = oldInsectPosition + (pillbugPosition - oldInsectPosition) / 2 + new Vector3(0, 2.2f, 0);
                    tileToPillbugAnimation.TargetProperty = "Position";
                    tileToPillbugAnimation.StartDelay = TimeSpan.FromSeconds(PieceParts.spaceMoveSeconds);
                    tileToPillbugAnimation.Duration = new System.Nullable<TimeSpan>(TimeSpan.FromSeconds(PieceParts.spaceMoveSeconds));
                    tileToPillbugAnimation.EasingFunction = new CubicEase() { Mode = EasingMode.EaseIn };
                    chainAnimation.Add(tileToPillbugAnimation);
                    Vector3FromToByAnimation insectToPillbugAnimation = Factory<Vector3FromToByAnimation>.Create();
                    insectToPillbugAnimation.To = oldInsectPosition + (pillbugPosition - oldInsectPosition) / 2 + new Vector3(0, 2.2f, 0);
                    insectToPillbugAnimation.TargetProperty = "Position";
                    insectToPillbugAnimation.StartDelay = TimeSpan.FromSeconds(PieceParts.spaceMoveSeconds);
                    insectToPillbugAnimation.Duration = new System.Nullable<TimeSpan>(TimeSpan.FromSeconds(PieceParts.spaceMoveSeconds));
                    insectToPillbugAnimation.EasingFunction = new CubicEase() { Mode = EasingMode.EaseIn };
                    parallelAnimation.Add(insectToPillbugAnimation);
                    // Hold the moved piece above the pillbug
                    Vector3FromToByAnimation tileAbovePillbugAnimation = Factory<Vector3FromToByAnimation>.Create();
                    // The piece is held 0.8 above the pillbug's space before it is thrown on.
                    tileAbovePillbugAnimation.To = pillbugPosition + new Vector3(0, 0.8f, 0);
                    tileAbovePillbugAnimation.TargetProperty = "Position";
                    tileAbovePillbugAnimation.Duration = new System.Nullable<TimeSpan>(TimeSpan.FromSeconds(PieceParts.spaceMoveSeconds));
                    tileAbovePillbugAnimation.EasingFunction = new CubicEase() { Mode = EasingMode.EaseOut };
                    chainAnimation.Add(tileAbovePillbugAnimation);
                    Vector3FromToByAnimation insectAbovePillbugAnimation = Factory<Vector3FromToByAnimation>.Create();
                    insectAbovePillbugAnimation.To = pillbugPosition + new Vector3(0, 0.8f, 0);
                    insectAbovePillbugAnimation.TargetProperty = "Position";
                    insectAbovePillbugAnimation.Duration = new System.Nullable<TimeSpan>(TimeSpan.FromSeconds(PieceParts.spaceMoveSeconds));
                    insectAbovePillbugAnimation.EasingFunction = new CubicEase() { Mode = EasingMode.EaseOut };
                    parallelAnimation.Add(insectAbovePillbugAnimation);
                    // The pillbug hops again while throwing the piece
                    Vector3FromToByAnimation pillbugThrowUpAnimation = Factory<Vector3FromToByAnimation>.Create();
                    pillbugThrowUpAnimation.By = new Vector3(0f, 0.2f, 0);
                    pillbugThrowUpAnimation.TargetProperty = "Position";
                    pillbugThrowUpAnimation.EasingFunction = new CubicEase() { Mode = EasingMode.EaseIn };
                    // The second hop starts after 2.5 × spaceMoveSeconds, timed for the throw
                    // toward the destination.
                    pillbugThrowUpAnimation.StartDelay = TimeSpan.FromSeconds(PieceParts.spaceMoveSeconds * 2.5);
                    pillbugThrowUpAnimation.Duration = new System.Nullable<TimeSpan>(TimeSpan.FromSeconds(PieceParts.spaceMoveSeconds * 0.3f));
                    pillbugAnimation.Add(pillbugThrowUpAnimation);
                    Vector3FromToByAnimation pillbugThrowDownAnimation = Factory<Vector3FromToByAnimation>.Create();
                    pillbugThrowDownAnimation.By = new Vector3(0, -0.2f, 0);
                    pillbugThrowDownAnimation.TargetProperty = "Position";
                    pillbugThrowDownAnimation.EasingFunction = new CubicEase() { Mode = EasingMode.EaseOut };
                    pillbugThrowDownAnimation.Duration = new System.Nullable<TimeSpan>(TimeSpan.FromSeconds(PieceParts.spaceMoveSeconds * 0.3f));
                    pillbugAnimation.Add(pillbugThrowDownAnimation);
                    // Carry the moved piece towards its destination
                    Vector3FromToByAnimation tileToDestAnimation = Factory<Vector3FromToByAnimation>.Create();
                    tileToDestAnimation.To = pillbugPosition + (newInsectPosition - pillbugPosition) / 2 + new Vector3(0, 2.2f, 0);
                    tileToDestAnimation.TargetProperty = "Position";
                    tileToDestAnimation.StartDelay = TimeSpan.FromSeconds(PieceParts.spaceMoveSeconds);
                    tileToDestAnimation.Duration = new System.Nullable<TimeSpan>(TimeSpan.FromSeconds(PieceParts.spaceMoveSeconds));
                    tileToDestAnimation.EasingFunction = new CubicEase() { Mode = EasingMode.EaseIn };
                    chainAnimation.Add(tileToDestAnimation);
                    Vector3FromToByAnimation insectToDestAnimation = Factory<Vector3FromToByAnimation>.Create();
                    insectToDestAnimation.To = pillbugPosition + (newInsectPosition - pillbugPosition) / 2 + new Vector3(0, 2.2f, 0);
                    insectToDestAnimation.TargetProperty = "Position";
                    insectToDestAnimation.StartDelay = TimeSpan.FromSeconds(PieceParts.spaceMoveSeconds);
                    insectToDestAnimation.Duration = new System.Nullable<TimeSpan>(TimeSpan.FromSeconds(PieceParts.spaceMoveSeconds));
                    insectToDestAnimation.EasingFunction = new CubicEase() { Mode = EasingMode.EaseIn };
                    parallelAnimation.Add(insectToDestAnimation);
                    // Drop the moved piece on its destination
                    Vector3FromToByAnimation tileFinalDestAnimation = Factory<Vector3FromToByAnimation>.Create();
                    // Both tile and insect end exactly on the destination's board position.
                    tileFinalDestAnimation.To = newInsectPosition;
                    tileFinalDestAnimation.TargetProperty = "Position";
                    tileFinalDestAnimation.Duration = new System.Nullable<TimeSpan>(TimeSpan.FromSeconds(PieceParts.spaceMoveSeconds));
                    tileFinalDestAnimation.EasingFunction = new CubicEase() { Mode = EasingMode.EaseOut };
                    chainAnimation.Add(tileFinalDestAnimation);
                    Vector3FromToByAnimation insectFinalDestAnimation = Factory<Vector3FromToByAnimation>.Create();
                    insectFinalDestAnimation.To = newInsectPosition;
                    insectFinalDestAnimation.TargetProperty = "Position";
                    insectFinalDestAnimation.Duration = new System.Nullable<TimeSpan>(TimeSpan.FromSeconds(PieceParts.spaceMoveSeconds));
                    insectFinalDestAnimation.EasingFunction = new CubicEase() { Mode = EasingMode.EaseOut };
                    parallelAnimation.Add(insectFinalDestAnimation);
                    // Move the pillbug back to face its opposing queen
                    Queen opposingQueen = this.GetOpposingQueen(pillbug);
                    if (opposingQueen != null) {
                        QuaternionFromToByAnimation pillbugRotation = Factory<QuaternionFromToByAnimation>.Create();
                        pillbugRotation.TargetProperty = "Rotation";
                        pillbugRotation.To = GetRotationTo(pillbugPosition, this._pieceMap[opposingQueen].Insect.Position);
                        pillbugRotation.Speed = 200;
                        pillbugRotation.StartDelay = TimeSpan.FromSeconds(PieceParts.spaceMoveSeconds);
                        pillbugAnimation.Add(pillbugRotation);
                    }
                }
                else if (e.Piece is Grasshopper || this.IsFakeGrasshopper(e.Piece, path)) {
                    Vector3 newPosition = BoardCoordToPosition(e.NewCoords);
                    Vector3 oldPosition = BoardCoordToPosition(e.OldCoords);
                    this.helperTile.Position = oldPosition;
                    this.helperTile.Opacity = 1f;
                    NewPieceParts.Tile.Position = newPosition;
                    QuaternionFromToByAnimation preRotationAnimation = Factory<QuaternionFromToByAnimation>.Create();
                    preRotationAnimation.To = GetRotationTo(oldPosition, newPosition);
                    preRotationAnimation.TargetProperty = "Rotation";
                    preRotationAnimation.EasingFunction = new CubicEase() { Mode = EasingMode.EaseOut };
                    preRotationAnimation.Speed = 200;
                    parallelAnimation.Add(preRotationAnimation);
                    Vector3FromToByAnimation jumpUpAnimation = Factory<Vector3FromToByAnimation>.Create();
                    // For a start at (0,0,0) and a destination at (6,0,0), the insect peaks at
                    // (3,2.2,0) before dropping onto (6,0,0).
                    jumpUpAnimation.To = oldPosition + (newPosition - oldPosition) / 2 + new Vector3(0, 2.2f, 0);
                    jumpUpAnimation.TargetProperty = "Position";
                    jumpUpAnimation.EasingFunction = new CubicEase() { Mode = EasingMode.EaseOut };
                    jumpUpAnimation.Duration = new System.Nullable<TimeSpan>(TimeSpan.FromSeconds(PieceParts.spaceMoveSeconds * 0.5f));
                    parallelAnimation.Add(jumpUpAnimation);
                    Vector3FromToByAnimation jumpDownAnimation = Factory<Vector3FromToByAnimation>.Create();
                    jumpDownAnimation.TargetProperty = "Position";
                    jumpDownAnimation.To = newPosition;
                    jumpDownAnimation.EasingFunction = new CubicEase() { Mode = EasingMode.EaseIn };
                    jumpDownAnimation.Duration = new System.Nullable<TimeSpan>(TimeSpan.FromSeconds(PieceParts.spaceMoveSeconds * 0.5f));
                    parallelAnimation.Add(jumpDownAnimation);
                }
                else {
                    // Every path coordinate with an existing space gets an empty tileAnimation and
                    // an empty timeline for the insect on top of that space. The dictionary key
                    // ensures each insect is listed once.
                    for (int i = 0; (i < path.Count); i++) {
                        if (base.GameData.Board.SpaceExists(path[i])) {
                            if ((tileAnimation == null)) {
                                tileAnimation = new Timeline();
                            }
                            IHiveGamePiece pieceOnSpace = (IHiveGamePiece)base.GameData.Board.GetSpace(path[i]).GetTopOccupant();
                            insectAnimations[this._pieceMap[pieceOnSpace].Insect] = new Timeline();
                        }
                    }
                    // prevCoords is never reassigned, so it always holds the move's start. The
                    // decrement below applies to any step whose previous coordinate equals the
                    // start, including the first step.
                    BoardCoord2D oldCoords2 = e.OldCoords;
                    BoardCoord2D prevCoords = e.OldCoords;
                    foreach (BoardCoord2D coords in path) {
                        HiveSpace oldSpace = base.GameData.Board.GetSpace(oldCoords2);
                        HiveSpace newSpace = base.GameData.Board.GetSpace(coords);
                        // Occupant counts are read from the board as it stands when the event
                        // arrives, and a missing space counts as zero.
                        int numNewSpaceOccupants = (null == newSpace) ? 0 : newSpace.Occupants.Count;
                        int numOldSpaceOccupants = (null == oldSpace) ? 0 : oldSpace.Occupants.Count;
                        if ((oldCoords2 == prevCoords)) {
                            numOldSpaceOccupants--;
                        }
                        Vector3 NewTilePosition = PieceParts.GetTilePosition(e.NewCoords, numNewSpaceOccupants);
                        Vector3 OldTilePosition = PieceParts.GetTilePosition(e.OldCoords, numOldSpaceOccupants);
                        // When neither space is stacked, PieceParts adds its own per-space steps
                        // to both the insect and the tile timelines.
                        if (((numOldSpaceOccupants == 0) 
                                    && (numNewSpaceOccupants == 0))) {
                            NewPieceParts.AppendSpaceAnimations(base.GameData.Board, prevCoords, oldCoords2, coords, parallelAnimation);
                            NewPieceParts.AppendSpaceAnimations(base.GameData.Board, prevCoords, oldCoords2, coords, chainAnimation);
                        }
                        else {
                            // For a stacked step, the helper tile fills the lower start, the tile
                            // snaps to the new height and the insect turns toward the destination.
                            this.helperTile.Position = OldTilePosition;
                            this.helperTile.Opacity = 1f;
                            NewPieceParts.Tile.Position = NewTilePosition;
                            QuaternionFromToByAnimation rotationAnimation = Factory<QuaternionFromToByAnimation>.Create();
                            rotationAnimation.To = GetRotationTo(OldTilePosition, NewTilePosition);
                            rotationAnimation.TargetProperty = "Rotation";
                            rotationAnimation.EasingFunction = new CubicEase() { Mode = EasingMode.EaseOut };
                            rotationAnimation.Speed = 200;
                            parallelAnimation.Add(rotationAnimation);
                            // Insects already on the destination space are made transparent.
                            // fadeOut_Completed later fades only the top occupant of each space
                            // back in.
                            if ((newSpace != null)) {
                                for (int j = 0; (j < newSpace.Occupants.Count); j++) {
                                    IHiveGamePiece newSpacePieceInstance = (IHiveGamePiece)newSpace.Occupants[j];
                                    PieceParts newSpacePieceParts = null;
                                    if (this._pieceMap.TryGetValue(newSpacePieceInstance, out newSpacePieceParts)) {
                                        newSpacePieceParts.Insect.Opacity = 0f;
                                    }
                                }
                            }
                            // When climbing, the arc peaks above the midpoint at 1.1 times the
                            // destination stack height. Two occupants give a peak of 2 * 0.36 *
                            // 1.1 = 0.792.
                            if ((numOldSpaceOccupants < numNewSpaceOccupants)) {
                                Vector3FromToByAnimation liftUpAnimation = Factory<Vector3FromToByAnimation>.Create();
                                liftUpAnimation.To = (OldTilePosition + (NewTilePosition - OldTilePosition) / 2) + (new Vector3(0, (numNewSpaceOccupants * levelMult) * 1.1f, 0));
                                liftUpAnimation.TargetProperty = "Position";
                                liftUpAnimation.EasingFunction = new CubicEase() { Mode = EasingMode.EaseOut };
                                liftUpAnimation.Duration = new System.Nullable<TimeSpan>(TimeSpan.FromSeconds(PieceParts.spaceMoveSeconds * 0.5f));
                                parallelAnimation.Add(liftUpAnimation);
                                Vector3FromToByAnimation dropDownAnimation = Factory<Vector3FromToByAnimation>.Create();
                                dropDownAnimation.TargetProperty = "Position";
                                dropDownAnimation.To = NewTilePosition;
                                dropDownAnimation.EasingFunction = new CubicEase() { Mode = EasingMode.EaseIn };
                                dropDownAnimation.Duration = new System.Nullable<TimeSpan>(TimeSpan.FromSeconds(PieceParts.spaceMoveSeconds * 0.5f));
                                parallelAnimation.Add(dropDownAnimation);
                            }
                            else if ((numNewSpaceOccupants < numOldSpaceOccupants)) {
                                Vector3FromToByAnimation liftUpAnimation = Factory<Vector3FromToByAnimation>.Create();
                                liftUpAnimation.To = (OldTilePosition + (NewTilePosition - OldTilePosition) / 2) + (new Vector3(0, (numOldSpaceOccupants * levelMult) * 1.1f, 0));
                                liftUpAnimation.TargetProperty = "Position";
                                liftUpAnimation.EasingFunction = new CubicEase() { Mode = EasingMode.EaseOut };
                                liftUpAnimation.Duration = new System.Nullable<TimeSpan>(TimeSpan.FromSeconds(PieceParts.spaceMoveSeconds * 0.5f));
                                parallelAnimation.Add(liftUpAnimation);
                                Vector3FromToByAnimation dropDownAnimation = Factory<Vector3FromToByAnimation>.Create();
                                dropDownAnimation.TargetProperty = "Position";
                                dropDownAnimation.To = NewTilePosition;
                                dropDownAnimation.EasingFunction = new CubicEase() { Mode = EasingMode.EaseIn };
                                dropDownAnimation.Duration = new System.Nullable<TimeSpan>(TimeSpan.FromSeconds(PieceParts.spaceMoveSeconds * 0.5f));
                                parallelAnimation.Add(dropDownAnimation);
                            }
                            else {
                                Vector3FromToByAnimation dropDownAnimation = Factory<Vector3FromToByAnimation>.Create();
                                dropDownAnimation.TargetProperty = "Position";
                                dropDownAnimation.To = NewTilePosition;
                                dropDownAnimation.Duration = new System.Nullable<TimeSpan>(TimeSpan.FromSeconds(PieceParts.spaceMoveSeconds));
                                parallelAnimation.Add(dropDownAnimation);
                            }
                        }
                        oldCoords2 = coords;
                    }
                }
                // Whatever the branch, the moved insect finally turns toward the opposing queen as
                // seen from its destination. This is skipped while no opposing queen is on the
                // board.
                Vector3 newTileLocation = BoardCoordToPosition(e.NewCoords);
                Queen opposingQueen2 = this.GetOpposingQueen(e.Piece);
                if (opposingQueen2 != null) {
                    QuaternionFromToByAnimation NewPieceRotation = Factory<QuaternionFromToByAnimation>.Create();
                    NewPieceRotation.TargetProperty = "Rotation";
                    NewPieceRotation.To = GetRotationTo(newTileLocation, this._pieceMap[opposingQueen2].Insect.Position);
                    NewPieceRotation.Speed = 200;
                    parallelAnimation.Add(NewPieceRotation);
                }
                foreach (KeyValuePair<Visual3D, Timeline> kv in insectAnimations) {
                    GameBase.AnimationManager.StartAnimation(kv.Value, kv.Key);
                }
                if ((tileAnimation != null)) {
                    GameBase.AnimationManager.StartAnimation(tileAnimation, helperTile);
                }
                GameBase.AnimationManager.StartAnimation(chainAnimation, NewPieceParts.Tile);
                // Only the moved insect's timeline is watched. Its completion hides the helper
                // tile and runs the ply callback.
                AnimationController controller = GameBase.AnimationManager.StartAnimation(parallelAnimation, NewPieceParts.Insect);
                controller.Completed += controller_Completed;
                this.UpdateBoundingSphere();
            }
        }
        
        /// <summary>
        /// Responds to the Konami code. It shows a notice and rolls every insect, plus the ghost
        /// insect if it is visible. It unlocks the Steam achievement only if it has not been earned
        /// yet, then commits the stats.
        /// </summary>
        public void Controller_KonamiCodeEnteredRight(object sender, KonamiCodeEventArgs args) {
            MessageBoxUtil.Notify("DO A BARREL ROLL!");
            foreach (PieceParts pp in _pieceMap.Values) {
                this.DoABarrelRoll(pp.Insect);
            }
            if ((this.ghostInsectVisual.IsVisible)) {
                this.DoABarrelRoll(this.ghostInsectVisual);
            }
            if ((Steamworks.Steam.Stats.HasEarnedAchievement("ACH_BARRELROLL") == false)) {
                Steamworks.Steam.Stats.UnlockAchievement("ACH_BARRELROLL");
                Steamworks.Steam.Stats.CommitStats();
            }
        }
        
        /// <summary>
        /// Queues a short trick on one visual using 0.1-second steps. The visual rises by 2 units,
        /// rolls in four quarter turns about the X axis, and drops back to its starting position.
        /// Start position and rotation are captured first, so the visual ends exactly as it began.
        /// </summary>
        private void DoABarrelRoll(Visual3D Visual) {
            Vector3 oldPosition = Visual.Position;
            Quaternion oldRotation = Visual.Rotation;
            Timeline rotationTimeline = new Timeline();
            // Move up
            Vector3FromToByAnimation anim1_0 = Factory<Vector3FromToByAnimation>.Create();
            anim1_0.TargetObject = Visual;
            anim1_0.TargetProperty = "Position";
            anim1_0.To = oldPosition + (Vector3.UnitY * 2.0f);
            anim1_0.Duration = System.TimeSpan.FromSeconds(0.1f);
            rotationTimeline.Add(anim1_0);
            Timeline rollAnim = new Timeline();
            // Roll +90
            QuaternionFromToByAnimation anim1a1 = Factory<QuaternionFromToByAnimation>.Create();
            anim1a1.TargetObject = Visual;
            anim1a1.TargetProperty = "Rotation";
            // Each roll target is built from the captured start rotation rather than the previous
            // step. The last step returns to that start rotation, so no rounding error
            // accumulates.
            anim1a1.To = oldRotation * Quaternion.CreateFromAxisAngle(Vector3.UnitX, MathHelper.ToRadians(90));
            anim1a1.Duration = System.TimeSpan.FromSeconds(0.1f);
            rollAnim.Add(anim1a1);
            // Roll +90
            QuaternionFromToByAnimation anim1a2 = Factory<QuaternionFromToByAnimation>.Create();
            anim1a2.TargetObject = Visual;
            anim1a2.TargetProperty = "Rotation";
            anim1a2.To = oldRotation * Quaternion.CreateFromAxisAngle(Vector3.UnitX, MathHelper.ToRadians(180));
            anim1a2.Duration = System.TimeSpan.FromSeconds(0.1f);
            rollAnim.Add(anim1a2);
            // Roll +90
            QuaternionFromToByAnimation anim1a3 = Factory<QuaternionFromToByAnimation>.Create();
            anim1a3.TargetObject = Visual;
            anim1a3.TargetProperty = "Rotation";
            anim1a3.To = oldRotation * Quaternion.CreateFromAxisAngle(Vector3.UnitX, MathHelper.ToRadians(270));
            anim1a3.Duration = System.TimeSpan.FromSeconds(0.1f);
            rollAnim.Add(anim1a3);
            // Roll +90
            QuaternionFromToByAnimation anim1a4 = Factory<QuaternionFromToByAnimation>.Create();
            anim1a4.TargetObject = Visual;
            anim1a4.TargetProperty = "Rotation";
            anim1a4.To = oldRotation;
            anim1a4.Duration = System.TimeSpan.FromSeconds(0.1f);
            rollAnim.Add(anim1a4);
            rotationTimeline.Add(rollAnim);
            // Restore
            Vector3FromToByAnimation anim1_3 = Factory<Vector3FromToByAnimation>.Create();
            anim1_3.TargetObject = Visual;
            anim1_3.TargetProperty = "Position";
            anim1_3.To = oldPosition;
            anim1_3.Duration = System.TimeSpan.FromSeconds(0.1f);
            rotationTimeline.Add(anim1_3);
            GameBase.AnimationManager.StartAnimation(rotationTimeline, Visual);
        }
        
        /// <summary>
        /// Runs when the moved insect's timeline ends. If the helper tile was shown, it fades out
        /// over half a second, and the hidden stack insects reappear when that fade completes. The
        /// ply callback runs at most once per move because it is cleared after the call.
        /// </summary>
        private void controller_Completed(object sender, EventArgs e) {
            if ((this.helperTile.Opacity > 0f)) {
                SingleFromToByAnimation fadeOut = Factory<SingleFromToByAnimation>.Create();
                fadeOut.Duration = new System.Nullable<TimeSpan>(TimeSpan.FromSeconds(0.5));
                fadeOut.To = 0f;
                fadeOut.TargetProperty = "Opacity";
                AnimationController controller = GameBase.AnimationManager.StartAnimation(fadeOut, helperTile);
                controller.Completed += this.fadeOut_Completed;
            }
            if ((plyCallback != null)) {
                plyCallback();
                this.plyCallback = null;
            }
            this.UpdateBoundingSphere();
        }
        
        /// <summary>
        /// Walks every board space and fades in its top occupant from zero to full opacity over
        /// half a second. This happens only if that insect is hidden or translucent. Lower
        /// occupants stay hidden, so each stack shows only its top insect.
        /// </summary>
        private void fadeOut_Completed(object sender, EventArgs e) {
            foreach (KeyValuePair<BoardCoord2D, HiveSpace> kv in base.GameData.Board.SpacesDict) {
                HiveSpace space = kv.Value;
                // The last entry of Occupants is taken as the top of the stack, and an empty space
                // yields null and is skipped.
                IHiveGamePiece topOccupant = (IHiveGamePiece)space.Occupants.LastOrDefault();
                PieceParts pp = null;
                if (((topOccupant != null) 
                            && this._pieceMap.TryGetValue(topOccupant, out pp))) {
                    if (((pp.Insect.IsVisible == false) 
                                || (pp.Insect.Opacity < 1f))) {
                        pp.Insect.IsVisible = true;
                        pp.Insect.Opacity = 0f;
                        SingleFromToByAnimation fadeIn = Factory<SingleFromToByAnimation>.Create();
                        fadeIn.Duration = new System.Nullable<TimeSpan>(TimeSpan.FromSeconds(0.5));
                        fadeIn.To = 1f;
                        fadeIn.TargetProperty = "Opacity";
                        GameBase.AnimationManager.StartAnimation(fadeIn, pp.Insect);
                    }
                }
            }
        }
        
        /// <summary>
        /// Moves the cursor and both ghosts to the cursor coordinates and refreshes their
        /// visibility. The ghost tile takes the selected piece's army color, black with no
        /// selection. The ghost insect takes the selected piece's model or sprite and its current
        /// facing. All three are raised to the level of the cursor's stack.
        /// </summary>
        private void Board_CursorChanged(
                    object sender, 
                    CursorChangedEventArgs<BoardCoord2D, BoardCoord2DF> e) {
            GamePadHelper activeGamePad = GamePadHelper.GetActiveGamePad(base.GameData);
            this.cursorVisual.IsVisible = (base.GameData.Board.CursorEnabled && (null != activeGamePad) && (activeGamePad.InputMode == InputMode.TwoDimensional));
            this.cursorVisual.Position = BoardCoordFToPosition(base.GameData.Board.CursorCoordsF);
            this.ghostTileVisual.IsVisible = base.GameData.Board.CursorEnabled;
            if ((null != base.GameData.SelectedPiece)) {
                this.ghostTileVisual.Color = ArmyToColor(base.GameData.SelectedPiece.Owner);
            }
            else {
                this.ghostTileVisual.Color = COLOR_BLACK;
            }
            this.ghostTileVisual.Position = BoardCoordToPosition(base.GameData.Board.CursorCoords);
            this.ghostInsectVisual.IsVisible = base.GameData.Board.CursorEnabled;
            if ((this.ghostInsectVisual is ModelVisual)) {
                ((ModelVisual)(this.ghostInsectVisual)).Model = GamePieceToModel(base.GameData.SelectedPiece);
            }
            else if ((this.ghostInsectVisual is Quad)) {
                if ((base.GameData.SelectedPiece != null)) {
                    ((Quad)(this.ghostInsectVisual)).TextureBounds = Tile.PieceTypeToTextureBounds(base.GameData.SelectedPiece.Owner, base.GameData.SelectedPiece.PieceType, false, true);
                }
                else {
                    ((Quad)(this.ghostInsectVisual)).TextureBounds = Rectangle.Empty;
                }
            }
            this.ghostInsectVisual.Position = BoardCoordToPosition(base.GameData.Board.CursorCoords);
            PieceParts SelectedPieceParts = null;
            // A selected piece with visuals lends its insect rotation to the ghost, so the preview
            // faces the same way. Otherwise the ghost uses the identity rotation.
            if (((null != base.GameData.SelectedPiece) 
                        && this._pieceMap.TryGetValue(base.GameData.SelectedPiece, out SelectedPieceParts))) {
                this.ghostInsectVisual.Rotation = SelectedPieceParts.Insect.Rotation;
            }
            else {
                this.ghostInsectVisual.Rotation = Quaternion.Identity;
            }
            // Height follows the stack under the cursor. Three occupants put the cursor and ghosts
            // at 3 * 0.36 = 1.08.
            HiveSpace cursorSpace = base.GameData.Board.GetSpace(base.GameData.Board.CursorCoords);
            int cursorLevel = (null == cursorSpace) ? 0 : cursorSpace.NumOccupants;
            this.ghostTileVisual.Position = new Vector3(this.ghostTileVisual.Position.X, (cursorLevel * levelMult), this.ghostTileVisual.Position.Z);
            this.ghostInsectVisual.Position = new Vector3(this.ghostInsectVisual.Position.X, (cursorLevel * levelMult), this.ghostInsectVisual.Position.Z);
            this.cursorVisual.Position = new Vector3(this.cursorVisual.Position.X, (cursorLevel * levelMult), this.cursorVisual.Position.Z);
            // In three-dimensional input mode the ghost tile is hidden while the active player is
            // still choosing which piece to move.
            if (((base.GameData.GetActivePlayerData() != null) 
                        && (base.GameData.GetActivePlayerData().TurnMode == HiveTurnMode.ChoosingPieceToMove) 
                        && (null != activeGamePad)
                        && activeGamePad.InputMode == InputMode.ThreeDimensional)) {
                this.ghostTileVisual.IsVisible = false;
            }
            this.UpdateBoundingSphere();
        }
        
        /// <summary>
        /// Adds visuals for a newly placed piece and then recomputes the bounding sphere.
        /// </summary>
        private void Board_PieceAdded(object sender, PieceAddedEventArgs<IHiveGamePiece> e) {
            AddPiece(e.PieceAdded);
            this.UpdateBoundingSphere();
        }
        
        /// <summary>
        /// Removes the piece's visuals, if any, and then recomputes the bounding sphere.
        /// </summary>
        private void Board_PieceRemoved(
                    object sender, 
                    PieceRemovedEventArgs<IHiveGamePiece> e) {
            this.RemovePiece(e.PieceRemoved);
            this.UpdateBoundingSphere();
        }
        
        /// <summary>
        /// Spreads a stack apart so every piece can be seen. The cursor and ghosts are made
        /// invisible by zero opacity. Each stack entry moves to level index * 3.8 over the hover
        /// duration. Every entry except the last is made visible and fades in after a delay equal
        /// to that duration.
        /// </summary>
        public void Board_HoverStack(
                    object sender, 
                    HoverPieceEventArgs args) {
            this.cursorVisual.Opacity = 0f;
            this.ghostTileVisual.Opacity = 0f;
            this.ghostInsectVisual.Opacity = 0f;
            int currentLevel = 0;
            // Index 0 stays at level 0, and the last index is the one entry whose insect is
            // already shown and so is not faded in.
            int lastLevel = args.StackToHover.Count - 1;
            for (int i = 0; (i < args.StackToHover.Count); i++) {
                IHiveGamePiece hiveGamePiece = (IHiveGamePiece)args.StackToHover[i];
                if (this._pieceMap.ContainsKey(hiveGamePiece)) {
                    PieceParts pp = this._pieceMap[hiveGamePiece];
                    Vector3FromToByAnimation DoVerticalTransform1 = Factory<Vector3FromToByAnimation>.Create();
                    DoVerticalTransform1.TargetProperty = "Position";
                    // Levels are spread by 3.8 per index, so a three-piece stack goes to levels 0,
                    // 3.8 and 7.6. currentLevel counts every entry, even those without visuals, so
                    // the spacing follows the stack index.
                    DoVerticalTransform1.To = PieceParts.GetInsectPosition(args.Coords, (currentLevel * 3.8f));
                    DoVerticalTransform1.Duration = new System.Nullable<TimeSpan>(HOVER_ANIMATION_DURATION);
                    GameBase.AnimationManager.StartAnimation(DoVerticalTransform1, pp.Insect);
                    Vector3FromToByAnimation DoVerticalTransform2 = Factory<Vector3FromToByAnimation>.Create();
                    DoVerticalTransform2.TargetProperty = "Position";
                    DoVerticalTransform2.To = PieceParts.GetTilePosition(args.Coords, (currentLevel * 3.8f));
                    DoVerticalTransform2.Duration = new System.Nullable<TimeSpan>(HOVER_ANIMATION_DURATION);
                    GameBase.AnimationManager.StartAnimation(DoVerticalTransform2, pp.Tile);
                    if ((currentLevel != lastLevel)) {
                        pp.Insect.IsVisible = true;
                        SingleFromToByAnimation animation = Factory<SingleFromToByAnimation>.Create();
                        animation.Duration = new System.Nullable<TimeSpan>(HOVER_ANIMATION_DURATION);
                        animation.StartDelay = HOVER_ANIMATION_DURATION;
                        animation.To = 1f;
                        animation.TargetProperty = "Opacity";
                        AnimationController controller = GameBase.AnimationManager.StartAnimation(animation, pp.Insect);
                        controller.Completed += (lambdaSender, lambdaArgs) => {
                            this.UpdateBoundingSphere();
                        };
                    }
                }
                currentLevel++;
            }
        }
        
        /// <summary>
        /// Reverses Board_HoverStack by moving each entry back to its plain stack index. Lower
        /// insects are hidden again, and the cursor and ghost opacities are restored. With
        /// DoActionInstantly everything happens at once. Otherwise the moves start after one hover
        /// duration and the restore waits for each tile's move to end.
        /// </summary>
        public void Board_UnhoverStack(
                    object sender, 
                    HoverPieceEventArgs args) {
            int currentLevel = 0;
            int lastLevel = args.StackToHover.Count - 1;
            for (int i = 0; (i < args.StackToHover.Count); i++) {
                IHiveGamePiece hiveGamePiece = (IHiveGamePiece)args.StackToHover[i];
                if (this._pieceMap.ContainsKey(hiveGamePiece)) {
                    PieceParts pp = this._pieceMap[hiveGamePiece];
                    // In the instant path, positions use the plain index, so a stack of three
                    // returns to levels 0, 1 and 2.
                    if (args.DoActionInstantly) {
                        pp.Insect.Position = PieceParts.GetInsectPosition(args.Coords, currentLevel);
                        pp.Tile.Position = PieceParts.GetTilePosition(args.Coords, currentLevel);
                        this.cursorVisual.Opacity = CURSOR_VISUAL_OPACITY;
                        this.ghostTileVisual.Opacity = GHOST_TILE_OPACITY;
                        this.ghostInsectVisual.Opacity = GHOST_INSECT_OPACITY;
                        this.UpdateBoundingSphere();
                        if ((currentLevel != lastLevel)) {
                            pp.Insect.Opacity = 0f;
                            pp.Insect.IsVisible = false;
                        }
                    }
                    else {
                        Vector3FromToByAnimation animation = Factory<Vector3FromToByAnimation>.Create();
                        animation.TargetProperty = "Position";
                        animation.To = PieceParts.GetInsectPosition(args.Coords, currentLevel);
                        animation.StartDelay = HOVER_ANIMATION_DURATION;
                        animation.Duration = new System.Nullable<TimeSpan>(HOVER_ANIMATION_DURATION);
                        GameBase.AnimationManager.StartAnimation(animation, pp.Insect);
                        Vector3FromToByAnimation animation2 = Factory<Vector3FromToByAnimation>.Create();
                        animation2.TargetProperty = "Position";
                        animation2.To = PieceParts.GetTilePosition(args.Coords, currentLevel);
                        animation2.StartDelay = HOVER_ANIMATION_DURATION;
                        animation2.Duration = new System.Nullable<TimeSpan>(HOVER_ANIMATION_DURATION);
                        AnimationController controller2 = GameBase.AnimationManager.StartAnimation(animation2, pp.Tile);
                        controller2.Completed += (lambdaSender, lambdaArgs) => {
                            this.cursorVisual.Opacity = CURSOR_VISUAL_OPACITY;
                            this.ghostTileVisual.Opacity = GHOST_TILE_OPACITY;
                            this.ghostInsectVisual.Opacity = GHOST_INSECT_OPACITY;
                            this.UpdateBoundingSphere();
                        };
                        // Every insect below the last entry fades to zero and is then hidden when
                        // its fade completes, so only the last entry's insect stays visible.
                        if ((currentLevel != lastLevel)) {
                            SingleFromToByAnimation animation3 = Factory<SingleFromToByAnimation>.Create();
                            animation3.Duration = new System.Nullable<TimeSpan>(HOVER_ANIMATION_DURATION);
                            animation3.To = 0f;
                            animation3.TargetProperty = "Opacity";
                            AnimationController controller = GameBase.AnimationManager.StartAnimation(animation3, pp.Insect);
                            controller.Completed += (lambdaSender, lambdaArgs) => {
                                pp.Insect.IsVisible = false;
                            };
                        }
                    }
                }
                currentLevel++;
            }
        }
        
        /// <summary>
        /// Creates visuals for one piece and gives its tile the red last-move highlight. A piece
        /// that already has visuals is not rebuilt, but it still becomes pieceLastMoved.
        /// </summary>
        private void AddPiece(IHiveGamePiece GamePiece) {
            this.pieceLastMoved = GamePiece;
            if (!this._pieceMap.ContainsKey(GamePiece)) {
                PieceParts pp = new PieceParts(base.GameData.Board, GamePiece);
                this._pieceMap[GamePiece] = pp;
                pp.MovementFinished += this.pp_MovementFinished;
                // The new insect turns toward the opposing queen if one is shown. A new queen also
                // turns every enemy insect toward itself. Its position is then watched so those
                // enemies keep facing it while it moves.
                this.LookAtOpposingQueen(GamePiece);
                if ((GamePiece is Queen)) {
                    this.PointAtQueen(((Queen)(GamePiece)), true);
                    pp.Insect.PositionChanged += this.Insect_PositionChanged;
                }
                pp.Tile.IsHighlighted = true;
                pp.Tile.HighlightColor = Color.FromNonPremultiplied(255, 0, 0, 255);
                this.AddVisual(pp.Tile);
                this.AddVisual(pp.Insect);
            }
        }
        
        /// <summary>
        /// Returns the first queen in the map's enumeration that belongs to another owner, or null
        /// while no such queen has visuals.
        /// </summary>
        private Queen GetOpposingQueen(IHiveGamePiece GamePiece) {
            Queen OpposingQueen = null;
            foreach (KeyValuePair<IHiveGamePiece, PieceParts> kv in this._pieceMap) {
                if (((GamePiece.Owner != kv.Key.Owner) 
                            && (kv.Key as Queen != null) 
                            && (GamePiece != kv.Key))) {
                    OpposingQueen = (Queen)kv.Key;
                    break;
                }
            }
            return OpposingQueen;
        }
        
        private void LookAtOpposingQueen(IHiveGamePiece GamePiece) {
            Queen OpposingQueen = this.GetOpposingQueen(GamePiece);
            if ((OpposingQueen != null)) {
                PointAtInsect(GamePiece, OpposingQueen, true);
            }
        }
        
        /// <summary>
        /// Fired when a queen's insect moves. It finds that queen by scanning the map for the
        /// moving visual, then re-aims every enemy insect instantly, without animation, so they
        /// follow it frame by frame.
        /// </summary>
        private void Insect_PositionChanged(object sender, EventArgs e) {
            Visual3D Visul = sender as Visual3D;
            Queen Queen = null;
            foreach (KeyValuePair<IHiveGamePiece, PieceParts> kv in this._pieceMap) {
                if ((kv.Value.Insect == Visul)) {
                    Queen = kv.Key as Queen;
                    break;
                }
            }
            if ((Queen != null)) {
                this.PointAtQueen(Queen, false);
            }
        }
        
        /// <summary>
        /// Turns every piece whose owner differs from the queen's toward the queen, animated or
        /// instant as requested.
        /// </summary>
        private void PointAtQueen(Queen Queen, bool Animated) {
            Vector3 LookFromPosition = this._pieceMap[Queen].Insect.Position;
            foreach (KeyValuePair<IHiveGamePiece, PieceParts> kv in this._pieceMap) {
                if ((kv.Key.Owner != Queen.Owner)) {
                    PointAtInsect(kv.Key, Queen, Animated);
                }
            }
        }
        
        /// <summary>
        /// Builds a yaw-only rotation that turns the +X axis toward the target about the Y axis.
        /// Height differences are dropped, so stacked pieces do not tilt. The two points must
        /// differ in X or Z, or the flattened direction has zero length.
        /// </summary>
        private Quaternion GetRotationTo(Vector3 EyePosition, Vector3 TargetPosition) {
            Vector3 Direction = TargetPosition - EyePosition;
            Direction.Y = 0;
            Direction.Normalize();
            return MathExtensions.GetRotationTo(Vector3.UnitX, Direction, Vector3.UnitY);
        }
        
        private Quaternion GetVerticalRotation(Vector3 Axis, float Degrees) {
            Vector3 crossAxis = Vector3.Cross(Axis, Vector3.UnitY);
            crossAxis.Normalize();
            return new Quaternion(crossAxis, MathHelper.ToRadians(Degrees));
        }
        
        /// <summary>
        /// Both pieces need entries in _pieceMap. The animated path eases the rotation at speed
        /// 200, and the instant path sets it directly.
        /// </summary>
        private void PointAtInsect(IHiveGamePiece Piece, IHiveGamePiece TargetPiece, bool Animated) {
            Vector3 LookFromPosition = this._pieceMap[TargetPiece].Insect.Position;
            PieceParts pieceParts = this._pieceMap[Piece];
            Quaternion rotation = GetRotationTo(pieceParts.Insect.Position, LookFromPosition);
            if (Animated) {
                QuaternionFromToByAnimation animation = Factory<QuaternionFromToByAnimation>.Create();
                animation.Speed = 200;
                animation.EasingFunction = new CubicEase() { Mode = EasingMode.EaseInOut };
                animation.To = rotation;
                animation.TargetProperty = "Rotation";
                GameBase.AnimationManager.StartAnimation(animation, pieceParts.Insect);
            }
            else {
                pieceParts.Insect.Rotation = rotation;
            }
        }
        
        /// <summary>
        /// Deletes the piece's map entry, removes both of its visuals and detaches the movement
        /// handler. A piece without visuals is ignored.
        /// </summary>
        public void RemovePiece(IHiveGamePiece GamePiece) {
            if (this._pieceMap.ContainsKey(GamePiece)) {
                PieceParts pp = this._pieceMap[GamePiece];
                this._pieceMap.Remove(GamePiece);
                this.RemoveVisual(pp.Tile);
                this.RemoveVisual(pp.Insect);
                pp.MovementFinished -= this.pp_MovementFinished;
            }
        }
        
        /// <summary>
        /// PieceParts raises this when its own movement ends, so the bounds follow pieces that move
        /// outside this view's timelines.
        /// </summary>
        private void pp_MovementFinished(object sender, EventArgs e) {
            this.UpdateBoundingSphere();
        }
        
        /// <summary>
        /// Adds visuals for every piece already on the board, in Board.Pieces order.
        /// </summary>
        private void CreateSpaceVisuals() {
            foreach (IHiveGamePiece gamePiece in base.GameData.Board.Pieces) {
                this.AddPiece(gamePiece);
            }
        }
        
        /// <summary>
        /// Maps a hex coordinate to a world position on the ground plane. Columns step by three
        /// edge lengths, and odd rows shift by 1.5 edge lengths. Rows step half a tile height along
        /// Z. With edge 1, coordinate (2,1) gives x = 6 + 1.5 = 7.5 and z = 1.732 / 2, about 0.866.
        /// </summary>
        internal static Vector3 BoardCoordToPosition(BoardCoord2D Coord) {
            float xOffset = ((Coord.Y % 2) == 0) ? 0f : tileEdgeLength * 1.5f;
            float xPosition = ((Coord.X * tileEdgeLength) * 3) + xOffset;
            float yPosition = ((Coord.Y * tileHeight) / 2);
            Vector3 position = new Vector3(xPosition, 0f, yPosition);
            return position;
        }
        
        /// <summary>
        /// Maps a fractional cursor coordinate with the same column and row scale but without the
        /// odd-row shift. The argument must be a BoardCoord2DF, or the cast throws
        /// InvalidCastException.
        /// </summary>
        internal static Vector3 BoardCoordFToPosition(IBoardCoordF Coord) {
            BoardCoord2DF coord = (BoardCoord2DF)Coord;
            float xPosition = (coord.X) * (tileEdgeLength * 3);
            float yPosition = (coord.Y) * (tileHeight / 2);
            Vector3 position = new Vector3(xPosition, 0f, yPosition);
            return position;
        }
        
        internal static string ArmyToDefaultShaderTechnique(HivePlayerArmyType Army) {
            return "CellShade";
        }
        
        /// <summary>
        /// Black and White map to the board's two piece colors. Any other army reaches Assert.Fail,
        /// and if that returns, the result stays Color.Black.
        /// </summary>
        internal static Color ArmyToColor(HivePlayerArmyType Army) {
            Color result = Color.Black;
            if ((Army == HivePlayerArmyType.Black)) {
                result = COLOR_BLACK;
            }
            else if ((Army == HivePlayerArmyType.White)) {
                result = COLOR_WHITE;
            }
            else {
                Assert.Fail(("Tried to get model for an invalid army: " + Army));
            }
            return result;
        }
        
        /// <summary>
        /// Loads the model for the piece's type. A null piece or an unlisted type yields null,
        /// which leaves the visual without a model.
        /// </summary>
        internal static Model GamePieceToModel(IHiveGamePiece GamePiece) {
            Model result = null;
            if ((GamePiece != null)) {
                switch (GamePiece.PieceType) {
                    case HiveGamePieceType.Ant:
                        result = MotiveUtil.LoadContent<Model>("Models\\Ant\\ant");
                        break;
                    case HiveGamePieceType.Beetle:
                        result = MotiveUtil.LoadContent<Model>("Models\\Beetle\\beetle");
                        break;
                    case HiveGamePieceType.Grasshopper:
                        result = MotiveUtil.LoadContent<Model>("Models\\Grasshopper\\grasshopper");
                        break;
                    case HiveGamePieceType.Queen:
                        result = MotiveUtil.LoadContent<Model>("Models\\Queen\\queen");
                        break;
                    case HiveGamePieceType.Spider:
                        result = MotiveUtil.LoadContent<Model>("Models\\Spider\\spider");
                        break;
                    case HiveGamePieceType.Pillbug:
                        result = MotiveUtil.LoadContent<Model>("Models\\Pillbug\\pillbug");
                        break;
                    default:
                        result = null;
                        break;
                }
            }
            return result;
        }
        
        /// <summary>
        /// Recomputes the bounds over all pieces, with no filter.
        /// </summary>
        private void UpdateBoundingSphere() {
            List<IHiveGamePiece> ShowOnly = null;
            this.UpdateBoundingSphere(ShowOnly);
        }
        
        /// <summary>
        /// Rebuilds the bounding sphere from visible tiles and insects, limited to ShowOnly when it
        /// is given, and from visible possible-move tiles. The first visible sphere replaces the
        /// empty starting sphere, so the origin is not forced in. With nothing visible the result
        /// is a zero sphere at the origin. The event is raised on every call, even when the sphere
        /// did not change.
        /// </summary>
        private void UpdateBoundingSphere(List<IHiveGamePiece> ShowOnly) {
            this._boundingSphere = new BoundingSphere(Vector3.Zero, 0f);
            bool initialized = false;
            foreach (KeyValuePair<IHiveGamePiece, PieceParts> kv in this._pieceMap) {
                if ((ShowOnly == null) || (ShowOnly.Contains(kv.Key))) {
                    if (kv.Value.Tile.IsVisible) {
                        if (initialized) {
                            this._boundingSphere = BoundingSphere.CreateMerged(this._boundingSphere, kv.Value.Tile.BoundingSphere);
                        }
                        else {
                            this._boundingSphere = kv.Value.Tile.BoundingSphere;
                            initialized = true;
                        }
                    }
                    if (kv.Value.Insect.IsVisible) {
                        if (initialized) {
                            this._boundingSphere = BoundingSphere.CreateMerged(this._boundingSphere, kv.Value.Insect.BoundingSphere);
                        }
                        else {
                            this._boundingSphere = kv.Value.Insect.BoundingSphere;
                            initialized = true;
                        }
                    }
                }
            }
            foreach (ModelVisual modelVisual in this._possibleMovesVisuals) {
                if (modelVisual.IsVisible) {
                    if (initialized) {
                        this._boundingSphere = BoundingSphere.CreateMerged(this._boundingSphere, modelVisual.BoundingSphere);
                    }
                    else {
                        this._boundingSphere = modelVisual.BoundingSphere;
                        initialized = true;
                    }
                }
            }
            // The cursor widens the radius but keeps the old center. With center 0 and radius 5, a
            // cursor sphere at x = 10 with radius 1 merges to center 3 and radius 8. The radius
            // then grows by the shift of 3 to 11 around 0, which still holds both spheres.
            if (((null != this.cursorVisual) 
                        && this.cursorVisual.IsVisible)) {
                Vector3 oldBoundingSphereCenter = this._boundingSphere.Center;
                this._boundingSphere = BoundingSphere.CreateMerged(this._boundingSphere, this.cursorVisual.BoundingSphere);
                this._boundingSphere.Radius += (this._boundingSphere.Center - oldBoundingSphereCenter).Length();
                this._boundingSphere.Center = oldBoundingSphereCenter;
            }
            // Listeners are told after every recompute, whether or not the sphere changed.
            if (BoundingSphereChanged != null) {
                BoundingSphereChanged(this, EventArgs.Empty);
            }
        }
        
        public event EventHandler<EventArgs> BoundingSphereChanged;
        
        /// <summary>
        /// Returns the sphere from the last UpdateBoundingSphere call; it is not recomputed on
        /// read.
        /// </summary>
        public BoundingSphere BoundingSphere {
            get {
                return _boundingSphere;
            }
        }
    }
}
