/*
 * Runs the game loop for a controller-supplied game. The constructor registers components and the
 * initial graphics settings. Initialize fills the shared GameBase state, attaches Steam events and
 * sizes the window, and BeginRun gets the screen map from the controller and shows the first
 * screen. Each Update, a screen switch requested through Data.NextScreenIdentifier goes through
 * ActivateScreen into the ScreenTransitioner. Draw renders into GameBase.ScreenBuffer and
 * letterboxes it onto the back buffer; GetRenderOffset supplies the scale and offset for that step
 * and for mapping mouse positions back. On exit, the controller and every screen are told before
 * Steam shuts down.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using AlreVan.GameCommon.Animations;
using AlreVan.GameCommon.Screens;
using Steamworks;
using AlreVan.GameCommon.FakeNunit;
using Microsoft.Xna.Framework.Steam.Net;
using Microsoft.Xna.Framework.Steam.GamerServices;
using Microsoft.Xna.Framework.Steam;
using KiloWatt.Runtime.Support;

namespace AlreVan.GameCommon
{
	/// <summary>
	/// This is the main type for your game
	/// </summary>
	public sealed class Game<TGameData, TGameSettings, TPlayerData> : Microsoft.Xna.Framework.Game, IGame<TGameData, TGameSettings, TPlayerData>
		where TGameData : IGameData<TGameSettings, TPlayerData>, new()
		where TGameSettings : IGameSettings, new()
		where TPlayerData : IPlayerData, new()
	{
		GraphicsDeviceManager graphics;
		InputHelper InputHelper;
		public static Settings Settings = new Settings();
		public static Rumble RumbleManager = new Rumble();

		Dictionary<ScreenIdentifier, IScreen> AllScreens;

		IGameController<TGameData, TGameSettings, TPlayerData> _controller;

		#region IGame Interface Members

		public IScreen CurrentScreen
		{
			// Returns null until BeginRun has filled AllScreens, and also when the current
			// identifier has no entry in the map.
			get { return GetScreenByIdentifier(CurrentScreenIdentifier); }
		}

		private int previousWindowWidth = GameBase.TargetScreenSize.Width;
		private int previousWindowHeight = GameBase.TargetScreenSize.Height;

		SpriteBatch batch;

		public WindowsAvatarDescription randomAvatarDescription;
		public WindowsAvatarRenderer avatarRenderer;

		public ScreenIdentifier CurrentScreenIdentifier { get; set; }

		public FrameRateCounter FrameRateCounter { get; private set; }
		public MessageBoxUtil MessageBoxUtil { get; private set; }

		IGameData<TGameSettings, TPlayerData> IGame<TGameSettings, TPlayerData>.Data
		{
			get { return Data; }
		}
		public TGameData Data
		{
			// Every Data view reads through to Controller.GameData. Nothing is cached here, and
			// the controller owns the data.
			get { return Controller.GameData; }
		}
		IGameData IGame.Data
		{
			get { return Controller.GameData; }
		}

		public IGameController<TGameData, TGameSettings, TPlayerData> Controller
		{
			get { return _controller; }
			private set { _controller = value; }
		}
		IGameController IGame.Controller
		{
			get { return _controller; }
		}

		GameServiceContainer IGame.Services
		{
			// Exposes the framework's service container, where the constructor registers the
			// controller under IGameController.
			get { return base.Services; }
		}

		private ScreenTransitioner screenTransitioner = new ScreenTransitioner();

		#endregion

		private bool firstDraw = true;
		private bool firstUpdate = true;

		public Game(GameController<TGameData, TGameSettings, TPlayerData> Controller)
		{
			Logger.log(LogLevel.INFO, "Game constructor - Creating PersistentKeyValueStore");
			// The key-value store becomes the first component, added before the controller loads
			// its settings.
			Components.Add(PersistentKeyValueStore.CreateSingleton(this));

			Logger.log(LogLevel.INFO, "Game constructor - Making TGameData()");


			this.Controller = Controller;
			Logger.log(LogLevel.INFO, "Game constructor - about to load settings");
			// Settings are loaded before the GraphicsDeviceManager exists. XNA-style games must
			// create that manager in the constructor so a device is available by Initialize.
			Controller.LoadSettings();
			this.Services.AddService(typeof(IGameController), this.Controller);

			Logger.log(LogLevel.INFO, "Game constructor - setting up content manager");
			Content.RootDirectory = "Content";

			//Tell our motive implementors to use this content manager so it can resolve memory leaks.
			MotiveUtil.SetContentManager(this.Content);

			Logger.log(LogLevel.INFO, "Game constructor - creating GraphicsDeviceManager");
			// Vertical sync together with IsFixedTimeStep ties Update to a fixed rate and
			// presentation to the display refresh.
			graphics = new GraphicsDeviceManager(this);
			graphics.SynchronizeWithVerticalRetrace = true;

			this.IsFixedTimeStep = true;

			// The back buffer starts at GameBase.TargetScreenSize. SetInitialWindowSize may shrink
			// it later to fit a small display.
			graphics.PreferredBackBufferWidth = GameBase.TargetScreenSize.Width;
			graphics.PreferredBackBufferHeight = GameBase.TargetScreenSize.Height;

			Logger.log(LogLevel.INFO, "Game constructor - Creating main InputHelper");

			InputHelper = new InputHelper(this);
			// Components with a lower UpdateOrder update first, so int.MinValue makes InputHelper
			// run before every other component inside base.Update.
			InputHelper.UpdateOrder = int.MinValue;
			Components.Add(InputHelper);

			Logger.log(LogLevel.INFO, "Game constructor - adding singletons");
			Components.Add(MessageBoxUtil.CreateSingleton(this));

			Components.Add(OnScreenDebugger.CreateSingleton(this));

			Logger.log(LogLevel.INFO, "Game constructor - Adding ThreadPoolComponent");
			Components.Add(new ThreadPoolComponent(this));

			Logger.log(LogLevel.INFO, "Game constructor - done with Game Constructor.");
		}



		protected override void LoadContent()
		{
			// Called from within base.Initialize, which means it runs before Initialize assigns
			// GameBase.Game and GameBase.GraphicsDevice. Content therefore goes through MotiveUtil
			// and the content manager set in the constructor.
			base.LoadContent();
			GameBase.UseFXAA = true;
			GameBase.AntialiasEffect = MotiveUtil.LoadContent<Effect>("Shaders/FXAA");

			GameBase.Cursor = Cursor.None;
		}

		public void ClearInput(GameTime gameTime)
		{
			// Forces an extra InputHelper.Update, in addition to the one base.Update runs each
			// frame.
			InputHelper.Update(gameTime);
		}

		protected override void Initialize()
		{
			Logger.log(LogLevel.INFO, "Started Game Initialize.");
			base.Initialize();
			// Subscribed after base.Initialize. SetInitialWindowSize and Window_ClientSizeChanged
			// detach this handler around their own ApplyChanges calls.
			Window.ClientSizeChanged += new EventHandler<EventArgs>(Window_ClientSizeChanged);

			#region Set Some Useful Modes /w defaults in OpenGL
			GraphicsDevice.DepthStencilState = new DepthStencilState { DepthBufferEnable = true };
			#endregion

			// The shared game and device references are set before InitRenderTargets, the
			// controller's Initialize and the SpriteBatch below.
			GameBase.Game = this;
			GameBase.GraphicsDevice = GraphicsDevice;

			GameBase.AnimationManager = new AnimationManager(this);
			// The AnimationManager is created only now, after base.Initialize, and added as a
			// component so it updates within base.Update.
			Components.Add(GameBase.AnimationManager);

			GameBase.InitRenderTargets();

			GameBase.GamerServices = new GamerServicesComponent(this);

			// The controller initializes after the GameBase state and render targets exist, but
			// before BeginRun asks it for the screen map.
			Controller.Initialize();

			NetworkSession.InviteAccepted += new EventHandler<InviteAcceptedEventArgs>(NetworkSession_InviteAccepted);

			// This one SpriteBatch is shared by the transitioner, the cursor and the final blit in
			// Draw.
			batch = new SpriteBatch(GameBase.GraphicsDevice);

			Guide.GuideUI = new GuideUI();

			Logger.log(LogLevel.INFO, "Attempting to initialize Steam.");
			// A failed Steam start only logs and notifies, and the game continues with none of the
			// controller's Steam handlers attached.
			if (!Steamworks.Steam.Initialize())
			{
				Logger.log(LogLevel.ERROR, "Steam did not initialize properly. Fell back to DRM-free mode.");

				MessageBoxUtil.Notify("Steam appears not to be open or you're not logged in.\n\nRunning in DRM-Free mode instead.",
					4000);
			}
			else
			{
				Logger.log(LogLevel.INFO, "Steam initialized properly.");
				Steamworks.Steam.SteamOverlayOnEvent += Controller.SteamOverlayOnEventHandler;
				Steamworks.Steam.SteamOverlayOffEvent += Controller.SteamOverlayOffEventHandler;
				Steamworks.Steam.SteamUserStatsReceivedEvent += Controller.SteamUserStatsReceivedEventHandler;
				Steamworks.Steam.SteamGlobalStatsReceivedEvent += Controller.SteamGlobalStatsReceivedEventHandler;
				Steamworks.Steam.SteamLeaderboardFound += Controller.SteamLeaderboardFoundHandler;
				Steamworks.Steam.SteamLeaderboardInitalizationComplete += Controller.SteamLeaderboardInitalizationCompleteHandler;
				Steamworks.Steam.SteamLeaderboardCompletedScoreDownload += Controller.SteamLeaderboardCompletedScoreDownloadHandler;
				Steamworks.Steam.SteamLobbyMatchListFoundEvent += Controller.SteamLobbyMatchListHandler;
				Steamworks.Steam.SteamLobbyCreatedEvent += Controller.SteamLobbyCreatedHandler;
				Steamworks.Steam.SteamServersConnected += Controller.SteamServersConnected;
				Steamworks.Steam.SteamServersDisconnected += Controller.SteamServersDisconnected;
				Steamworks.Steam.SteamServersConnectFailure += Controller.SteamServersConnectFailure;
				Steamworks.Steam.SteamP2PSessionConnectFail += Controller.SteamP2PSessionConnectFailHandler;
				Steamworks.Steam.SteamP2PSessionRequest += Controller.SteamP2PSessionRequestHandler;
				// Stats are requested only after the handlers are attached, so the received events
				// reach the controller.
				Steamworks.Steam.Stats.GetCurrentStats();
				Steamworks.Steam.Stats.RequestGlobalStats();
			}


			//used to look for the hacked system variable the Steam Tenfoot launch script sets
			string tenfootVar = Environment.GetEnvironmentVariable("SteamTenfoot");
			// When the variable is "1", the game goes fullscreen if it isn't already and skips
			// SetInitialWindowSize. Otherwise the window is sized to fit the display.
			if (!String.IsNullOrEmpty(tenfootVar) && tenfootVar.Equals("1"))
			{
				if (!(GraphicsDevice.PresentationParameters.IsFullScreen))
				{
					ToggleFullScreen();
				}
			}
			else
			{
				SetInitialWindowSize();
			}
			Logger.log(LogLevel.INFO, "Game Initialized Successfully.");
		}

		private void SetInitialWindowSize()
		{
			Logger.log(LogLevel.INFO, "Starting setting initial game window size");
			int newWidth = 0;
			int newHeight = 0;
			// A side is shrunk only when the display lacks 150 pixels of height or 50 of width
			// beyond the back buffer. Example: a 1280x720 buffer on a 1366x768 display gives 768 <
			// 870, so newHeight = 618; 1366 < 1330 is false, so newWidth stays 0.
			if (GraphicsDevice.DisplayMode.Height < GraphicsDevice.PresentationParameters.BackBufferHeight + 150)
				newHeight = GraphicsDevice.Adapter.CurrentDisplayMode.Height - 150;
			if (GraphicsDevice.DisplayMode.Width < GraphicsDevice.PresentationParameters.BackBufferWidth + 50)
				newWidth = GraphicsDevice.Adapter.CurrentDisplayMode.Width - 50;

			if (newWidth > 0 || newHeight > 0)
			{
				//if both are greater than zero, pick the one that keeps the 16:9 proportion inside the screen;
				//otherwise fit for whichever one is set.
				if (newWidth > 0 && newHeight > 0)
				{
					// Example: on a 1280x800 display with a 1280x720 buffer, newWidth = 1230 and
					// newHeight = 650. Since 1230 / 650 ≈ 1.89 exceeds 16:9, the height wins, and
					// the width becomes round(650 × 16 / 9) = 1156, which fits within 1230.
					float screenProportion = newWidth / (float)newHeight;
					if (screenProportion > (16.0f / 9.0f))
						newWidth = 0; //bad, resize for newHeight.
					else
						newHeight = 0; //good, resize for newWidth
				}
				// The chosen side keeps its value and the other is derived at 16:9. For newHeight
				// = 618, the width is round(618 / 9 × 16) = 1099.
				if (newWidth > 0)
				{
					graphics.PreferredBackBufferWidth = newWidth;
					graphics.PreferredBackBufferHeight = (int)Math.Round(newWidth / 16.0f * 9.0f);
				}
				else
				{
					graphics.PreferredBackBufferHeight = newHeight;
					graphics.PreferredBackBufferWidth = (int)Math.Round(newHeight / 9.0f * 16.0f);
				}

				//We have to toggle fullScreen mode because changing screen dimensions won't do anything otherwise.
				Window.ClientSizeChanged -= Window_ClientSizeChanged;
				graphics.IsFullScreen = true;
				graphics.ApplyChanges();
				graphics.IsFullScreen = false;
				graphics.ApplyChanges();
				Window.ClientSizeChanged += Window_ClientSizeChanged;
				// GameBase.Resize is called directly, because the handler that would normally call
				// it was detached during ApplyChanges. While attached, it would have overwritten
				// the computed size with the old client bounds.
				GameBase.Resize();
			}
			Logger.log(LogLevel.INFO, "Finished setting initial game window size: " + graphics.PreferredBackBufferWidth + "x" + graphics.PreferredBackBufferHeight);
		}

		protected override void BeginRun()
		{
			base.BeginRun();
			// BeginRun runs once, after Initialize, so the controller is initialized before it
			// builds the map. The same map serves every later screen lookup and switch.
			AllScreens = Controller.BuildScreenMap(this);
			Assert.NotNull(AllScreens, "Implementing Controller MUST create a non-empty screen mapping in its BuildScreenMap() method!");

			CurrentScreenIdentifier = Controller.GetInitialScreenIdentifier();

			// The initial screen is shown with a null transition. If its identifier is absent from
			// the map, no screen is activated here and CurrentScreen stays null.
			foreach (var kvp in AllScreens)
			{
				if (kvp.Key == CurrentScreenIdentifier)
				{
					screenTransitioner.ChangeScreen(kvp.Value, null);
					break;
				}
			}

			// Invites are processed only once screens exist, since an accepted invite switches
			// screens through Data.NextScreenIdentifier.
			NetworkSession.ProcessInvites();
		}

		public IScreen GetScreenByIdentifier(ScreenIdentifier screenIdentifier)
		{
			IScreen screen = null;
			// Returns null instead of throwing for an unknown identifier or before BeginRun.
			// Window_ClientSizeChanged relies on this through ?. when resizing.
			if (AllScreens != null && AllScreens.ContainsKey(screenIdentifier))
			{
				screen = AllScreens[screenIdentifier];
			}
			return screen;
		}

		void Window_ClientSizeChanged(object sender, EventArgs e)
		{
			Logger.log(LogLevel.INFO, "Beginning resize game window");
			// Fullscreen takes the display mode size and windowed mode takes the client area, so
			// the back buffer follows what is visible.
			if (GraphicsDevice.PresentationParameters.IsFullScreen)
			{
				graphics.PreferredBackBufferWidth = GraphicsDevice.Adapter.CurrentDisplayMode.Width;
				graphics.PreferredBackBufferHeight = GraphicsDevice.Adapter.CurrentDisplayMode.Height;
			}
			else
			{
				graphics.PreferredBackBufferWidth = Window.ClientBounds.Width;
				graphics.PreferredBackBufferHeight = Window.ClientBounds.Height;
			}

			// MonoGame raises ClientSizeChanged again from ApplyChanges; don't handle our own change.
			Window.ClientSizeChanged -= Window_ClientSizeChanged;
			graphics.ApplyChanges();
			Window.ClientSizeChanged += Window_ClientSizeChanged;
			// GameBase resizes before the current screen, which may still be null before BeginRun.
			GameBase.Resize();
			GetScreenByIdentifier(CurrentScreenIdentifier)?.Resize();

			Logger.log(LogLevel.INFO, "Finished resize game window");
		}

		protected override void Draw(GameTime gameTime)
		{
			if (firstDraw)
			{
				Logger.log(LogLevel.INFO, "Beginning first draw call");
			}

			// The pick buffer is only cleared to black here; drawing into it happens elsewhere.
			graphics.GraphicsDevice.SetRenderTarget(GameBase.PickBuffer);
			graphics.GraphicsDevice.Clear(Color.Black);

			graphics.GraphicsDevice.SetRenderTarget(GameBase.ScreenBuffer);
			graphics.GraphicsDevice.Clear(Color.Green);
			screenTransitioner.Draw(gameTime, batch);

			DebugRenderer.RenderTitleSafe();
			if (GameBase.Cursor != null)
				GameBase.Cursor.Draw(batch);

			// base.Draw draws the game components while ScreenBuffer is still the render target,
			// so they are composited with the screens before scaling.
			base.Draw(gameTime);
			// Back on the back buffer, the black clear becomes the letterbox bars around the
			// scaled image.
			graphics.GraphicsDevice.SetRenderTarget(null);
			graphics.GraphicsDevice.Clear(Color.Black);
			RenderTarget2D renderThis = GameBase.ScreenBuffer;
			var kState = Keyboard.GetState();
			// Holding M shows the pick buffer in place of the scene.
			if (kState.IsKeyDown(Keys.M))
			{
				renderThis = GameBase.PickBuffer;
			}

			float RenderScale = 1.0f;
			Vector2 RenderOffset = GetRenderOffset(renderThis, out RenderScale);

			// Opaque blending copies the buffer as is, at the offset and uniform scale from
			// GetRenderOffset.
			batch.Begin(SpriteSortMode.Immediate, BlendState.Opaque);
			batch.Draw(renderThis, new Vector2(RenderOffset.X, RenderOffset.Y), null, Color.White, 0.0f, Vector2.Zero, RenderScale, SpriteEffects.None, 0.0f);
			batch.End();
			if (firstDraw)
			{
				Logger.log(LogLevel.INFO, "Finished first draw call");
				firstDraw = false;
			}
		}

		public Vector2 CursorPositionToViewportPosition(Vector2 CursorPosition)
		{
			//And this is how we get our viewport cursor position... by scaling our new render target back to the backbuffer's size.
			CursorPosition.X = CursorPosition.X * ((float)GraphicsDevice.PresentationParameters.BackBufferWidth / (float)GameBase.PickBuffer.Width);
			// Each axis is scaled by back buffer size over pick buffer size, so a 1920-wide back
			// buffer with a 1280-wide pick buffer turns x = 640 into 960. Unlike
			// TranslateCursorPosition, no letterbox offset is removed.
			CursorPosition.Y = CursorPosition.Y * ((float)GraphicsDevice.PresentationParameters.BackBufferHeight / (float)GameBase.PickBuffer.Height);

			return CursorPosition;
		}

		public Vector2 TranslateCursorPosition(MouseState MouseState)
		{
			float RenderScale = 1.0f;
			Vector2 RenderOffset = GetRenderOffset(GameBase.PickBuffer, out RenderScale);

			// Reverses the Draw mapping by removing the letterbox offset and then dividing by the
			// scale. With scale 1.5 and a vertical offset of 60, mouse (960, 600) maps to (640,
			// 360) in pick-buffer pixels.
			return (new Vector2(MouseState.X - RenderOffset.X, MouseState.Y - RenderOffset.Y)) / RenderScale;
		}

		Vector2 GetRenderOffset(RenderTarget2D render, out float RenderScale)
		{
			//calculate vertical and horizontal letterbox
			float Horz_Fit = (float)GraphicsDevice.PresentationParameters.BackBufferWidth / (float)render.Width;
			float Vert_Fit = (float)GraphicsDevice.PresentationParameters.BackBufferHeight / (float)render.Height;

			// The smaller fit keeps the whole buffer visible with its aspect preserved. Example: a
			// 1280x720 buffer on a 1920x1200 back buffer gives fits of 1.5 and ≈1.67, so the scale
			// is 1.5.
			RenderScale = Math.Min(Horz_Fit, Vert_Fit);

			// The offsets centre the scaled image. In that example they come out as round((1920 −
			// 1920) / 2) = 0 and round((1200 − 1080) / 2) = 60.
			int HorizontalOffset = (int)Math.Round((GraphicsDevice.PresentationParameters.BackBufferWidth - (render.Width * RenderScale)) / 2.0f);
			int VerticalOffset = (int)Math.Round((GraphicsDevice.PresentationParameters.BackBufferHeight - (render.Height * RenderScale)) / 2.0f);

			return new Vector2(HorizontalOffset, VerticalOffset);
		}

		public bool IsFullscreen
		{
			get { return GraphicsDevice.PresentationParameters.IsFullScreen; }
		}

		protected override void Update(GameTime gameTime)
		{

			// The controller updates first each frame, before hotkeys, screen switching and
			// components, and it is passed null rather than gameTime.
			Controller.Update(null);

			if (firstUpdate)
			{
				Logger.log(LogLevel.INFO, "Starting first update call");
			}

			// Key checks read whatever InputHelper captured in its last update, which ran inside
			// base.Update on the previous frame.
			if (InputHelper.WasKeyPressed(Keys.F11))
				ToggleFullScreen();

			if (InputHelper.WasKeyPressed(Keys.F))
				GameBase.UseFXAA = !GameBase.UseFXAA;

			RumbleManager.Update(gameTime);

			#region Cross Screen Stuff
			// A switch happens only when the data names a screen other than None and other than
			// the current one. After ActivateScreen the two identifiers match, so the switch is
			// not repeated on later frames.
			if (Data.NextScreenIdentifier != ScreenIdentifier.None)
			{
				if (Data.NextScreenIdentifier != CurrentScreenIdentifier)
				{
					Logger.log(LogLevel.INFO, "Switching to screen: " + Data.NextScreenIdentifier.ToString());
					ChangeActiveScreen();
				}
			}
			#endregion

			// The transitioner is updated after any switch requested above has been handed to it.
			screenTransitioner.Update(gameTime);

			Steamworks.Steam.Update();

			base.Update(gameTime);

			if (firstUpdate)
			{
				Logger.log(LogLevel.INFO, "Finished first update call");
				firstUpdate = false;
			}
		}

		public void NetworkSession_InviteAccepted(object sender, InviteAcceptedEventArgs inviteAcceptedArgs)
		{
			// If we are already in a session, dispose of it.
			if (Controller.GameData.NetworkSession != null)
			{
				// Any existing session is disposed and cleared first, so if JoinInvited throws,
				// NetworkSession stays null.
				Controller.GameData.NetworkSession.Dispose();
				Controller.GameData.NetworkSession = null;
			}

			// Now try to join the new session.
			try
			{
				// Events are hooked only after the new session is stored in GameData. The screen
				// change itself happens on the next Update, through NextScreenIdentifier.
				Controller.GameData.NetworkSession =
					NetworkSession.JoinInvited(1);

				// Hook events
				Controller.HookNetworkSessionEvents();

				// Go to the lobby.
				Data.NextScreenIdentifier = ScreenIdentifier.OnlineMultiplayerLobby;
			}
			catch
			{
				// Most likely the join failed because we weren't able to find the given session (it's old.)
				MessageBoxUtil.Notify("Unable to join game in progress.\n\nPlease tease the host mercilessly for starting without you.");

				// Go to the network main.
				Data.NextScreenIdentifier = ScreenIdentifier.OnlineMultiplayerMainMenu;
			}
		}

		public void ChangeActiveScreen()
		{
			if (CurrentScreenIdentifier != Data.NextScreenIdentifier)
			{
				// Exit is never looked up in AllScreens; Game.Exit leads to OnExiting instead.
				if (Data.NextScreenIdentifier == ScreenIdentifier.Exit)
				{
					Exit(); // because the Game.Exit() method triggers Dispose() and Shutdown() in the XNA Framework,
					// I don't need to call those here.
					return;
				}
				ActivateScreen(Data.NextScreenIdentifier);
			}
		}

		public void ActivateScreen(ScreenIdentifier screenIdentifierToActivate)
		{
			// Activate requested screen's music..

			var screenToActivate = AllScreens[screenIdentifierToActivate];

			Assert.NotNull(screenToActivate, "Trying to activate the screen for state " + screenIdentifierToActivate + " but there is no screen for that state!");

			var currentScreen = AllScreens[CurrentScreenIdentifier];
			// When both screens name the same background music, the song object passes to the new
			// screen and the old screen's reference is cleared, so only one screen holds the
			// shared track.
			if (currentScreen != null && currentScreen.GetBackgroundMusicName() == screenToActivate.GetBackgroundMusicName())
			{
				var backgroundMusic = currentScreen.GetBackgroundMusic();
				screenToActivate.TakeOverPlayingSong(backgroundMusic);
				currentScreen.ClearBackgroundMusic();
			}

			// Data learns of the new screen before the transition starts.
			Data.SetActiveScreen(screenToActivate);

			//if either transition is null, it means the game doesn't define a transition between these two screens..
			//this is OK!  because we still trigger the second screen's OnActivation method... null means vicaarious transition.
			screenTransitioner.ChangeScreen(screenToActivate, Controller.GetTransition(CurrentScreenIdentifier, screenIdentifierToActivate));

			// Updated last, because GetTransition above needs the outgoing identifier.
			CurrentScreenIdentifier = screenIdentifierToActivate;
		}

		protected override void OnExiting(object sender, ExitingEventArgs args)
		{

			//tell controller to get highscores, etc.
			if (Controller != null)
			{
				// Tells the controller whether the game ended normally (IsGameOver) or was
				// aborted, before screens and Steam shut down.
				if (!Controller.GameData.IsGameOver)
				{
					Controller.GameHasAborted();
				}
				else
				{
					Controller.GameHasEnded(true);
				}
			}

			//make sure to stop all vibration.
			RumbleManager.StopAll();

			//tell the game's screens that we're going to shutdown...
			if (AllScreens != null)
			{
				foreach (IScreen eachScreen in AllScreens.Values)
				{
					// Every screen in the map is shut down, not only the current one.
					eachScreen.Shutdown();
				}
			}

			Logger.log(LogLevel.INFO, "Exiting.");
			// The final log line is written before Logger.close. Steam shuts down after that, and
			// base.OnExiting runs last.
			Logger.close();
			Steamworks.Steam.Shutdown();
			base.OnExiting(sender, args);

		}

		public void ToggleFullScreen()
		{
			PresentationParameters pp = graphics.GraphicsDevice.PresentationParameters;
			if (pp.IsFullScreen)
			{
				// Leaving fullscreen restores the width saved on entry and derives the height at
				// 16:9, so a 1600-wide window returns as 1600x900. The saved height is not used.
				graphics.PreferredBackBufferWidth = previousRectangle.Width;
				graphics.PreferredBackBufferHeight = (int)Math.Round(previousRectangle.Width / 16.0f * 9.0f);
				graphics.IsFullScreen = false;
			}
			else
			{
				// The window bounds are captured before switching so that the width can be
				// restored later.
				previousRectangle = Window.ClientBounds;
				graphics.IsFullScreen = true;
			}
			// The resize handler stays attached here, so Window_ClientSizeChanged handles the size
			// change and resizes GameBase and the current screen.
			graphics.ApplyChanges();
		}

		private Rectangle previousRectangle;
	}
}
