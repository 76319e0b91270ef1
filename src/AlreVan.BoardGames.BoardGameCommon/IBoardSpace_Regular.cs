/*
 * Declares an untyped board space that holds pieces, with checks before adding or removing them
 * and a way to copy it.
 */
namespace AlreVan.BoardGames.BoardGameCommon
{
    public interface IBoardSpace
    {
        IBoardSpace Copy();

        int NumOccupants { get; }

        bool CanAddPiece(IGamePiece GamePiece);

        bool CanRemovePiece(IGamePiece GamePiece);

        void AddPiece(IGamePiece GamePiece);

        void RemovePiece(IGamePiece GamePiece);

        void RemoveAllPieces();

        bool IsEmpty();
    }
}
