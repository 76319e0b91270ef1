/*
 * Generic base for a piece that belongs to a player army and sits on a board space, with typed
 * move queries that subclasses implement. The explicit IGamePiece members are untyped adapters.
 * They check their arguments against the generic types, cast them, and call the typed methods; on
 * a mismatch they return an empty list or false, or change nothing. Pieces are copied and released
 * through Factory<TGamePiece>. Of the Initialize overloads, only the one-object version is
 * supported, and it sets the owner.
 */
using System;
using System.Collections.Generic;
using AlreVan.GameCommon;
using System.Xml;

namespace AlreVan.BoardGames.BoardGameCommon
{
    public abstract class GamePiece<TGamePiece, TPlayerArmyType, TBoardType, TSpaceType, TBoardCoord> :
        IGamePiece,
        IFactoryCreatable<TGamePiece>,
        IDisposable
        where TGamePiece : GamePiece<TGamePiece, TPlayerArmyType, TBoardType, TSpaceType, TBoardCoord>, IFactoryCreatable<TGamePiece>, IGamePiece, new()
        where TPlayerArmyType : PlayerArmyType
        where TBoardType : IBoard
        where TSpaceType : IBoardSpace<TBoardCoord, TSpaceType>
        where TBoardCoord : IBoardCoord
    {
        public TPlayerArmyType Owner { get; set; }

        /// <summary>
        /// The field is static per closed generic type, so IDs are counted from 0 separately for
        /// each TGamePiece type.
        /// </summary>
        private static int nextId;
        public int ID { get; private set; }

        PlayerArmyType IGamePiece.Owner 
        { 
            get
            {
                return Owner;
            }
        }

        IBoardSpace IGamePiece.Space 
        { 
            get
            {
                return Space;
            }
            set
            {
                // A space of any other type is ignored silently and leaves Space unchanged.
                if(value is TSpaceType)
                {
                    Space = (TSpaceType)value;
                }
            }
        }

        public TSpaceType Space { get; set; }

        public int Orientation { get; set; }

        public abstract void GetPathForMove(TBoardType board, TBoardCoord sourceCoords, TBoardCoord destCoords, BList<TBoardCoord> path, TPlayerArmyType playerWhoseTurnItIs);

        public abstract AlreVan.GameCommon.IReadOnlyList<TBoardCoord> GetValidMoves(TBoardType board, TSpaceType mySpace, TPlayerArmyType playerWhoseTurnItIs, out MovementRestriction restriction);

        #region Constructors
        [Obsolete()] //only pools should use this constructor...right now, they can't, since it's public
        public GamePiece()
        {
            // The first piece of a given type gets ID 0, the next gets 1, and so on.
            ID = nextId++;
            Orientation = 0;
        }
        #endregion Constructors
        #region pooling
        public void Initialize()
        {
            throw new NotSupportedException();
        }

        public void Initialize(bool Setting)
        {
            throw new NotSupportedException();
        }

        public void Initialize(int Capacity)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// An owner passed as object is accepted only if it is a TPlayerArmyType; any other value,
        /// including null, leaves Owner as it was.
        /// </summary>
        public virtual void Initialize(object A)
        {
            if(A is TPlayerArmyType)
            {
                this.SetOwner((TPlayerArmyType)A);
            }
        }

        public void Initialize(object A, object B)
        {
            throw new NotSupportedException();
        }

        public TGamePiece Copy()
        {
            return Factory<TGamePiece>.Copy((TGamePiece)this);
        }

        /// <summary>
        /// The base version transfers only the owner; Space, Orientation and ID are not copied
        /// here.
        /// </summary>
        public virtual void CopyTo(TGamePiece Dest)
        {
            Dest.SetOwner(this.Owner);
        }

        public void Dispose()
        {
            // Hands the piece to Factory<TGamePiece>.Release instead of freeing resources.
            Factory<TGamePiece>.Release((TGamePiece)this);
        }

        IGamePiece IGamePiece.Copy()
        {
            return Copy();
        }

        void IGamePiece.SetOwner(AlreVan.GameCommon.PlayerArmyType Owner)
        {
            // Uses a direct cast, so an owner of another army type throws InvalidCastException,
            // unlike the type checks in Initialize and in the Space setter.
            this.Owner = (TPlayerArmyType) Owner;
        }
        #endregion pooling

        public void SetOwner(TPlayerArmyType owner)
        {
            Owner = owner;
        }

        public virtual void writeXml(XmlWriter writer)
        {
            writer.WriteStartElement("GamePiece");

            writer.WriteStartElement("owner");
            // Throws if Owner is null.
            writer.WriteValue(Owner.ToString());
            writer.WriteEndElement();

            writer.WriteEndElement();
        }

        AlreVan.GameCommon.IReadOnlyList<IBoardCoord> IGamePiece.GetValidMoves(IBoard Board, IBoardSpace Space, AlreVan.GameCommon.PlayerArmyType playerWhoseTurnItIs, out MovementRestriction restriction)
        {
            // The list is taken from the factory with capacity 100. It is returned empty, with
            // restriction left as None, when the board or space type does not match.
            BList<IBoardCoord> ret = Factory<BList<AlreVan.GameCommon.IBoardCoord>>.Create(100);
            restriction = MovementRestriction.None;
            if(Board is TBoardType && Space is TSpaceType)
            {
                // playerWhoseTurnItIs is cast directly rather than type-checked.
                AlreVan.GameCommon.IReadOnlyList<TBoardCoord> c = this.GetValidMoves((TBoardType)Board, (TSpaceType)Space, (TPlayerArmyType)playerWhoseTurnItIs, out restriction);
                // Copies element by element because a list of TBoardCoord cannot be returned as a
                // list of IBoardCoord.
                for(int i = 0; i < c.Count; i++)
                {
                    ret.Add(c[i]);
                }
            }

            return ret;
        }
        bool IGamePiece.IsValidMove(IBoard Board, IBoardSpace Space, IBoardCoord Destination, AlreVan.GameCommon.PlayerArmyType playerWhoseTurnItIs)
        {
            bool ret = false;
            if(Board is TBoardType && Space is TSpaceType && Destination is TBoardCoord)
            {
                ret = this.IsValidMove((TBoardType)Board, (TSpaceType)Space, (TBoardCoord)Destination, (TPlayerArmyType)playerWhoseTurnItIs);
            }

            return ret;
        }

        /// <summary>
        /// By default every destination is accepted; the untyped IsValidMove reaches this method
        /// only after its type checks pass.
        /// </summary>
        public virtual bool IsValidMove(TBoardType board, TSpaceType mySpace, TBoardCoord destination, TPlayerArmyType playerWhoseTurnItIs)
        {
            return true;
        }
    }
}
