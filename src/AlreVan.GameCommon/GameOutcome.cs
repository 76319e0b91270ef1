using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace AlreVan.GameCommon
{
    /// <summary>
    /// Base for game results. Subclasses supply the end-of-game sound and the outcome text.
    /// </summary>
    public abstract class GameOutcome : IGameOutcome
    {
        /// <summary>
        /// Plays sound(s) to signify the game's outcome.
        /// </summary>
        /// <param name="players"></param>
        public abstract void PlayGameOverSound(List<IPlayer> players);

        public abstract string GetOutcomeString();
    }
}
