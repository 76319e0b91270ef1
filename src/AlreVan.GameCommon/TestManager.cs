using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Steam.GamerServices;
using System.Threading;

namespace AlreVan.GameCommon
{
    /// <summary>
    /// This class is used to manage testing of this game, by ensuring
    /// that the game is only used before a certain time.  This allows
    /// for testing without having to be sure to make the game expire
    /// on the official release date.
    /// </summary>
    public class TestManager : Game
    {
        /// <summary>
        /// Expires the game if the current time is after the given date.  Waits briefly
        /// if the guide is visible, and only shows the message when it isn't.
        /// </summary>
        /// <param name="expirationDateTime"></param>
        public static void EnforceExpiration(DateTime expirationDateTime)
        {
            // DateTime.Kind is ignored in the comparison, so expirationDateTime is read as local
            // time.
            DateTime timeNow = DateTime.Now;

            // Test to see if the current system time is past the time this version expires
            if (timeNow > expirationDateTime)
            {
                // if the guide is visible, wait a short amount of time -- this avoids
                // messages mingling
                if (GuideUtil.IsVisible)
                {
                    // Waits only once. If the guide is still visible afterwards, nothing is shown
                    // and the caller must call again to enforce expiry.
                    Thread.Sleep(750);
                }

                if (!GuideUtil.IsVisible)
                {
                    // The message goes to whichever player is at logical index One.
                    PlayerIndex playerForPopups = LogicalGamer.GetPlayerIndex(LogicalGamerIndex.One);

                    // Show message window
                    GuideUtil.BeginShowMessageBox(playerForPopups,
                        "Test version expired", "Sorry, but the test version of this game is expired." +
                        "  Please download a newer test version (or the final game if testing is over).",
                        new string[] { "Ok" }, 0, MessageBoxIcon.Error, result =>
                        {
                            GuideUtil.EndShowMessageBox(result);
                            // Runs after the box is dismissed. Killing the process skips all
                            // normal shutdown code.
                            System.Diagnostics.Process.GetCurrentProcess().Kill();

                        }, null);
                }
            }
        }
    }
}
