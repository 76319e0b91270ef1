/*
 * Defines a game result that plays its game-over sound for a player list and describes itself as
 * text.
 */
using System.Collections.Generic;
namespace AlreVan.GameCommon
{
    public interface IGameOutcome
    {
        void PlayGameOverSound(List<IPlayer> players);

        string GetOutcomeString();
    }
}
