/*
 * Provides the shared board-game layer on top of GameController. It rebuilds the board through the
 * abstract BuildBoard on Initialize and NewGame, passes the turn from player to player, and turns
 * thumbstick, keypad and mouse input into a cursor position on the board. Saving and loading from
 * a storage device happen in two steps: Save or LoadGame stores the file name in
 * fileNameForAsyncAction and opens the device selector, and the matching callback reads that name
 * back and streams XML through the abstract WriteState or LoadState. BoardCoord2DF is the mutable
 * float coordinate that the cursor code reads and writes.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.Steam;
using Microsoft.Xna.Framework.Steam.GamerServices;
using Microsoft.Xna.Framework.Steam.Net;
using AlreVan.GameCommon.Animations;
using AlreVan.GameCommon.Screens;
using AlreVan.GameCommon;
using System.IO;



namespace AlreVan.BoardGames.BoardGameCommon
{
    /// <summary>
    /// Subclasses supply the board layout, cursor enabling and the XML state format. The virtual
    /// period and cursor-limit properties let them scale board coordinates into world units and
    /// bound the cursor.
    /// </summary>
    public abstract class BoardGameController<TGameData, TGameSettings,TPlayerData, TBoardType>
        : GameController<TGameData, TGameSettings,TPlayerData>, IBoardGameController<TGameData, TGameSettings, TPlayerData, TBoardType>,
        IBoardGameController<TPlayerData>
        where TGameData : IBoardGameGameData<TGameSettings, TPlayerData, TBoardType>, new()
        where TGameSettings : IGameSettings, new()
        where TPlayerData : IBoardGamePlayerData, new()
        where TBoardType : IBoard, new()
    {
        #region Fields
        /// <summary>
        /// Holds the file name between Save or LoadGame and their callback, because the selector
        /// callback receives only an IAsyncResult. The callback reads whatever name was stored
        /// last.
        /// </summary>
        protected string fileNameForAsyncAction;

        #region Methods
        #region static methods

        #endregion

        public BoardGameController()
        {
        }
        #endregion

        #region abstract methods

        /// <summary>
        /// Called through ResetBoard on every Initialize and every NewGame, after the base
        /// controller has done its own work.
        /// </summary>
        protected abstract void BuildBoard();
        /// <summary>
        /// Called at the start of every ProcessCursorMovement, before any input is read.
        /// </summary>
        protected abstract void EnsureCursorEnabled();
        #endregion
        #endregion

        #region Properties
        #endregion

        #region methods

        public override void Initialize()
        {
            base.Initialize();

            // The board is rebuilt only after the base controller has finished its own
            // initialisation.
            ResetBoard();
        }

        public override void NewGame(bool maintainPlayers)
        {
            base.NewGame(maintainPlayers);
            // A new game always gets a freshly built board, whether or not the players are kept.
            ResetBoard();
        }

        private void ResetBoard()
        {
            BuildBoard();            
        }

        public override void Update(GameTime GameTime)
        {
            base.Update(GameTime);
        }

        /// <summary>
        /// Finds the first player whose Data.IsMyTurn is set, ends that turn and starts the next
        /// one in list order, wrapping from the last player to the first. For example, with three
        /// players and the turn at index 2, MathExtensions.Mod(3, 3) gives 0, so the first player
        /// goes next. Returns whatever GameData.GetActivePlayer reports after the switch, or null
        /// when there are no players.
        /// </summary>
        public virtual IPlayer<TPlayerData> PlayerIsDoneWithTurn()
        {
            IPlayer<TPlayerData> previouslyActivePlayer;
            AlreVan.GameCommon.IReadOnlyList<IPlayer<TPlayerData>> players = this.GameData.Players;
            if (players.Count > 0)
            {
                int prevIndex = 0;
                int currIndex = 0;
                // prevIndex and currIndex advance together, so after the loop both hold the index
                // of the player whose turn it is.
                while (currIndex < this.GameData.Players.Count) // This is a workaround to allow us to wrap. Can't have if(!break) -->
                {
                    TPlayerData currPlayerDataCurr = this.GameData.Players[currIndex].Data;
                    if (currPlayerDataCurr.IsMyTurn)
                    {
                        break; // <-- workaround to allow us to wrap. The real target location.
                    }
                    prevIndex++;
                    currIndex++;
                }
                int nextIndex = MathExtensions.Mod((prevIndex + 1), players.Count);

                IPlayer<TPlayerData> nextPlayer = players[nextIndex];
                IPlayer<TPlayerData> playerWhoseTurnJustEnded = players[prevIndex];
                // The ending player is made inactive and notified, and the game-over check in
                // OnTurnEnd runs, all before the next player is made active.
                playerWhoseTurnJustEnded.Data.TurnMode = TurnMode.Inactive;
                playerWhoseTurnJustEnded.Controller.OnTurnEnd();

                this.OnTurnEnd(playerWhoseTurnJustEnded);

                nextPlayer.Data.TurnMode = TurnMode.Active;
                nextPlayer.Controller.OnTurnStart();
                previouslyActivePlayer = (IPlayer<TPlayerData>)this.GameData.GetActivePlayer();
            }
            else
            {
                previouslyActivePlayer = null;
            }
            return previouslyActivePlayer;
        }

        /// <summary>
        /// Stores the result of CheckIsGameOver, for the army type of the player who just moved, in
        /// GameData.GameOutcome. PlayerIsDoneWithTurn calls this before the next player is
        /// activated.
        /// </summary>
        public virtual void OnTurnEnd(IPlayer<TPlayerData> playerWhoseTurnJustEnded)
        {
            this.GameData.GameOutcome = CheckIsGameOver(playerWhoseTurnJustEnded.Data.PlayerArmyType);
        }

        #region NetworkSession event handlers
        public override void HookNetworkSessionEvents()
        {
            base.HookNetworkSessionEvents();

            // Adds the presence handler on top of the hooks the base class attaches to the same
            // session.
            this.GameData.NetworkSession.GameStarted += NetworkSession_GameStartedHandler;
        }

        /// <summary>
        /// When a networked game starts, every locally signed-in gamer's presence is set to
        /// OnlineVersus.
        /// </summary>
        private void NetworkSession_GameStartedHandler(object sender, GameStartedEventArgs gameStartedEventArgs)
        {
            foreach (SignedInGamer gamer in Gamer.SignedInGamers)
            {
                gamer.Presence.PresenceMode = GamerPresenceMode.OnlineVersus;
            }
        }

        #endregion

        /// <summary>
        /// World units per board coordinate along each axis. The cursor code divides world
        /// positions by these to get board coordinates and multiplies to go back, and subclasses
        /// override them to match their board scale.
        /// </summary>
        protected virtual float X_PERIOD { get { return 1.0f; } }
        protected virtual float Y_PERIOD { get { return 1.0f; } }
        protected virtual float Z_PERIOD { get { return 1.0f; } }
        /// <summary>
        /// Cursor speed at full thumbstick deflection, in world units per second, before the
        /// division by the periods.
        /// </summary>
        protected virtual float UNITS_TO_MOVE_PER_SECOND { get { return 10.0f; } }

        /// <summary>
        /// Bounds for the float cursor. The thumbstick path keeps X within CURSOR_X_MIN and
        /// CURSOR_X_MAX minus 0.0001, and Y the same way.
        /// </summary>
        protected virtual float CURSOR_X_MIN { get { return -100.0f; } }
        protected virtual float CURSOR_X_MAX { get { return 100.0f; } }
        protected virtual float CURSOR_Y_MIN { get { return -100.0f; } }
        protected virtual float CURSOR_Y_MAX { get { return 100.0f; } }

        #region board picking

        /// <returns>a result only if there was a 3D object at the mouse's position, null otherwise</returns>
        public override IMousePickingResult DecodePick(Color pick)
        {
            // HUD picks decoded by the base class take priority, and only when the base returns
            // null is the colour tried as a board square. A board square is recognised only by a
            // red channel of 229, and BC2DMousePickingEncoder decodes green into X and blue into
            // Y. Any other colour yields null.
            IMousePickingResult result = base.DecodePick(pick);
            if(result == null) //3D pick: no HUD element at this position
            {
                BoardCoord2D boardCoord = null;
                if(pick.R == 229)
                {
                    boardCoord = BoardCoord2D.Get(
                        BC2DMousePickingEncoder.DecodeCoord(pick.G),
                        BC2DMousePickingEncoder.DecodeCoord(pick.B));
                    result = new BoardGameMousePickingResult<BoardCoord2D>(boardCoord);
                }
            }

            return result;
        }

        /// <summary>
        /// Moves the board cursor for one logical gamer each update, choosing the input source by
        /// the gamepad's InputMode. In Controller mode the thumbstick moves a free float cursor.
        /// Otherwise a keypad step is tried first, then a mouse pick on a board square, then a ray
        /// cast from the mouse pointer to the board plane.
        /// </summary>
        public virtual void ProcessCursorMovement(LogicalGamerIndex lgi, GameTime gameTime)
        {
            EnsureCursorEnabled();
            GamePadHelper gamePad = InputHelper.GamePads[lgi];

            if(gamePad.InputMode == InputMode.Controller)
            {
                // Stick deflections the helper does not count as significant leave the cursor
                // untouched.
                if(gamePad.ThumbstickMovementIsSignificant(gamePad.GetMovementThumbstick()))
                {
                    Vector2 movementThumbstick = gamePad.GetMovementThumbstickState();
                    OnScreenDebugger.SetTag("X", movementThumbstick.X.ToString());
                    OnScreenDebugger.SetTag("Y", movementThumbstick.Y.ToString());

                    // Movement is scaled by frame time so the speed does not depend on the frame
                    // rate. At 60 updates per second, full deflection with the default speed of 10
                    // moves about 10 / 60 = 0.167 units per update.
                    float elapsedTimeSinceLastUpdate = (float)gameTime.ElapsedGameTime.TotalSeconds;
                    float unitsToMoveX = elapsedTimeSinceLastUpdate * UNITS_TO_MOVE_PER_SECOND * movementThumbstick.X;
                    // Stick Y is negated, so pushing up moves toward negative world Z. The vector
                    // lies in the XZ plane with no vertical part.
                    float unitsToMoveY = elapsedTimeSinceLastUpdate * UNITS_TO_MOVE_PER_SECOND * -movementThumbstick.Y;

                    Vector3 axesMovement = new Vector3(unitsToMoveX, 0, unitsToMoveY);
                    if (this.PrimaryCamera != null) // Only adjust for the camera if there is a camera.
                    {
                        // Adjust the movement to make it relative to the camera, not absolute.
                        Vector3 newRight = this.PrimaryCamera.Right;
                        // The camera's right vector is flattened onto the ground plane and
                        // normalised. The movement is then rotated by the angle between that
                        // vector and world X, so pushing the stick right moves the cursor toward
                        // the screen's right whatever the camera's yaw.
                        newRight.Y = 0;
                        newRight.Normalize();
                        float angleToRotate = MathExtensions.AngleBetween(newRight, Vector3.UnitX);
                        Vector3 axisToRotateOn = MathExtensions.AxisBetween(newRight, Vector3.UnitX, Vector3.UnitY);
                        axesMovement = Vector3.Transform(axesMovement, Matrix.CreateFromAxisAngle(axisToRotateOn, -angleToRotate));
                    }

                    BoardCoord2DF cursorPosition = (BoardCoord2DF)this.GameData.Board.CursorCoordsF;
                    // Dividing by the periods turns world units into board-coordinate units, and
                    // world Z feeds board Y.
                    cursorPosition.X += axesMovement.X / X_PERIOD;
                    cursorPosition.Y += axesMovement.Z / Y_PERIOD;
                    // The upper bounds are pulled in by 0.0001 so the cursor stays strictly below
                    // the maximum; with the defaults, X ends up between -100 and 99.9999.
                    cursorPosition.X = Math.Max(CURSOR_X_MIN, Math.Min(CURSOR_X_MAX - 0.0001f, cursorPosition.X));
                    cursorPosition.Y = Math.Max(CURSOR_Y_MIN, Math.Min(CURSOR_Y_MAX - 0.0001f, cursorPosition.Y));
                    // The changed coordinate is assigned back so the board receives the new value
                    // through its setter.
                    this.GameData.Board.CursorCoordsF = cursorPosition;
                }
            }
            else
            {
                IBoardCoord newCursorCoord = null;
                // if keyboard...
                newCursorCoord = this.GameData.Board.ProcessKeyboardCursorMovement(gamePad, this.GameData.Board.CursorCoords);
                // The board returns a coordinate only when a cursor key was pressed this update;
                // null falls through to the mouse handling.
                if (newCursorCoord != null)
                {
                    // A key step snaps the float cursor onto the whole square. The camera is then
                    // animated over half a second to a pitch of -π/4 and a yaw of 0.
                    this.GameData.Board.CursorCoordsF = this.GameData.Board.ConvertCoordToF(newCursorCoord);

                    BoardCoord2DF cursorPositionF = (BoardCoord2DF)this.GameData.Board.CursorCoordsF;
                    // Multiplying by the periods converts the board coordinate back to a world
                    // position on the ground plane.
                    Vector3 cursorVecF = new Vector3(cursorPositionF.X * X_PERIOD, 0, cursorPositionF.Y * Y_PERIOD);
                    // ...project cursorVecF into screen space.
                    GameBase.GraphicsDevice.Viewport.Project(cursorVecF, this.PrimaryCamera.Projection, this.PrimaryCamera.View, Matrix.Identity);


                    SingleFromToByAnimation pitchTimeline = Factory<SingleFromToByAnimation>.Create();
                    pitchTimeline.To = -(float)(Math.PI / 4.0f);
                    pitchTimeline.TargetProperty = "Pitch";
                    pitchTimeline.Duration = TimeSpan.FromSeconds(0.5f);
                    GameBase.AnimationManager.StartAnimation(pitchTimeline, this.GameData.ActiveScreen.PrimaryCamera);

                    SingleFromToByAnimation yawTimeline = Factory<SingleFromToByAnimation>.Create();
                    yawTimeline.To = 0.0f;
                    yawTimeline.TargetProperty = "Yaw";
                    yawTimeline.Duration = TimeSpan.FromSeconds(0.5f);
                    GameBase.AnimationManager.StartAnimation(yawTimeline, this.GameData.ActiveScreen.PrimaryCamera);
                }
                else
                {
                    // A pick on a board square moves the cursor there only when a mouse button is
                    // pressed or released or the mouse moves, so an idle pointer does not pull the
                    // cursor back after other input.
                    BoardGameMousePickingResult<BoardCoord2D> pickResult = (DecodePick(InputHelper.PickValue)) as BoardGameMousePickingResult<BoardCoord2D>;
                    if (pickResult != null && pickResult.BoardCoord != null) // if mouse-based, try picking first
                    {
                        if(InputHelper.MouseButtonsReleased != MouseButton.None ||
                            InputHelper.MouseButtonsPressed != MouseButton.None ||
                            InputHelper.WasMouseMoved())
                        {
                            BoardCoord2DF newCursorCoordF = (BoardCoord2DF)this.GameData.Board.ConvertCoordToF(pickResult.BoardCoord);
                            this.GameData.Board.CursorCoordsF = newCursorCoordF;
                        }
                    }
                    else
                    {
                        // With no board square under the pointer, the HUD hook gets the first
                        // chance. The default ProcessCursorMovementOverHud returns false, so the
                        // ray cast then runs whenever a cursor position exists.
                        if(gamePad.CursorPosition != null && !ProcessCursorMovementOverHud(lgi, pickResult))
                        {
                            if(InputHelper.MouseButtonsReleased != MouseButton.None ||
                            InputHelper.MouseButtonsPressed != MouseButton.None ||
                            InputHelper.WasMouseMoved())
                            {

                                
                                // The pointer is unprojected at depth 0 and depth 1 to get a near
                                // and a far world point; their difference gives the ray direction.
                                Vector2 vp = GameBase.Game.CursorPositionToViewportPosition(gamePad.CursorPosition.Value);
                                Vector3 nearScreenLocation = new Vector3(vp.X, vp.Y, 0f);
                                Vector3 farScreenLocation = new Vector3(vp.X, vp.Y, 1f);
                                nearScreenLocation = GameBase.GraphicsDevice.Viewport.Unproject(nearScreenLocation, this.PrimaryCamera.Projection, this.PrimaryCamera.View, Matrix.Identity);
                                farScreenLocation = GameBase.GraphicsDevice.Viewport.Unproject(farScreenLocation, this.PrimaryCamera.Projection, this.PrimaryCamera.View, Matrix.Identity);
                            
                                Vector3 n = farScreenLocation - nearScreenLocation;
                                n.Normalize();

                                Ray ray = new Ray(nearScreenLocation, n);
                                // The board lies in the world plane y = 0. A ray that is parallel
                                // to the plane or points away from it gives no distance, and the
                                // cursor then stays where it was.
                                Plane plane = new Plane(Vector3.UnitY, 0);
                                float? distance = ray.Intersects(plane);
                                if (distance.HasValue)
                                {
                                    Vector3 objLocation = (ray.Position + ray.Direction * distance.Value);
                                    // The hit point is divided by the periods: with X_PERIOD 2, a
                                    // hit at world X 5 sets cursor X to 2.5. No clamping is
                                    // applied on this path.
                                    BoardCoord2DF newCursorCoordF = new BoardCoord2DF(objLocation.X / X_PERIOD, objLocation.Z / Y_PERIOD);
                                    this.GameData.Board.CursorCoordsF = newCursorCoordF;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Hook for subclasses to take over mouse movement over HUD elements; returning true skips
        /// the ray cast in ProcessCursorMovement. The base version always returns false.
        /// </summary>
        public virtual bool ProcessCursorMovementOverHud(LogicalGamerIndex lgi, IMousePickingResult pickResult)
        {
            return false;
        }

        #endregion

        /// <summary>
        /// Starts an asynchronous save. The name is stored in fileNameForAsyncAction, and the
        /// storage device selector calls SaveCallback when it is done.
        /// </summary>
        public void Save(string fileName)
        {
            fileNameForAsyncAction = fileName;
            MotiveUtil.BeginShowStorageDeviceSelectorWithPossibleAlert(new AsyncCallback(SaveCallback));
        }
        /// <summary>
        /// Runs when the selector finishes. A completed result replaces GameBase.StorageDevice;
        /// otherwise any device chosen earlier is reused. With no connected device nothing is
        /// written and no message is shown.
        /// </summary>
        public void SaveCallback(IAsyncResult result)
        {
            string tempFileName = fileNameForAsyncAction;
            if (result != null && result.IsCompleted)
            {
                GameBase.StorageDevice = StorageDevice.EndShowSelector(result);
            }
            if (GameBase.StorageDevice != null && GameBase.StorageDevice.IsConnected)
            {
                try
                {
                    using (StorageContainer container = MotiveUtil.OpenContainer(GameBase.StorageDevice, GameBase.Settings.CONTAINER_NAME))
                    {
                        XmlWriterSettings settings = new XmlWriterSettings();
                        settings.Indent = true;
                        settings.CloseOutput = true;
                        // CloseOutput makes disposing the writer also close the stream from
                        // CreateFile. The subclass's WriteState output sits between the XML
                        // declaration and the end of the document.
                        using (XmlWriter writer = XmlWriter.Create(container.CreateFile(tempFileName), settings))
                        {
                            writer.WriteStartDocument();
                            WriteState(writer);
                            writer.WriteEndDocument();
                            writer.Close();
                        }
                    }
                }
                catch (InvalidOperationException ioe)
                {
                    ioe.Equals(ioe);
                    // An InvalidOperationException during storage access is reported through
                    // MotiveUtil.MessageBox_MemoryUnitYanked instead of being passed on.
                    MotiveUtil.MessageBox_MemoryUnitYanked();
                }
            }
        }

        /// <summary>
        /// Writes the game's state as the body of the save document; the caller has already written
        /// the XML start and writes the end afterwards.
        /// </summary>
        public abstract void WriteState(XmlWriter writer);

        /// <summary>
        /// Reads a save file shipped with the title through TitleContainer, synchronously and
        /// without the storage selector. IgnoreWhitespace keeps the indentation of the saved format
        /// out of the node stream that LoadState walks.
        /// </summary>
        public void LoadGameFromTitleStorage(string fileName)
        {
            Logger.log(LogLevel.Info, "Loading game from TitleStorage file \"" + fileName + "\"");
            Stream titleStorageStream = TitleContainer.OpenStream(fileName);
            if (titleStorageStream.CanRead)
            {
                XmlReaderSettings settings = new XmlReaderSettings();
                settings.IgnoreWhitespace = true;
                using (XmlReader reader = XmlReader.Create(titleStorageStream, settings))
                {
                    LoadState(reader);
                    reader.Close();
                }
            }
            else
            {
                Logger.log(LogLevel.Warn, "Tried to load file from TitleStorage which did not exist or could not be read: \"" + fileName + "\".");
            }
        }
        /// <summary>
        /// Loads from a plain file-system path synchronously, closes the stream, then marks the
        /// board as needing a refresh. Only this load path calls NeedsToRefresh itself.
        /// </summary>
        public void LoadGameFromUnitTestFile(string fileName)
        {
            Logger.log(LogLevel.Info, "Loading game from local file \"" + fileName + "\"");
            // FileMode.Open throws when the file is missing, so the warning branch only covers a
            // stream that opened but cannot be read.
            System.IO.FileStream testStream = new System.IO.FileStream(fileName, System.IO.FileMode.Open, System.IO.FileAccess.Read);
            if (testStream.CanRead)
            {
                XmlReaderSettings settings = new XmlReaderSettings();
                settings.IgnoreWhitespace = true;
                using (XmlReader reader = XmlReader.Create(testStream, settings))
                {
                    LoadState(reader);
                    reader.Close();
                }
            }
            else
            {
                Logger.log(LogLevel.Warn, "Tried to load file from local file which did not exist or could not be read: \"" + fileName + "\".");
            }
            testStream.Close();
            this.GameData.Board.NeedsToRefresh();
        }
        /// <summary>
        /// Counterpart of LoadGameFromTitleStorage for user storage: it stores the name and lets
        /// the device selector call LoadGameCallback.
        /// </summary>
        public void LoadGame(string fileName)
        {
            Logger.log(LogLevel.Info, "Making sure there is a storage device to load the game from (trying to load \"" + fileName + "\")");
            fileNameForAsyncAction = fileName;
            MotiveUtil.BeginShowStorageDeviceSelectorWithPossibleAlert(new AsyncCallback(LoadGameCallback));
        }

        /// <summary>
        /// Handles the device the same way as SaveCallback. The file is opened only if the
        /// container reports that it exists; otherwise a warning is logged and LoadState is not
        /// called.
        /// </summary>
        public void LoadGameCallback(IAsyncResult result)
        {
            if (result != null && result.IsCompleted)
            {
                GameBase.StorageDevice = StorageDevice.EndShowSelector(result);
            }
            if (GameBase.StorageDevice != null && GameBase.StorageDevice.IsConnected)
            {
                try
                {
                    using (StorageContainer container = MotiveUtil.OpenContainer(GameBase.StorageDevice, GameBase.Settings.CONTAINER_NAME))
                    {
                        string tempFileName = fileNameForAsyncAction;
                        Logger.log(LogLevel.Info, "Loading game from file \"" + tempFileName + "\"");
                        if (container.FileExists(tempFileName))
                        {
                            XmlReaderSettings settings = new XmlReaderSettings();
                            settings.IgnoreWhitespace = true;
                            // CloseInput ties the lifetime of the container file stream to the
                            // reader.
                            settings.CloseInput = true;
                            using (XmlReader reader = XmlReader.Create(container.OpenFile(tempFileName, FileMode.Open), settings))
                            {
                                LoadState(reader);
                                reader.Close();
                            }
                        }
                        else
                        {
                            Logger.log(LogLevel.Warn, "Tried to load file which did not exist: \"" + tempFileName + "\".");
                        }
                    }
                }
                catch (InvalidOperationException ioe)
                {
                    ioe.Equals(ioe);
                    MotiveUtil.MessageBox_MemoryUnitYanked();
                }
            }
        }

        /// <summary>
        /// Rebuilds game state from a reader that skips whitespace; all three load paths lead here.
        /// </summary>
        protected abstract void LoadState(XmlReader reader);

        #endregion
    }

    /// <summary>
    /// Mutable float board coordinate used for the smooth cursor. ToString is cached, and every
    /// setter clears the cache so the text always reflects the current X and Y.
    /// </summary>
    public class BoardCoord2DF : IBoardCoord2D<float>, IBoardCoordF
    {
        #region Fields

        private float x;
        private float y;

        #endregion
        #region Properties

        public float X
        {
            get { return x; }
            set
            {
                x = value;
                InvalidateStringRepresentation();
            }
        }
        public float Y
        {
            get { return y; }
            set
            {
                y = value;
                InvalidateStringRepresentation();
            }
        }
        #endregion

        public BoardCoord2DF(float X, float Y)
        {
            this.x = X;
            this.y = Y;
            this.toString = null;
            InvalidateStringRepresentation();
        }

        #region methods

        #region init/ hashing
        /// <summary>
        /// Null means the cached string must be rebuilt on the next ToString call.
        /// </summary>
        private string toString;

        public override string ToString()
        {
            // Builds the text on first use; with X 1.5 and Y -2 it holds both numbers in the
            // current culture's format. The same string is returned until X or Y changes.
            if (toString == null)
            {
                toString = (
                    "BoardCoord2D(" +
                        this.x + ", " +
                        this.y +
                    ")");
            }

            return toString;
        }

        #region GameCommon
        private void InvalidateStringRepresentation()
        {
            this.toString = null;
        }
        #endregion

        #endregion
        #endregion
    }
}
