/*
 * Records a win, loss or tie for each army and turns them into a banner message and a game-over
 * sound. A win by a local human plays the win sound; otherwise the first player's result decides
 * between the tie and loss sounds. Every player's army must have a result recorded, since the
 * dictionary indexer throws KeyNotFoundException for a missing key.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
namespace AlreVan.GameCommon
{
    public class ZeroSumGameOutcome : GameOutcome
    {
        public enum Result : int
        {
            Win = 0,
            Loss,
            Tie,
            /// <summary>
            /// Aliases share values with the three base results, so Won, WIN and Win are all 0 and
            /// compare as equal.
            /// </summary>
            Won = Win,
            WIN = Win,
            Lost = Loss,
            Lose = Loss,
            LOSS = Loss,
            Draw = Tie,
            Tied = Tie,
            TIE = Tie
        }
        public Dictionary<PlayerArmyType, Result> ResultsByArmy { get; private set; }

        public ZeroSumGameOutcome() : base()
        {
            ResultsByArmy = new Dictionary<PlayerArmyType, Result>();
        }

        public void RecordResult(PlayerArmyType army, Result result)
        {
            // Recording again for the same army overwrites the earlier result.
            ResultsByArmy[army] = result;
        }

        public override void PlayGameOverSound(List<IPlayer> players)
        {
            // If the winner was a local human, play a special sound
            if (WinnerWasLocalHuman(players))
            {
                Sound.PlayEffect(HiveSound.Win);
                return;
            }
            
            // If it was a draw, play the draw sound.
            // Otherwise, the sound is the same for human and AI players.
            if (players.Count > 0 && ResultsByArmy[players[0].Data.PlayerArmyType] == Result.Tie)
            {
                Sound.PlayEffect(HiveSound.Tie);
            }
            else
            {
                Sound.PlayEffect(HiveSound.Loss);
            }
        }

        // Returns a string that describes the final result of the match
        public override string GetOutcomeString()
        {
            string gameOverMsg = "Game Over";

            if (ResultsByArmy.Count > 0)
            {
                // Any recorded tie makes the whole match a draw. Otherwise the first Win in
                // dictionary enumeration order names the winner, and if every result is a loss the
                // message stays "Game Over".
                if (ResultsByArmy.ContainsValue(Result.Tie))
                {
                    gameOverMsg = "It's a Draw!";
                }
                else
                {
                    foreach (PlayerArmyType army in ResultsByArmy.Keys)
                    {
                        if (ResultsByArmy[army] == Result.Win)
                        {
                            gameOverMsg = army.ArmyTypeName + " wins!";
                            break;
                        }
                    }
                }
            }
            return gameOverMsg;
        }

        private bool WinnerWasLocalHuman(List<IPlayer> players)
        {
            bool winnerWasHuman = false;
            foreach (IPlayer player in players)
            {
                // A win counts here only when the same player is a local human.
                if (ResultsByArmy[player.Data.PlayerArmyType] == Result.Win && player.IsLocalHuman)
                {
                    winnerWasHuman = true;
                    break;
                }
            }
            return winnerWasHuman;
        }
    }
}
