using System.Collections.Generic;
using AlreVan.BoardGames.BoardGameCommon;
using AlreVan.BoardGames.Hive;
using AlreVan.BoardGames.Hive.GamePieces;
using AlreVan.BoardGames.Hive.Screens;
using AlreVan.GameCommon;
using AlreVan.GameCommon.Animations;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace Hive.Tests
{
    [Collection("Game")]
    public class PlayInGameTests
    {
        readonly GameHarness h;
        public PlayInGameTests(GameHarness h) { this.h = h; }

        void StartPassAndPlay()
        {
            PlayDriver.StartGame(h, m => m.Hotseat(LogicalGamerIndex.One), HiveScreenIdentifier.GameSettingsScreen, s =>
            {
                s.Colors = HiveSetting_Colors.P1_IsWhite;
                s.WhoGoesFirst = HiveSetting_WhoGoesFirst.P1;
            });
        }

        bool Highlighted()
        {
            return h.OnGameThread(() => h.Game.Data.Board.HasPossibleMoves());
        }

        [Fact]
        public void ChoosePlaceCancelAndMoveWithTheKeysWithRefusalsShown()
        {
            StartPassAndPlay();
            IPlayer<HivePlayerData> white = PlayDriver.Player(h, 0);
            IPlayer<HivePlayerData> black = PlayDriver.Player(h, 1);

            // choose a piece: Tab, Shift+Tab, number pad 2 and 8
            HiveGamePieceType first = white.Data.SelectedStack;
            PlayDriver.Press(h, Keys.Tab);
            HiveGamePieceType second = white.Data.SelectedStack;
            Assert.NotEqual(first, second);
            PlayDriver.Down(h, Keys.LeftShift);
            PlayDriver.Press(h, Keys.Tab);
            PlayDriver.Up(h, Keys.LeftShift);
            Assert.Equal(first, white.Data.SelectedStack);
            PlayDriver.Press(h, Keys.NumPad2);
            Assert.Equal(second, white.Data.SelectedStack);
            PlayDriver.Press(h, Keys.NumPad8);
            Assert.Equal(first, white.Data.SelectedStack);

            // refused: moving before the queen is placed
            PlayDriver.Press(h, Keys.Back);
            Assert.Contains("You can't move any placed-pieces until you place your Queen.", PlayDriver.Notifications(h));

            // on the empty board the chosen piece goes to the middle at once
            PlayDriver.Press(h, Keys.Enter);
            Assert.Equal(1, PlayDriver.PiecesOf(h, HivePlayerArmyType.White));
            Assert.True(black.Data.IsMyTurn);

            // Black chooses (the valid spaces light up), then cancels
            PlayDriver.Press(h, Keys.Enter);
            Assert.Equal(HiveTurnMode.PlacingPiece, black.Data.TurnMode);
            Assert.True(Highlighted());
            PlayDriver.Press(h, Keys.Back);
            Assert.Equal(HiveTurnMode.ChoosingPieceToPlace, black.Data.TurnMode);
            Assert.False(Highlighted());

            // refused: placing on a space that is not lit; then placed on one that is
            PlayDriver.Press(h, Keys.Enter);
            PlayDriver.WalkCursorTo(h, HiveController.DEFAULT_STARTING_COORDS);
            PlayDriver.Press(h, Keys.Enter);
            Assert.Contains("Select a highlighted space to place the piece.", PlayDriver.Notifications(h));
            Assert.True(black.Data.IsMyTurn);
            BoardCoord2D lit = HexSpace.CoordsInDirection(HiveController.DEFAULT_STARTING_COORDS, HexDirection.BelowCenter);
            PlayDriver.WalkCursorTo(h, lit);
            PlayDriver.Press(h, Keys.Enter);
            Assert.Equal(HivePlayerArmyType.Black, h.OnGameThread(() => ((IHiveGamePiece)h.Game.Data.Board.GetSpace(lit).GetTopOccupant()).Owner));

            // both queens in, then White moves its queen with the keys: Backspace, walk, Enter, walk, Enter
            BoardCoord2D queenAt = PlayDriver.Place(h, HiveGamePieceType.Queen);
            PlayDriver.Place(h, HiveGamePieceType.Queen);
            PlayDriver.Press(h, Keys.Back);
            Assert.Equal(HiveTurnMode.ChoosingPieceToMove, white.Data.TurnMode);
            PlayDriver.WalkCursorTo(h, queenAt);
            PlayDriver.Press(h, Keys.Enter);
            Assert.Equal(HiveTurnMode.MovingPiece, white.Data.TurnMode);
            Assert.True(Highlighted());
            BoardCoord2D to = PlayDriver.MovesOf(h, queenAt)[0];
            PlayDriver.WalkCursorTo(h, to);
            PlayDriver.Press(h, Keys.Enter);
            Assert.True(h.OnGameThread(() => h.Game.Data.Board.GetSpace(to).GetTopOccupant() is Queen));
            Assert.True(black.Data.IsMyTurn);

            // the camera turns with the arrow keys
            Matrix view = h.OnGameThread(() => h.Game.Controller.PrimaryCamera.View);
            PlayDriver.Down(h, Keys.Left, Keys.Up);
            h.Step(5);
            PlayDriver.Up(h, Keys.Left, Keys.Up);
            Assert.NotEqual(view, h.OnGameThread(() => h.Game.Controller.PrimaryCamera.View));

            Assert.True(h.GoTo(ScreenIdentifier.MainMenu));
        }

        /// <summary>
        /// A beetle climbing onto the opposing queen: the board view turns each insect towards the opposing queen,
        /// and from straight above there is no direction to turn to (it once gave a NaN turn and a NaN animation time).
        /// </summary>
        [Fact]
        public void ABeetleClimbsOntoTheOpposingQueen()
        {
            BoardCoord2D queenAt = BoardCoord2D.Get(0, 0);
            PlayDriver.PlayOnSetBoard(h, b =>
            {
                b[queenAt] = System.Tuple.Create(HivePlayerArmyType.Black, HiveGamePieceType.Queen);
                b[BoardCoord2D.Get(0, -2)] = System.Tuple.Create(HivePlayerArmyType.White, HiveGamePieceType.Queen);
                b[BoardCoord2D.Get(0, -1)] = System.Tuple.Create(HivePlayerArmyType.White, HiveGamePieceType.Beetle);
            }, BoardCoord2D.Get(0, -1), queenAt);
            h.Step(60);
            Assert.True(h.OnGameThread(() => h.Game.Data.Board.GetSpace(queenAt).GetTopOccupant() is Beetle));
            Assert.True(h.GoTo(ScreenIdentifier.MainMenu));
        }

        /// <summary>
        /// A left click on a lit space places the chosen piece there: the click is read from the pick buffer the
        /// board's models draw their pick colours into. The click is in the middle of the space, under the
        /// see-through ghost of the piece that hovers there (drawn first, it hid the space's pick colour). The mouse
        /// comes in where the input helper reads the devices (its component is stopped meanwhile, so only this
        /// mouse is seen).
        /// </summary>
        [Fact]
        public void ClickingALitSpacePlacesThePieceThere()
        {
            StartPassAndPlay();
            PlayDriver.Press(h, Keys.Enter);
            PlayDriver.Press(h, Keys.Enter);
            Assert.True(Highlighted());
            h.Step(2);
            BoardCoord2D lit = HexSpace.CoordsInDirection(HiveController.DEFAULT_STARTING_COORDS, HexDirection.BelowCenter);

            Point? at = h.OnGameThread(() =>
            {
                Microsoft.Xna.Framework.Graphics.RenderTarget2D pick = GameBase.PickBuffer;
                Color[] pixels = new Color[pick.Width * pick.Height];
                pick.GetData(pixels);
                long x = 0, y = 0, n = 0;
                for (int i = 0; i < pixels.Length; i++)
                {
                    HiveMousePickingResult result = HiveMousePickingEncoder.DecodePick(pixels[i]);
                    if (result != null && result.BoardCoord == lit)
                    {
                        x += i % pick.Width; y += i / pick.Width; n++;
                    }
                }
                return n == 0 ? null : (Point?)new Point((int)(x / n), (int)(y / n));
            });
            Assert.True(at.HasValue, "the lit space is not in the pick buffer");

            InputHelper input = h.OnGameThread(() => FindInputHelper());
            h.OnGameThread(() => input.Enabled = false);
            try
            {
                foreach (ButtonState button in new[] { ButtonState.Released, ButtonState.Pressed, ButtonState.Released })
                {
                    h.OnGameThread(() =>
                    {
                        var pp = h.Game.GraphicsDevice.PresentationParameters;
                        var pick = GameBase.PickBuffer;
                        float scale = System.Math.Min((float)pp.BackBufferWidth / pick.Width, (float)pp.BackBufferHeight / pick.Height);
                        int x = (int)System.Math.Round((pp.BackBufferWidth - pick.Width * scale) / 2f + at.Value.X * scale);
                        int y = (int)System.Math.Round((pp.BackBufferHeight - pick.Height * scale) / 2f + at.Value.Y * scale);
                        InputHelper.GamePads.Update(new KeyboardState(), new MouseState(x, y, 0, button, ButtonState.Released, ButtonState.Released, ButtonState.Released, ButtonState.Released));
                    });
                    h.Step(1);
                }
            }
            finally
            {
                h.OnGameThread(() => input.Enabled = true);
            }
            Assert.Equal(HivePlayerArmyType.Black, h.OnGameThread(() => ((IHiveGamePiece)h.Game.Data.Board.GetSpace(lit)?.GetTopOccupant())?.Owner));
            Assert.True(h.GoTo(ScreenIdentifier.MainMenu));
        }

        /// <summary>
        /// An animation the pool hands out again animates the object it is started on, not the one of its earlier
        /// use: the side panels' stack tiles grew 2-3 times when the gamer tag's pooled scale animation (1.2) went
        /// on to scale the stack tile an earlier use of it had been aimed at.
        /// </summary>
        [Fact]
        public void AnAnimationFromThePoolAnimatesTheObjectItIsStartedOn()
        {
            Assert.True(h.GoTo(ScreenIdentifier.MainMenu));
            Sprite stackTile = new Sprite();
            Sprite gamerTag = new Sprite();
            h.OnGameThread(() =>
            {
                Vector2FromToByAnimation highlight = Factory<Vector2FromToByAnimation>.Create();
                highlight.TargetObject = stackTile;
                highlight.Dispose(); // back to the pool, as a finished animation goes

                Vector2FromToByAnimation grow = Factory<Vector2FromToByAnimation>.Create();
                grow.TargetProperty = "Scale";
                grow.To = new Vector2(1.2f, 1.2f);
                grow.Duration = System.TimeSpan.Zero;
                GameBase.AnimationManager.StartAnimation(grow, gamerTag);
            });
            h.Step(3);
            Assert.Equal(new Vector2(1.2f, 1.2f), gamerTag.Scale);
            Assert.Equal(Vector2.One, stackTile.Scale);
        }

        /// <summary>
        /// A sequence inside a sequence, as the barrel roll's quarter turns stand in its timeline, hands on the time a
        /// frame overshot its end: one long frame past the end of the whole timeline plays what follows it too.
        /// </summary>
        [Fact]
        public void ASequenceInASequenceHandsOnTheTimeAFrameOvershotItsEnd()
        {
            Assert.True(h.GoTo(ScreenIdentifier.MainMenu));
            Sprite insect = new Sprite();
            ITimelineInstance roll = h.OnGameThread(() =>
            {
                Timeline rotationTimeline = new Timeline();
                Timeline rollAnim = new Timeline();
                rotationTimeline.Add(rollAnim);
                foreach (Timeline timeline in new[] { rollAnim, rollAnim, rotationTimeline })
                {
                    Vector2FromToByAnimation step = Factory<Vector2FromToByAnimation>.Create();
                    step.TargetProperty = "Scale";
                    step.By = Vector2.One;
                    step.Duration = System.TimeSpan.FromSeconds(0.1);
                    timeline.Add(step);
                }
                ITimelineInstance instance = rotationTimeline.CreateInstance();
                instance.AttachTo(insect);
                instance.CurrentTime = System.TimeSpan.FromSeconds(0.35);
                return instance;
            });
            Assert.Equal(AnimationState.Stopped, roll.State);
            Assert.Equal(new Vector2(4, 4), insect.Scale);
        }

        InputHelper FindInputHelper()
        {
            foreach (IGameComponent component in h.Game.Components)
                if (component is InputHelper)
                    return (InputHelper)component;
            return null;
        }
    }
}
