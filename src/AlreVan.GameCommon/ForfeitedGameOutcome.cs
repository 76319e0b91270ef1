using System.Collections.Generic;

namespace AlreVan.GameCommon
{
    /// <summary>
    /// The outcome of a network game a remote player left before it was over: the players still
    /// in the game win by forfeit.
    /// </summary>
    public class ForfeitedGameOutcome : GameOutcome
    {
        public override void PlayGameOverSound(List<IPlayer> players)
        {
            foreach (IPlayer player in players)
            {
                // A single local human among the remaining players means the Win sound. Loss plays
                // only when there is none, including for an empty list.
                if (player.IsLocalHuman)
                {
                    Sound.PlayEffect(HiveSound.Win);
                    return;
                }
            }
            Sound.PlayEffect(HiveSound.Loss);
        }

        public override string GetOutcomeString()
        {
            return "Opponent forfeited!";
        }
    }
}
