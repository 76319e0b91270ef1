using AlreVan.BoardGames.BoardGameCommon;

using AlreVan.GameCommon;
using Microsoft.Xna.Framework.Steam.Net;

namespace AlreVan.BoardGames.Hive.Plies
{
    public abstract class HivePly<T> : IHivePly
        where T : HivePly<T>, new()
    {
        // SKELETON: placeholder members, to be replaced by the real implementation
        public abstract HivePlyType GetHivePlyType();
        public virtual void Initialize(bool Setting) { }
        public virtual void Initialize(object A) { }
        public virtual void Initialize(object A, object B) { }
        public virtual void CopyTo(T Dest) { }
        public virtual void Dispose() { }
        public virtual string ToShortString() { return null; }
        public virtual void PlaySound(IGameController gameController) { }
        public virtual void Write(PacketWriter packetWriter) { }
        public double MostRecentScore { get; set; }
    }
}
