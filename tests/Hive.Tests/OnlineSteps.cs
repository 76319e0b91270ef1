using System;
using System.Collections.Generic;
using System.Reflection;
using AlreVan.BoardGames.BoardGameCommon;
using AlreVan.BoardGames.Hive;
using AlreVan.BoardGames.Hive.GamePieces;
using AlreVan.BoardGames.Hive.Screens;
using AlreVan.GameCommon;
using Xunit;

namespace Hive.Tests
{
    /// <summary>
    /// Steps of the online tests (keys, placements and moves go through PlayDriver): the main menu and its Online
    /// option, a game against the computer, waiting for a notification, reading a screen's own state.
    /// </summary>
    static class OnlineSteps
    {
        /// <summary>The main menu, once the loading screen has done its work and the menu has faded in.</summary>
        public static HiveMainMenuScreen MainMenu(this GameHarness h)
        {
            // Up to 1500 frames for the loading screen to finish before the menu is reached.
            Assert.True(h.StepUntil(() => GameBase.SafeToLoadContent, 1500));
            Assert.True(h.GoTo(ScreenIdentifier.MainMenu));
            // Input stays disabled while the menu fades in. Waiting for it lets the next option or
            // key take effect.
            Assert.True(h.StepUntil(() => InputHelper.InputEnabled, 100));
            return (HiveMainMenuScreen)h.OnGameThread(() => h.Game.CurrentScreen);
        }

        /// <summary>Main menu -> Play -> Online, as that option does; the games list once it is active.</summary>
        public static HiveOnlineGamesMenuScreen OnlineGamesList(this GameHarness h)
        {
            HiveMainMenuScreen menu = h.MainMenu();
            // The menu option's own method, called on the game thread as its menu entry calls it.
            h.OnGameThread(() => menu.OnlineMultiplayer(LogicalGamerIndex.One));
            Assert.True(h.StepUntil(() => h.Game.CurrentScreenIdentifier == ScreenIdentifier.OnlineMultiplayerMainMenu && InputHelper.InputEnabled, 200));
            h.Step(3);
            return (HiveOnlineGamesMenuScreen)h.OnGameThread(() => h.Game.CurrentScreen);
        }

        /// <summary>Does what a user does, then runs frames until the game shows that notification anew.</summary>
        public static void Notifies(this GameHarness h, string message, Action userAction)
        {
            // Notifications already on screen. A toast with the same message shown before the
            // action must not count.
            List<ToastNotification> before = h.OnGameThread(() => Toasts());
            userAction();
            // Only a toast with this message that was not in the earlier snapshot counts.
            Assert.True(h.StepUntil(() => Toasts().Exists(t => t.Message == message && !before.Contains(t)), 200),
                "never showed: " + message + "\nshown: " + string.Join(" | ", PlayDriver.Notifications(h)));
        }

        static List<ToastNotification> Toasts()
        {
            PropertyInfo toasts = typeof(MessageBoxUtil).GetProperty("ToastNotifications", BindingFlags.Instance | BindingFlags.NonPublic);
            // A copy, so the snapshot stays fixed while the game changes its own list.
            return new List<ToastNotification>((List<ToastNotification>)toasts.GetValue(MessageBoxUtil.GetSingleton()));
        }

        /// <summary>
        /// Play -> VS Computer (Easy) with the human first, as White, no modifiers; the human and the computer.
        /// </summary>
        public static IPlayer<HivePlayerData>[] StartVsComputer(this GameHarness h)
        {
            h.MainMenu();
            PlayDriver.StartGame(h, m => m.SinglePlayer(LogicalGamerIndex.One), HiveScreenIdentifier.GameSettingsScreen_WithAi, s =>
            {
                s.AiDifficulty = HiveSetting_AiDifficulty.Easy;
                s.Colors = HiveSetting_Colors.P1_IsWhite;
                s.WhoGoesFirst = HiveSetting_WhoGoesFirst.P1;
                s.TournamentRules = false;
                s.PillbugEnabled = false;
            });
            return new[] { PlayDriver.Player(h, 0), PlayDriver.Player(h, 1) };
        }

        /// <summary>
        /// Waits for the player's turn, then plays a placement there (or, with from, a move from there to at).
        /// The computer's plies are played for it the same way, before its thinking time is over.
        /// </summary>
        public static void Ply(this GameHarness h, IPlayer<HivePlayerData> player, HiveGamePieceType piece, BoardCoord2D at, BoardCoord2D from = null)
        {
            // The game must not be over either, so a ply after the end fails this wait rather than
            // the ply itself.
            Assert.True(h.StepUntil(() => player.Data.IsMyTurn && !h.Game.Data.IsGameOver, 300));
            if (from == null)
                PlayDriver.Place(h, piece, coord => coord.Equals(at));
            else
                PlayDriver.Move(h, from, at);
        }

        /// <summary>Runs frames until the game-over view shows the outcome and its legend (after the last ply's animation).</summary>
        public static void GameOverShows(this GameHarness h)
        {
            Assert.True(h.StepUntil(() =>
            {
                // The foreground layer's views are private, so Field reads them.
                foreach (IView view in (IEnumerable<IView>)Field(((Screen<HiveGameData, HiveGameSettings, HivePlayerData>)h.Game.CurrentScreen).ForegroundLayer, "views"))
                    if (view is GameOverView<HiveGameData> && view.IsVisible)
                        return true;
                return false;
            }, 600));
        }

        /// <summary>The space reached from one by the given steps.</summary>
        public static BoardCoord2D Go(BoardCoord2D from, params HexDirection[] steps)
        {
            // Each step goes to one neighbouring space. With no steps, the start itself is
            // returned.
            foreach (HexDirection step in steps)
                from = HexSpace.CoordsInDirection(from, step);
            return from;
        }

        /// <summary>A field or property of an object, whatever its access.</summary>
        public static object Field(object obj, string name)
        {
            // Walks up the base types, because GetField and GetProperty on a type do not return a
            // base class's private members.
            for (Type type = obj.GetType(); type != null; type = type.BaseType)
            {
                FieldInfo field = type.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
                if (field != null)
                    return field.GetValue(obj);
                PropertyInfo property = type.GetProperty(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
                if (property != null)
                    return property.GetValue(obj);
            }
            // Neither a field nor a property of that name exists anywhere in the type chain.
            throw new MissingMemberException(obj.GetType().Name, name);
        }
    }
}
