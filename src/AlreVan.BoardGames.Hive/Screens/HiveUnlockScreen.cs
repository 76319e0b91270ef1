/*
 * Lets the player enter a code that unlocks or relocks the Pillbug expansion, and adds Pillbug to
 * the list of unlockable extras. ProcessUnlockCode normalises the input, hashes it with
 * MotiveUtil.MD5 and compares the result with two stored hashes. A match changes the unlock state
 * and then calls SetupOptions on three game settings screens so their options reflect the change.
 * UpdateInternal also unlocks Pillbug when player one presses A while the guide is hidden.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using AlreVan.BoardGames.Hive.GamePieces;
using AlreVan.GameCommon;
using AlreVan.GameCommon.Screens;

namespace AlreVan.BoardGames.Hive.Screens
{
    public class HiveUnlockScreen : UnlockScreen<HiveGameData, HiveGameSettings, HivePlayerData>
    {
        static string BG_MUSIC = HiveSound.MusicHuskyZipline.ToString();
        /// <summary>
        /// Each of these is compared with the hash of the normalised entry, so only the digests,
        /// not the accepted codes, appear here.
        /// </summary>
        static string PILLBUG_UNLOCK_HASH = "3986ba2c8c4d8d73db4f1c040bddc4d8";
        static string PILLBUG_RELOCK_HASH = "7536a66a66efcdb19d6d0f1b26ffdd83";
        /// <summary>
        /// GetCodeFromThisGame returns this as the game's own code. This class never compares it
        /// with entered codes.
        /// </summary>
        static string HIVE_UNLOCK_CODE = "A379 2F34";

        public HiveUnlockScreen(Game<HiveGameData, HiveGameSettings, HivePlayerData> game) : base(game)
        {
        }

        public override string GetCodeFromThisGame()
        {
            return HIVE_UNLOCK_CODE;
        }

        public override void ProcessUnlockCode(string codeEntered)
        {
            // Strip out everything but letters and numbers so it doesn't matter if people enter in the spaces or not.
            codeEntered = Regex.Replace(codeEntered, @"[^0-9a-zA-Z]+", "");

            // Convert to lowercase, so it doesn't matter if people enter in capital letters or not.
            codeEntered = codeEntered.ToLower();

            // The hash is taken after normalising, so entries that differ only in case, spaces or
            // punctuation give the same hash. For example, "Ab-12 cd" becomes "ab12cd" before
            // hashing.
            string md5HashOfEnteredCode = MotiveUtil.MD5(codeEntered);

            if (md5HashOfEnteredCode == PILLBUG_UNLOCK_HASH)
            {
                Pillbug.Unlock();
                UpdateGameAfterChangingExtras();
                MessageBoxUtil.Notify("Pillbug Unlocked!", 4000);
                // After an unlock, the game moves to the main menu. A relock or an unrecognised
                // code leaves the player on this screen.
                Game.Data.NextScreenIdentifier = ScreenIdentifier.MainMenu;
            }
            else if (md5HashOfEnteredCode == PILLBUG_RELOCK_HASH)
            {
                // Relocking writes false straight into the persistent store under
                // "pillbugIsUnlocked" instead of going through Pillbug. The settings screens are
                // then refreshed the same way as after an unlock.
                PersistentKeyValueStore.GetSingleton().Set("pillbugIsUnlocked", false);
                UpdateGameAfterChangingExtras();
                MessageBoxUtil.Notify("Pillbug RE-LOCKED.\nEnter your original code to unlock it again.", 4000);
            }
            else
            {
                MessageBoxUtil.Notify("Code not recognized. Please try again.");
            }
        }

        /// <summary>
        /// Each looked-up screen is cast to its concrete settings type. If a screen registered
        /// under one of these identifiers has a different type, the cast throws
        /// InvalidCastException.
        /// </summary>
        private void UpdateGameAfterChangingExtras()
        {
            ((HiveGameSettingsMenuScreen)Game.GetScreenByIdentifier(HiveScreenIdentifier.GameSettingsScreen)).SetupOptions();
            ((HiveGameSettingsMenuScreen_WithAi)Game.GetScreenByIdentifier(HiveScreenIdentifier.GameSettingsScreen_WithAi)).SetupOptions();
            ((HiveGameSettingsMenuScreen_Online)Game.GetScreenByIdentifier(HiveScreenIdentifier.GameSettingsScreen_Online)).SetupOptions();
        }

        public override List<UnlockableExtra> GetUnlockableExtras()
        {
            List<UnlockableExtra> extras = base.GetUnlockableExtras();
            // Pillbug.IsUnlocked is read when the list is built, so the entry shows the state at
            // that moment.
            extras.Add(new UnlockableExtra("Hive", "Pillbug", "Textures/unlockableExtra_Pillbug", "Get code from package of Pillbug expansion pieces for the physical board game.", Pillbug.IsUnlocked));
            return extras;
        }

        public override void UpdateInternal(GameTime gameTime)
        {
            base.UpdateInternal(gameTime);

            PlayerIndex playerIndex = LogicalGamer.GetPlayerIndex(LogicalGamerIndex.One);
            GamePadHelper playerOneGamePadState = InputHelper.GamePads[playerIndex];
            // Only player one's gamepad is checked, and presses are ignored while the guide
            // overlay is visible. A press runs the same steps as entering the unlock code.
            bool isCaptainLoungeShorcutPressed = (!GuideUtil.IsVisible && playerOneGamePadState.WasPressed(Buttons.A));
            if (isCaptainLoungeShorcutPressed)
            {
                Pillbug.Unlock();
                UpdateGameAfterChangingExtras();
                MessageBoxUtil.Notify("Pillbug Unlocked!", 4000);
                Game.Data.NextScreenIdentifier = ScreenIdentifier.MainMenu;
            }
        }
    }
}
