using System;
using System.Collections.Generic;
using System.Reflection;
using AlreVan.BoardGames.BoardGameCommon;
using AlreVan.BoardGames.Hive;
using AlreVan.BoardGames.Hive.GamePieces;
using AlreVan.BoardGames.Hive.Screens;
using AlreVan.GameCommon;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace Hive.Tests
{
    /// <summary>
    /// Drives the game of the harness as a user does: keys go in through MonoGame's own keyboard state (the list
    /// the SDL platform fills from key events, which the harness never pumps), screens are left and entered as
    /// their menu options do. Also reads what a user sees: notifications, dialogs, the board position.
    /// </summary>
    public static class PlayDriver
    {
        /// <summary>
        /// The pressed-key list the keyboard state is built from. The harness pumps no key events,
        /// so only Down and Up change it.
        /// </summary>
        static readonly FieldInfo KeyboardKeys = typeof(Keyboard).GetField("_keys", BindingFlags.Static | BindingFlags.NonPublic);
        static readonly PropertyInfo Toasts = typeof(MessageBoxUtil).GetProperty("ToastNotifications", BindingFlags.Instance | BindingFlags.NonPublic);
        /// <summary>
        /// A screen's dialog stack, private to the screen type.
        /// </summary>
        static readonly FieldInfo ScreenDialogs = typeof(Screen<HiveGameData, HiveGameSettings, HivePlayerData>).GetField("_dialogs", BindingFlags.Instance | BindingFlags.NonPublic);

        /// <summary>Holds the keys down for two frames, then lets them go for two frames.</summary>
        public static void Press(GameHarness h, params Keys[] keys)
        {
            // Held for two frames and released for two, so a press and its release each show up as
            // a change between frames.
            Down(h, keys);
            h.Step(2);
            Up(h, keys);
            h.Step(2);
        }

        public static void Down(GameHarness h, params Keys[] keys)
        {
            // Changed on the game thread, so the list never changes while a frame is reading it.
            h.OnGameThread(() => { foreach (Keys k in keys) ((List<Keys>)KeyboardKeys.GetValue(null)).Add(k); });
        }

        public static void Up(GameHarness h, params Keys[] keys)
        {
            // Remove takes one entry, so a key added twice stays down after one Up.
            h.OnGameThread(() => { foreach (Keys k in keys) ((List<Keys>)KeyboardKeys.GetValue(null)).Remove(k); });
        }

        /// <summary>The notifications on screen now.</summary>
        public static List<string> Notifications(GameHarness h)
        {
            return h.OnGameThread(() =>
            {
                List<string> messages = new List<string>();
                foreach (ToastNotification toast in (List<ToastNotification>)Toasts.GetValue(MessageBoxUtil.GetSingleton()))
                    messages.Add(toast.Message);
                return messages;
            });
        }

        /// <summary>The dialogs shown over the current screen, the top one last.</summary>
        public static List<IDialogView> Dialogs(GameHarness h)
        {
            // A copy, so the caller's list does not change as dialogs open or close.
            return h.OnGameThread(() => new List<IDialogView>((List<IDialogView>)ScreenDialogs.GetValue(h.Game.CurrentScreen)));
        }

        /// <summary>
        /// From the main menu: picks a play option (a method of the main menu, as its menu entry does), sets the
        /// settings screen's options, then starts the game with Space ("Start Game"), and waits for the game screen.
        /// </summary>
        public static void StartGame(GameHarness h, Action<HiveMainMenuScreen> playOption, ScreenIdentifier settingsScreen, Action<HiveGameSettings> settings)
        {
            ChooseFromMainMenu(h, playOption, settingsScreen);
            StartFromSettings(h, settings);
        }

        public static void ChooseFromMainMenu(GameHarness h, Action<HiveMainMenuScreen> playOption, ScreenIdentifier nextScreen)
        {
            Assert.True(h.GoTo(ScreenIdentifier.MainMenu));
            h.OnGameThread(() => playOption((HiveMainMenuScreen)h.Game.CurrentScreen));
            // Both the current and the next screen identifier must be the target, so a transition
            // still under way does not count.
            Assert.True(h.StepUntil(() => h.Game.CurrentScreenIdentifier == nextScreen && h.Game.Data.NextScreenIdentifier == nextScreen && InputHelper.InputEnabled, 300));
            h.Step(3);
        }

        public static void StartFromSettings(GameHarness h, Action<HiveGameSettings> settings)
        {
            // The settings are set on the game thread before Space starts the game with them.
            h.OnGameThread(() => settings(h.Game.Data.GameSettings));
            Press(h, Keys.Space);
            Assert.True(h.StepUntil(() => h.Game.CurrentScreenIdentifier == ScreenIdentifier.PlayingMainGame && InputHelper.InputEnabled, 300));
            h.Step(3);
        }

        /// <summary>
        /// Pass and Play, White to play, with the pieces set on the board (as a loaded game puts them); then White moves
        /// the top piece at one space to another with the keys: Backspace, walk, Enter, walk, Enter.
        /// </summary>
        public static void PlayOnSetBoard(GameHarness h, Action<Dictionary<BoardCoord2D, Tuple<HivePlayerArmyType, HiveGamePieceType>>> pieces, BoardCoord2D from, BoardCoord2D to)
        {
            StartOnSetBoard(h, pieces);
            PlayDriver.Press(h, Keys.Back);
            PlayDriver.WalkCursorTo(h, from);
            PlayDriver.Press(h, Keys.Enter);
            PlayDriver.WalkCursorTo(h, to);
            PlayDriver.Press(h, Keys.Enter);
        }

        /// <summary>Pass and Play, White to play, with the pieces set on the board (as a loaded game puts them).</summary>
        public static void StartOnSetBoard(GameHarness h, Action<Dictionary<BoardCoord2D, Tuple<HivePlayerArmyType, HiveGamePieceType>>> pieces)
        {
            PlayDriver.StartGame(h, m => m.Hotseat(LogicalGamerIndex.One), HiveScreenIdentifier.GameSettingsScreen, s =>
            {
                s.Colors = HiveSetting_Colors.P1_IsWhite;
                s.WhoGoesFirst = HiveSetting_WhoGoesFirst.P1;
            });
            var board = new Dictionary<BoardCoord2D, Tuple<HivePlayerArmyType, HiveGamePieceType>>();
            // The caller fills the dictionary. Its keys are unique, so each space gets one piece
            // and no stacks are set up.
            pieces(board);
            h.OnGameThread(() =>
            {
                foreach (var piece in board)
                {
                    HivePlayerData data = (HivePlayerData)h.Game.Data.GetPlayerByPlayerArmyType(piece.Value.Item1).Data;
                    // TilesForPlacement is indexed by piece type. Each piece is its owner's first
                    // unplaced tile of that type.
                    HiveController.PlacePieceForData(piece.Key, data.TilesForPlacement[(int)piece.Value.Item2][0], h.Game.Data.Board, data);
                }
            });
        }

        /// <summary>Walks the board cursor to the space with the number pad, one neighbouring space a key.</summary>
        public static void WalkCursorTo(GameHarness h, BoardCoord2D target)
        {
            Dictionary<HexDirection, Keys> keys = new Dictionary<HexDirection, Keys>
            {
                { HexDirection.AboveLeft, Keys.NumPad7 }, { HexDirection.AboveCenter, Keys.NumPad8 }, { HexDirection.AboveRight, Keys.NumPad9 },
                { HexDirection.BelowLeft, Keys.NumPad1 }, { HexDirection.BelowCenter, Keys.NumPad2 }, { HexDirection.BelowRight, Keys.NumPad3 },
            };
            // At most 20 key presses. The assert after the loop fails when the target is farther
            // away.
            for (int step = 0; step < 20; step++)
            {
                BoardCoord2D cursor = h.OnGameThread(() => h.Game.Data.Board.CursorCoords);
                if (cursor == target)
                    return;
                HexDirection best = HexDirection.AboveCenter;
                double bestDistance = double.MaxValue;
                // Greedy: each step takes the neighbour nearest the target on screen.
                foreach (HexDirection direction in HexSpace.GetAllSurroundingDirections())
                {
                    BoardCoord2DF f = h.Game.Data.Board.ConvertCoordToF(HexSpace.CoordsInDirection(cursor, direction));
                    BoardCoord2DF t = h.Game.Data.Board.ConvertCoordToF(target);
                    // A squared distance is enough to pick the nearest.
                    double distance = Math.Pow(3 * (f.X - t.X), 2) + Math.Pow(0.866 * (f.Y - t.Y), 2); // the board view's spacing
                    if (distance < bestDistance)
                    {
                        bestDistance = distance;
                        best = direction;
                    }
                }
                Press(h, keys[best]);
            }
            Assert.Equal(target, h.OnGameThread(() => h.Game.Data.Board.CursorCoords));
        }

        /// <summary>How many pieces of the army are on the board.</summary>
        public static int PiecesOf(GameHarness h, HivePlayerArmyType army)
        {
            return h.OnGameThread(() =>
            {
                int n = 0;
                foreach (IHiveGamePiece piece in h.Game.Data.Board.Pieces)
                    if (piece.Owner == army)
                        n++;
                return n;
            });
        }

        public static IPlayer<HivePlayerData> ActivePlayer(GameHarness h)
        {
            return h.OnGameThread(() => (IPlayer<HivePlayerData>)h.Game.Data.GetActivePlayer());
        }

        /// <summary>
        /// The active player places a piece through the game controller as the keyboard and mouse do: the piece is
        /// chosen and the valid spaces highlighted, the cursor goes to the first highlighted space that suits, and
        /// the piece is placed there. Returns where.
        /// </summary>
        public static BoardCoord2D Place(GameHarness h, HiveGamePieceType type, Func<BoardCoord2D, bool> suits = null)
        {
            return h.OnGameThread(() =>
            {
                HiveController controller = (HiveController)h.Game.Controller;
                IPlayer<HivePlayerData> player = (IPlayer<HivePlayerData>)h.Game.Data.GetActivePlayer();
                HivePlayerController playerController = (HivePlayerController)player.Controller;
                IHiveGamePiece piece = player.Data.TilesForPlacement[(int)type][0];
                // On an empty board only StartPlacing is called and the starting space is
                // returned. The suits filter is not consulted.
                if (h.Game.Data.Board.NumPieces == 0)
                {
                    controller.StartPlacing(playerController, piece);
                    return HiveController.DEFAULT_STARTING_COORDS;
                }
                controller.StartPlacing(playerController, piece);
                // Room for 50 spaces, disposed once a space has been picked.
                BList<BoardCoord2D> coords = Factory<BList<BoardCoord2D>>.Create(50);
                piece.GetValidPlacements(h.Game.Data.Board, h.Game.Data.GameSettings, coords);
                BoardCoord2D where = null;
                foreach (BoardCoord2D coord in coords)
                {
                    if (suits == null || suits(coord))
                    {
                        where = coord;
                        break;
                    }
                }
                coords.Dispose();
                // No valid space passes the filter.
                Assert.NotNull(where);
                h.Game.Data.Board.SetCursorLocation(where);
                // Places at the cursor, as a key press does.
                Assert.True(controller.TryToPlacePiece(playerController));
                return where;
            });
        }

        /// <summary>The active player moves the top piece at one space to another, through the game controller.</summary>
        public static void Move(GameHarness h, BoardCoord2D from, BoardCoord2D to)
        {
            h.OnGameThread(() =>
            {
                HiveController controller = (HiveController)h.Game.Controller;
                HivePlayerController playerController = (HivePlayerController)h.Game.Data.GetActivePlayer().Controller;
                // The cursor picks the piece, then the destination, as with the keys.
                h.Game.Data.Board.SetCursorLocation(from);
                Assert.True(controller.SelectPieceAtCursorForMovement());
                h.Game.Data.Board.SetCursorLocation(to);
                Assert.True(controller.TryToMovePiece(playerController));
            });
        }

        /// <summary>Where the top piece at a space may move, by the rules.</summary>
        public static List<BoardCoord2D> MovesOf(GameHarness h, BoardCoord2D from)
        {
            return h.OnGameThread(() =>
            {
                HiveSpace space = h.Game.Data.Board.GetSpace(from);
                MovementRestriction restriction;
                AlreVan.GameCommon.IReadOnlyList<BoardCoord2D> valid = ((IHiveGamePiece)space.GetTopOccupant()).GetValidMoves(
                    h.Game.Data.Board, space, h.Game.Data.GetActivePlayerData().PlayerArmyType, out restriction);
                List<BoardCoord2D> moves = new List<BoardCoord2D>();
                // Copied into a list of the caller's own before it leaves the game thread.
                for (int i = 0; i < valid.Count; i++)
                    moves.Add(valid[i]);
                return moves;
            });
        }

        public static IPlayer<HivePlayerData> Player(GameHarness h, int index)
        {
            return h.OnGameThread(() => h.Game.Data.Players[index]);
        }

        public static string Position(GameHarness h)
        {
            return h.OnGameThread(() => h.Game.Data.GetCurrentBoardPositionAsString());
        }

        /// <summary>
        /// Every board position the player can reach with one ply, found with the rules (placements and moves
        /// of the pieces), each on a copy of the board.
        /// </summary>
        public static HashSet<string> PositionsAfterOnePly(HiveGameData game, HivePlayerData player)
        {
            // A set, so different plies that reach the same position count once.
            HashSet<string> positions = new HashSet<string>();
            HiveBoard board = game.Board;
            // On an empty board, every type the player still has except the queen goes to the
            // starting space.
            if (board.NumPieces == 0)
            {
                foreach (var stack in player.TilesForPlacement)
                {
                    if (stack.Value.Count > 0 && stack.Key != (int)HiveGamePieceType.Queen)
                        positions.Add(PositionWith(board, copy => copy.AddPiece(HiveController.DEFAULT_STARTING_COORDS, HiveGamePiece.CreatePiece((HiveGamePieceType)stack.Key, player.PlayerArmyType))));
                }
                return positions;
            }

            foreach (var stack in player.TilesForPlacement)
            {
                // Skips types with none left and, when the next placement must be the queen, every
                // other type.
                if (stack.Value.Count == 0 || (player.NextPlacementMustBeQueen() && stack.Key != (int)HiveGamePieceType.Queen))
                    continue;
                BList<BoardCoord2D> coords = Factory<BList<BoardCoord2D>>.Create(50);
                stack.Value[0].GetValidPlacements(board, game.GameSettings, coords);
                foreach (BoardCoord2D coord in coords)
                    positions.Add(PositionWith(board, copy => copy.AddPiece(coord, HiveGamePiece.CreatePiece((HiveGamePieceType)stack.Key, player.PlayerArmyType))));
                coords.Dispose();
            }

            // Pieces may move only once the player's queen is placed.
            if (player.QueenHasBeenPlaced)
            {
                // Loops over a copy of the spaces, not the live dictionary.
                foreach (var pair in new List<KeyValuePair<BoardCoord2D, HiveSpace>>(board.SpacesDict))
                {
                    IHiveGamePiece piece = (IHiveGamePiece)pair.Value.GetTopOccupant();
                    if (piece == null || piece.Owner != player.PlayerArmyType)
                        continue;
                    MovementRestriction restriction;
                    List<BoardCoord2D> moves = new List<BoardCoord2D>();
                    AlreVan.GameCommon.IReadOnlyList<BoardCoord2D> valid = piece.GetValidMoves(board, pair.Value, player.PlayerArmyType, out restriction);
                    for (int i = 0; i < valid.Count; i++)
                        moves.Add(valid[i]);
                    foreach (BoardCoord2D to in moves)
                    {
                        BoardCoord2D from = pair.Key;
                        // The piece is taken from the copy's own space, so only the copy is
                        // changed.
                        positions.Add(PositionWith(board, copy => copy.MovePiece(from, (IHiveGamePiece)copy.GetSpace(from).GetTopOccupant(), to, null, player.PlayerArmyType)));
                    }
                }
            }
            return positions;
        }

        static string PositionWith(HiveBoard board, Action<HiveBoard> change)
        {
            // Each change gets its own copy, disposed once its string is taken. The board passed
            // in is never changed.
            HiveBoard copy = board.Copy();
            change(copy);
            string position = HiveGameData.GetBoardPositionAsString(copy);
            copy.Dispose();
            return position;
        }
    }
}
