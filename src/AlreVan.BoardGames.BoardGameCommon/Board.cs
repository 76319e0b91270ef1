/*
 * Keeps a map from coordinates to spaces and a reverse map from pieces to their coordinates, and
 * raises events so observers can follow resets, piece additions, removals, moves and changes,
 * cursor changes and possible-move highlights. Subclasses supply the default cursor, the
 * conversions between TBoardCoord and TBoardCoordF, and CopyTo. Copy and Dispose work through the
 * Factory pool. The constructor and Initialize() both run Reset, so a new board starts empty with
 * its cursor at DefaultCursorCoords.
 */
using System;
using System.Collections.Generic;
using AlreVan.GameCommon;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace AlreVan.BoardGames.BoardGameCommon {

    public abstract class Board<
        TBoard, TGamePiece, TBoardSpace,
        TBoardCoord, TBoardCoordF> :
        IBoard,
        IBoard<TBoard>,
        IObservableBoard<TBoardSpace, TGamePiece, TBoardCoord, TBoardCoordF>,
        IFactoryCreatable<TBoard>, IDisposable
        where TBoard : Board<TBoard, TGamePiece, TBoardSpace, TBoardCoord, TBoardCoordF>, new()
        where TGamePiece: IGamePiece
        where TBoardSpace: 
            IBoardSpace<TBoardCoord, TBoardSpace>,
            IFactoryCreatable<TBoardSpace>,
            new()
        where TBoardCoord: IBoardCoord
        where TBoardCoordF: IBoardCoordF
    {

        public abstract TBoardCoord DefaultCursorCoords {
            get;
        }


        /// <summary>
        /// Converts between the two coordinate types; the cursor setters use these so that
        /// cursorCoords and cursorCoordsF always describe the same position.
        /// </summary>
        public abstract TBoardCoord ConvertCoordFromF(TBoardCoordF Coord);
        public abstract TBoardCoordF ConvertCoordToF(TBoardCoord Coord);

        /// <summary>
        /// Subclasses fill Dest with this board's state; Copy below obtains its result through
        /// Factory&lt;TBoard&gt;.Copy rather than through a constructor.
        /// </summary>
        public abstract void CopyTo(TBoard Dest);
        public TBoard Copy() {
            return Factory<TBoard>.Copy( this as TBoard );
        }

        public event EventHandler<EventArgs>                        StateReset;
        public event EventHandler<EventArgs>                        StateRefresh;

        public event EventHandler<PieceAddedEventArgs<TGamePiece>>  PieceAdded;
        public event EventHandler<PieceRemovedEventArgs<TGamePiece>> PieceRemoved;
        public event EventHandler<CursorChangedEventArgs<TBoardCoord, TBoardCoordF>> CursorChanged;

        public event EventHandler<PieceMovedEventArgs<TBoardCoord, TGamePiece>> PieceMoved;
        public event EventHandler<PieceChangedEventArgs<TBoardCoord, TGamePiece>> PieceChanged;
        
        public event EventHandler<PossibleMovesChangedEventArgs<TBoardCoord>> PossibleMovesChanged;

        /// <summary>
        /// Holds at most one space per coordinate, since AddSpace rejects a second space with the
        /// same Coord.
        /// </summary>
        protected Dictionary<TBoardCoord, TBoardSpace>  spaces = new Dictionary<TBoardCoord, TBoardSpace>();
        public Dictionary<TBoardCoord, TBoardSpace>     SpacesDict  { get { return spaces; } }
        public int                                      SpacesCount { get { return spaces.Count; } }

        /// <summary>
        /// Reverse index from each piece to the coordinate it sits on; AddPiece, RemovePiece and
        /// ClearSpace update it together with the spaces themselves.
        /// </summary>
        protected Dictionary<TGamePiece, TBoardCoord>   pieces = new Dictionary<TGamePiece, TBoardCoord>();
        public Dictionary<TGamePiece, TBoardCoord>      PiecesDict  { get { return pieces; } }
        public int                                      PiecesCount { get { return pieces.Count; } }
        public IEnumerable<TGamePiece>                  Pieces      { get { return pieces.Keys; } }

        public bool                                     CursorEnabled {
            get { return _cursorEnabled; }
            set {
                // CursorChanged fires only when the value actually flips, so setting the current
                // value again is silent.
                if( _cursorEnabled != value ) {
                    _cursorEnabled = value;
                    if( CursorChanged != null )
                        CursorChanged( this, new CursorChangedEventArgs<TBoardCoord,TBoardCoordF>() );
                }
            }
        } bool _cursorEnabled = false;


        IBoardCoord IBoard.DefaultCursorCoords { get { return DefaultCursorCoords; } }

        IBoardCoord IBoard.ConvertCoordFromF(IBoardCoordF Coord) { return this.ConvertCoordFromF( (TBoardCoordF) Coord); }
        IBoardCoordF    IBoard.ConvertCoordToF(IBoardCoord Coord) { return this.ConvertCoordToF((TBoardCoord) Coord); }

        /// <summary>
        /// Picks the hex or square movement helper from the space type. It returns null when the
        /// space type is neither. The cast to BoardCoord2D throws InvalidCastException if the
        /// coordinate is some other type.
        /// </summary>
        public virtual IBoardCoord  ProcessKeyboardCursorMovement(GamePadHelper gamePadHelper, IBoardCoord OriginalCursorCoords) {
            BoardCoord2D    resultCoords    = null;
            if( typeof(IHexSpace).IsAssignableFrom( typeof(TBoardSpace) ) ) {
                resultCoords    = HexSpace.ProcessKeyboardCursorMovement( gamePadHelper, (BoardCoord2D) OriginalCursorCoords);
            } else if( typeof(ISquareSpace).IsAssignableFrom(typeof(TBoardSpace) ) ) {
                resultCoords    = SquareSpace.ProcessKeyboardCursorMovement( gamePadHelper, (BoardCoord2D) OriginalCursorCoords);
            }
            return resultCoords;
        }

        IBoardCoord     IBoard.CursorCoords { get { return CursorCoords; } }
        public TBoardCoord    CursorCoords  { get { return cursorCoords; } }

        IBoardCoordF  IBoard.CursorCoordsF  { 
            get { return CursorCoordsF; } set {
                // Values of any other coordinate type are ignored without an event; a matching
                // value goes through the public setter and then raises CursorChanged.
                if( value is TBoardCoordF ) {
                    this.CursorCoordsF  = (TBoardCoordF) value;
                    if( this.CursorChanged != null )
                        this.CursorChanged( this, new CursorChangedEventArgs<TBoardCoord,TBoardCoordF>() );
                }
            }
        }
        public TBoardCoordF CursorCoordsF {
            get { return cursorCoordsF; }
            // Raises no event itself; it stores the value and derives the integer cursor from it
            // with ConvertCoordFromF.
            set {
                cursorCoordsF   = value;
                cursorCoords      =  ConvertCoordFromF( cursorCoordsF );
            }
        }


        /// <summary>
        /// number of pieces on board.
        /// </summary>
        public int      NumPieces   {
            get {
                return pieces.Keys.Count;
            }
        }
        
        TBoardCoord     cursorCoords    = default(TBoardCoord);
        TBoardCoordF    cursorCoordsF   = default(TBoardCoordF);

        /// <summary>
        /// Reset runs inside the base constructor, so the abstract DefaultCursorCoords is read
        /// before any subclass constructor body has run.
        /// </summary>
        public Board() {
            this.Reset();
        }
        
        /// <summary>
        /// Gives the spaces (and the pieces on them) back to their pools, empties the board,
        /// and gives the board back to its pool.
        /// </summary>
        public virtual void Dispose() {
            // Each space is disposed before the dictionaries are cleared and the board is
            // released, so nothing on the board is reachable after it returns to the pool.
            foreach (TBoardSpace space in spaces.Values) {
                space.Dispose();
            }
            spaces.Clear();
            pieces.Clear();
            _possibleMoves.Clear();
            Factory<TBoard>.Release( this as TBoard );
        }

        // In lieu of constructors
        public void Initialize() { Reset(); }
        public void Initialize(bool Setting)    { throw new NotSupportedException() ;}
        public void Initialize(int Capacity)    { throw new NotSupportedException();}
        public void Initialize(object A)       { throw new NotSupportedException() ;}
        public void Initialize(object A, object B)    { throw new NotSupportedException() ;}

        List<TBoardCoord>   _possibleMoves = new List<TBoardCoord>();
        public void     SetPossibleMoves(AlreVan.GameCommon.IReadOnlyList<TBoardCoord> PossibleMoves) {
            // The list is copied item by item, so later changes to the caller's list do not affect
            // the highlights; a null argument leaves no possible moves.
            _possibleMoves.Clear();
            if( PossibleMoves != null ) {
                for (int i = 0; i < PossibleMoves.Count; i++) {
                    _possibleMoves.Add( PossibleMoves[i] );
                }
            }
            if( PossibleMovesChanged != null ) {
                // The event carries the argument exactly as passed, which may be null.
                PossibleMovesChanged( this, new PossibleMovesChangedEventArgs<TBoardCoord>(PossibleMoves) );
            }
        }
        public bool     HasPossibleMoves() {
            return _possibleMoves.Count > 0;
        }
        public bool     IsPossibleMove(TBoardCoord Coord) {
            // Linear search that relies on TBoardCoord's Equals, so coordinates must compare by
            // value for a lookup to match.
            return _possibleMoves.Contains( Coord );
        }

        void    IBoard.SetCursorLocation(IBoardCoord Coord) { if( Coord is TBoardCoord ) { this.SetCursorLocation( (TBoardCoord) Coord ); } }
        public void SetCursorLocation(TBoardCoord Coord) {
            // With no cursor set yet, any coordinate is accepted; otherwise an equal coordinate
            // changes nothing and raises no event. ConvertCoordToF keeps the float cursor in step.
            if( cursorCoords == null || !cursorCoords.Equals( Coord ) ) {
                this.cursorCoords       = Coord;
                this.cursorCoordsF      = ConvertCoordToF( Coord );
                if( this.CursorChanged != null )
                    this.CursorChanged( this, new CursorChangedEventArgs<TBoardCoord,TBoardCoordF>() );
            }
        }

        public virtual void     Reset() {
            // Order matters: the maps are emptied first, then disabling the cursor may raise
            // CursorChanged, then the cursor moves to the default, and only then do StateReset
            // listeners see the emptied board. The possible-move list is not touched here.
            spaces.Clear();
            pieces.Clear();
            this.CursorEnabled                    = false;
            SetCursorLocation(DefaultCursorCoords);

            if( StateReset != null ) {
                StateReset( this, EventArgs.Empty );
            }
        }

        public virtual void     NeedsToRefresh() {
            if( StateRefresh != null ) {
                StateRefresh( this, EventArgs.Empty );
            }
        }

        protected bool AddSpace(TBoardSpace Space) {
            bool b    = false;
            // A duplicate coordinate returns false and the passed space is not stored.
            if( !spaces.ContainsKey(Space.Coord) ) {
                spaces[ Space.Coord ]      = Space;
                b                           = true;
            }
            return b;
        }

        /// <summary>
        /// Takes a space off the board and gives it back to its pool.
        /// </summary>
        protected bool RemoveSpace(TBoardSpace Space) {
            bool b    = false;
            // The space is disposed only when it was on the board; for an absent coordinate
            // nothing is disposed and false is returned.
            if( spaces.ContainsKey(Space.Coord) ) {
                spaces.Remove( Space.Coord );
                Space.Dispose();
                b                           = true;
            }
            return b;
        }


        bool    IBoard.AddPiece(IBoardCoord Coord, IGamePiece Piece) { if( Coord is TBoardCoord && Piece is TGamePiece ) { return AddPiece((TBoardCoord) Coord, (TGamePiece) Piece); } return false; }

        /// <summary>
        /// While true, AddPiece and RemovePiece raise no PieceAdded or PieceRemoved, so a move
        /// reaches observers as a single PieceMoved.
        /// </summary>
        bool _movingPiece = false;

        public virtual void     MovePiece(TBoardCoord spaceBeingMovedFrom, TGamePiece pieceBeingMoved, TBoardCoord destinationToMovePieceTo, PlyFinishedCallback plyFinished) {
            _movingPiece    = true;
            // PieceMoved fires before the piece is taken off its old space, so handlers still see
            // the board as it was before the move.
            if( PieceMoved != null ) {
                PieceMoved( this, new PieceMovedEventArgs<TBoardCoord,TGamePiece>(spaceBeingMovedFrom,destinationToMovePieceTo,pieceBeingMoved,plyFinished) );
            }

            RemovePiece(spaceBeingMovedFrom, pieceBeingMoved);
            AddPiece(destinationToMovePieceTo, pieceBeingMoved);
            _movingPiece    = false;
        }
        public void PieceWasChanged(TBoardCoord coordsOfPieceChanged, TGamePiece pieceThatWasChanged, PlyFinishedCallback plyFinished) {
            if( PieceChanged != null ) {
                PieceChanged( this, new PieceChangedEventArgs<TBoardCoord,TGamePiece>(coordsOfPieceChanged, pieceThatWasChanged, plyFinished) );
            }
        }

        /// <summary>
        /// Returns false when no space exists at Coord or the space refuses the piece. On success
        /// the indexer assignment overwrites any coordinate already recorded for this piece.
        /// </summary>
        public virtual bool     AddPiece(TBoardCoord Coord, TGamePiece Piece) {
            TBoardSpace    space   = default(TBoardSpace);
            bool b         = false;
            if( this.spaces.TryGetValue(Coord, out space) ) {
                b   = space.CanAddPiece(Piece);
                if( b ) {
                    space.AddPiece(Piece);
                    pieces[ Piece ]  = Coord;

                    if( _movingPiece == false && PieceAdded != null ) {
                        PieceAdded( this, new PieceAddedEventArgs<TGamePiece> (Piece) );
                    }
                }
            }
            return b;
        }

        public virtual bool     RemovePiece(TBoardCoord Coord, TGamePiece Piece) {
            TBoardSpace s   = default(TBoardSpace);
            bool b         = false;
            if( spaces.TryGetValue(Coord, out s) ) {
                // The result is whatever the space reports, even for a null piece; the space and
                // the reverse index change only for a non-null piece that the space accepts
                // removing.
                b       = s.CanRemovePiece(Piece);
                if(b && Piece != null) {
                    s.RemovePiece( Piece);
                    pieces.Remove( Piece);
                    if( _movingPiece == false && PieceRemoved != null ) {
                        PieceRemoved( this, new PieceRemovedEventArgs<TGamePiece>(Piece) );
                    }
                }
            }
            return b;
        }

        IBoardSpace  IBoard.GetSpace(IBoardCoord Coord) { IBoardSpace b   = null; if( Coord is TBoardCoord ) { b   = this.GetSpace((TBoardCoord) Coord); } return b;}
        public TBoardSpace GetSpace(TBoardCoord Coord) {
            // The null check matters because a Dictionary lookup with a null key throws; missing
            // coordinates yield default, which is null when TBoardSpace is a class.
            if( Coord != null && spaces.ContainsKey( Coord ) ) { return spaces[ Coord ]; }
            return default(TBoardSpace);
        }


        bool    IBoard.SpaceExists(IBoardCoord Coord) { return Coord is TBoardCoord && this.SpaceExists((TBoardCoord) Coord); }
        public bool     SpaceExists(TBoardCoord Coord) { return spaces.ContainsKey(Coord); }


        void    IBoard.ClearSpace(IBoardCoord Coord) { if( Coord is TBoardCoord ) { this.ClearSpace((TBoardCoord) Coord); } }
        public void         ClearSpace(TBoardCoord coordToClear) {
            TBoardSpace toClear = this.GetSpace(coordToClear);
            // GetSpace returns null for an unknown coordinate, so clearing an absent space is a
            // no-op.
            if(toClear != null) {
                toClear.RemoveAllPieces();
                // Matching pieces are collected first because removing entries from a Dictionary
                // while enumerating it throws InvalidOperationException; the scan is linear in the
                // number of pieces on the board.
                List<TGamePiece> removedPieces = new List<TGamePiece>();
                foreach (KeyValuePair<TGamePiece, TBoardCoord> entry in pieces) {
                    if( coordToClear.Equals( entry.Value ) ) { removedPieces.Add( entry.Key ); }
                }
                foreach (TGamePiece piece in removedPieces) {
                    pieces.Remove( piece );
                    if( _movingPiece == false && PieceRemoved != null ) {
                        PieceRemoved( this, new PieceRemovedEventArgs<TGamePiece>(piece) );
                    }
                }
            }
        }

        public override string ToString()   {
            string str  = "Board{\n";
            // Produces one tab-indented line per space, in dictionary enumeration order.
            foreach (KeyValuePair<TBoardCoord, TBoardSpace> boardSpace in SpacesDict) {
                IBoardSpace boardSpaceN = boardSpace.Value;
                str      += "\t" + boardSpaceN + "\n";
            }
            str     += "}";
            return str;
        }

    }
}
