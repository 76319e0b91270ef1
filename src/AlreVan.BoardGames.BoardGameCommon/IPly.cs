/*
 * Describes one ply: its sound, a stored score, packet serialisation, disposal and a short text
 * form.
 */
using Microsoft.Xna.Framework.Steam.Net;

namespace AlreVan.BoardGames.BoardGameCommon
{
    public delegate void PlyFinishedCallback();
    public interface IPly
    {
        void PlaySound(GameCommon.IGameController gameController);

        double MostRecentScore { get; set; }

        void Write(PacketWriter packetWriter);

        void Dispose();

        string ToShortString();
    }
}
