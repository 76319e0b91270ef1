using System;
using System.IO;
using AlreVan.BoardGames.BoardGameCommon;

using AlreVan.GameCommon;
using Microsoft.Xna.Framework.Steam.Net;

namespace AlreVan.BoardGames.Hive.Plies
{
    /// <summary>
    /// Base class of the Hive plies (pass, movement, placement). Plies are pooled: make them with
    /// Factory&lt;T&gt;.Create(...) and give them back with Dispose().
    /// On the network a ply is its HivePlyType (an Int32) followed by the subclass's own data.
    /// </summary>
    public abstract class HivePly<T> : IHivePly, IFactoryCreatable<T>
        where T : HivePly<T>, new()
    {
        /// <summary>
        /// The score the AI last gave the board this ply leads to.
        /// </summary>
        public double MostRecentScore { get; set; }

        public abstract HivePlyType GetHivePlyType();

        public abstract string ToShortString();

        public abstract void PlaySound(IGameController gameController);

        #region IFactoryCreatable
        /// <summary>
        /// Pooled plies come back from the pool with a score of 0.
        /// </summary>
        public virtual void Initialize()
        {
            MostRecentScore = 0;
        }

        /// <summary>
        /// Plies support only the creation overloads they override, so any other Factory.Create
        /// overload fails at once.
        /// </summary>
        public virtual void Initialize(bool Setting)
        {
            throw new NotSupportedException();
        }

        public void Initialize(int Capacity)
        {
            throw new NotSupportedException();
        }

        public virtual void Initialize(object A)
        {
            throw new NotSupportedException();
        }

        public virtual void Initialize(object A, object B)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Overrides must call this first so the score is copied too.
        /// </summary>
        public virtual void CopyTo(T Dest)
        {
            Dest.MostRecentScore = MostRecentScore;
        }

        /// <summary>
        /// Gives this ply back to its pool.
        /// </summary>
        public virtual void Dispose()
        {
            // Reset before release, so a pooled instance never carries an old score. The ply must
            // not be used after this.
            MostRecentScore = 0;
            Factory<T>.Release((T)this);
        }
        #endregion

        #region Network
        /// <summary>
        /// Writes the ply-type header; subclasses write their own data after it.
        /// </summary>
        public virtual void Write(PacketWriter packetWriter)
        {
            // Always written first, because Read picks the ply type from this Int32.
            packetWriter.Write((int)GetHivePlyType());
        }

        /// <summary>
        /// Reads one ply written by Write: the ply-type header, then that ply type's data.
        /// Throws InvalidDataException when the data does not start with a known ply type.
        /// </summary>
        public static IHivePly Read(BinaryReader packetReader)
        {
            int plyType = packetReader.ReadInt32();
            // Casting an unknown value does not throw; the default branch does.
            switch ((HivePlyType)plyType)
            {
                case HivePlyType.HivePly_Pass:
                    return HivePly_Pass.BuildFromReader(packetReader);
                case HivePlyType.HivePly_Movement:
                    return HivePly_Movement.BuildFromReader(packetReader);
                case HivePlyType.HivePly_Placement:
                    return HivePly_Placement.BuildFromReader(packetReader);
                default:
                    throw new InvalidDataException("Not a Hive ply: unknown ply type " + plyType);
            }
        }
        #endregion

        /// <summary>
        /// Two plies are equal when they are of the same kind and do the same thing
        /// (the same short description: piece, coordinates, automatic pass).
        /// </summary>
        public override bool Equals(object obj)
        {
            // A different ply kind fails the "as T" cast, so a pass never equals a placement.
            T other = obj as T;
            return other != null
                && (ReferenceEquals(other, this) || ToShortString() == other.ToShortString());
        }
    }
}
