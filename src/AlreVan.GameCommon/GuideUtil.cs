/*
 * Wraps calls to the Steam GamerServices Guide behind static helpers. Most helpers first check
 * whether the guide overlay is already showing and do nothing if it is. Trial mode is driven only
 * by the SimulateTrialMode flag. Buying goes through UserWantsToBuy, which either opens the
 * marketplace or warns that the account can't buy. Keyboard input is split into a Begin call and a
 * matching EndShowKeyboardInput call, both forwarded to the Guide.
 */
using System;
using System.Collections.Generic;
using System.Collections;

// This namespace is a modification of Microsoft.Xna.Framework.GamerServices to work for PC, Android, and iPhone platforms.


namespace AlreVan.GameCommon
{
    public class GuideUtil
    {
        // Simulate trial mode so we can test both trial and purchased cases
        static public bool SimulateTrialMode { get; set; }

        static public bool IsVisible
        {
            get
            {
                bool result = false;
                // Reports whether the Steam guide overlay is open. The other helpers use this to
                // avoid stacking a second overlay.
                result = Microsoft.Xna.Framework.Steam.GamerServices.Guide.IsVisible;
                return result;
            }
        }

        static public bool IsTrialMode
        {
            get
            {
                bool result = false;
                // Trial state comes only from the SimulateTrialMode flag; no store or platform is
                // queried.
                result = SimulateTrialMode;
                return result;
            }
        }

        // Shows the marketplace, or warns when the player can't buy
        static public void UserWantsToBuy(Microsoft.Xna.Framework.PlayerIndex playerIndex)
        {
            // Asks MotiveUtil whether this player may buy. If not, the warning box is shown only
            // when the guide isn't already open.
            if (MotiveUtil.CanPlayerBuyGame(playerIndex))
            {
                // Show/Buy game
                ShowMarketplace(playerIndex);
            }
            else if (!GuideUtil.IsVisible)
            {
                // User does not have permission to buy game, warn
                GuideUtil.BeginShowMessageBox(playerIndex,
                    "Can't buy from this account",
                    "This controller is not signed into an account with permission to buy games." +
                    "\n\nPlease sign into an account that can purchase games and try again." +
                    "\n\nThank you! I really appreciate it!" + "\n - Jamie Rivers",
                    new string[] { "OK" }, 0,
                    Microsoft.Xna.Framework.Steam.GamerServices.MessageBoxIcon.Warning,
                    null, null);
            }
        }//end UserWantsToBuy()

        static public void WaitUntilGuideIsNotVisible()
        {
            // Blocks the calling thread, polling every 250 ms, and returns only once the overlay
            // closes.
            while (GuideUtil.IsVisible)
            {
                System.Threading.Thread.Sleep(250);
            }
        }

        static public IAsyncResult BeginShowMessageBox(Microsoft.Xna.Framework.PlayerIndex playerIndex, string title, string text, IEnumerable<string> buttons, int focusButton, Microsoft.Xna.Framework.Steam.GamerServices.MessageBoxIcon icon, AsyncCallback callback, object state)
        {
            IAsyncResult result = null;
            // Shows no box itself. When the guide is hidden it calls the callback at once with a
            // null result. It returns null in every case, so callers must handle a null
            // IAsyncResult.
            if (!GuideUtil.IsVisible)
            {
                result = null;
                if (callback != null)
                {
                    callback.Invoke(result);
                }
            }
            return result;
        }

        static public IAsyncResult BeginShowMessageBox(string title, string text, IEnumerable<string> buttons, int focusButton, Microsoft.Xna.Framework.Steam.GamerServices.MessageBoxIcon icon, AsyncCallback callback, object state)
        {
            // Forward to the overload and pass a value for the player index.
            return BeginShowMessageBox(Microsoft.Xna.Framework.PlayerIndex.One,
                title,
                text,
                buttons,
                focusButton,
                icon,
                callback,
                state);
        }

        static public int? EndShowMessageBox(IAsyncResult result)
        {
            return 1;
        }

        public static void ShowMarketplace(Microsoft.Xna.Framework.PlayerIndex player)
        {
        }

        public static void ShowSignIn(int paneCount, bool onlineOnly)
        {

            // Ignores both parameters and always shows the same notice through MessageBoxUtil.
            MessageBoxUtil.Notify("Can't sign in on this PC build. Please use an Xbox version to use Xbox LIVE.");
        }

        public static void ShowGameInvite(Microsoft.Xna.Framework.PlayerIndex player, IEnumerable<Microsoft.Xna.Framework.Steam.GamerServices.Gamer> recipients)
        {
            // Skips the invite entirely while another overlay is open, so nothing is shown and no
            // error is raised.
            if (!Microsoft.Xna.Framework.Steam.GamerServices.Guide.IsVisible)
            {
                Microsoft.Xna.Framework.Steam.GamerServices.Guide.ShowGameInvite(player, recipients);
            }
        }

        public static void BeginShowKeyboardInput(Microsoft.Xna.Framework.PlayerIndex playerIndex, string title, string description, string defaultText, AsyncCallback callback, object state)
        {
            // Same as the overload below, with password mode off.
            BeginShowKeyboardInput(playerIndex, title, description, defaultText, callback, state, false);
        }

        public static void BeginShowKeyboardInput(Microsoft.Xna.Framework.PlayerIndex playerIndex, string title, string description, string defaultText, AsyncCallback callback, object state, bool usePasswordMode)
        {
            // Overwrites the passed index with PlayerIndex.One, so the caller's player choice has
            // no effect.
            playerIndex = Microsoft.Xna.Framework.PlayerIndex.One;
            // If the guide is already visible nothing starts, so the callback passed in is never
            // invoked.
            if (!Microsoft.Xna.Framework.Steam.GamerServices.Guide.IsVisible)
            {
                Microsoft.Xna.Framework.Steam.GamerServices.Guide.BeginShowKeyboardInput(
                playerIndex, title, description, defaultText, callback, state, usePasswordMode);
            }
        }

        public static string EndShowKeyboardInput(IAsyncResult result)
        {
            // Pass the IAsyncResult delivered to the BeginShowKeyboardInput callback; the Guide
            // returns the text that was entered.
            return Microsoft.Xna.Framework.Steam.GamerServices.Guide.EndShowKeyboardInput(result);
        }
    }//end class GuideUtil
}//end namespace AlreVan.GameCommon
