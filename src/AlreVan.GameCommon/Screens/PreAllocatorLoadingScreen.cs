using System;
using System.Threading;
using AlreVan.GameCommon.FakeNunit;
using Microsoft.Xna.Framework;

namespace AlreVan.GameCommon.Screens
{
	/// <summary>
	/// Loading screen which runs an allocation delegate in a separate thread while showing a progress bar.
	/// Note that this allocation is never TRIED to be Disposed and removed from the GameComponents, so this
	/// cannot be called more than once.
	/// </summary>
	public class PreAllocatorLoadingScreen<TGameData,TGameSettings,TPlayerData> : Screen<TGameData,TGameSettings,TPlayerData>
		where TGameData     : IGameData<TGameSettings,TPlayerData>, new()
		where TGameSettings : IGameSettings, new()
		where TPlayerData   : IPlayerData, new()
	{
		/// <summary>
		/// DELEGATE function declaration for SPECIFICALLY the allocation of  objects.
		/// </summary>
		public delegate void AllocateObjects(
			PreAllocatorLoadingScreen<TGameData,TGameSettings,TPlayerData> loadingScreen);

		//----------------------------------------------------------------------------------
		// Member Variables Below
		//----------------------------------------------------------------------------------
		#region Member Variables

		private const int DEFAULT_PROGRESS_BAR_HEIGHT = 50;

		bool hasStartedThread = false;
		Thread PreAllocatorThread;

		private bool                 _allocationIsComplete;
		private AllocateObjects      _allocationDelegate;
		private ScreenIdentifier     _nextScreenIdentifier;
		public ProgressBarView ProgressBarView;
		public readonly object AllocationIsComplete_Locker = new object();
		public readonly object Percent_Locker = new object();

		#endregion

		//----------------------------------------------------------------------------------
		// Properties Below (GET and SET methods and properties)
		//----------------------------------------------------------------------------------
		#region Properties

		public bool AllocationIsComplete
		{
			get
			{
				// This flag is read on the update thread and can be set through the screen passed
				// to the delegate on the allocation thread.
				lock( AllocationIsComplete_Locker )
					return _allocationIsComplete;
			}
			set
			{
				lock( AllocationIsComplete_Locker )
					_allocationIsComplete = value;
			}
		}
		public int PercentAllocated
		{
			get
			{
				// The percent is written from the allocation thread while the bar is read on the
				// game thread.
				lock( Percent_Locker )
					return ProgressBarView.Percent;
			}
			set
			{
				lock( Percent_Locker )
					ProgressBarView.Percent = value;
			}
		}
		
		#endregion

		//----------------------------------------------------------------------------------
		// Constructor(s) and Destructor Below
		//----------------------------------------------------------------------------------
		#region Constructor / Destructor

		public PreAllocatorLoadingScreen(
			Game<TGameData,TGameSettings,TPlayerData> game,
			string backgroundImage,
			string backgroundMusic,
			ScreenIdentifier nextScreenIdentifier,
			AllocateObjects allocationDelegate)
			: base(game,backgroundMusic)
		{
			this._nextScreenIdentifier = nextScreenIdentifier;
			this._allocationDelegate = allocationDelegate;

			// The bar is half the target width and centered. For a 1280×720 target it is 640 wide
			// at x = 320, y = (720 - 50) / 2 = 335.
			int barWidth = (int)Math.Floor( (double)( GameBase.TargetScreenSize.Width / 2f ) );
			ProgressBarView = new ProgressBarView(
				new Rectangle(
					(int)Math.Floor( ( GameBase.TargetScreenSize.Width - barWidth )              / 2.0 ),
					(int)Math.Floor( ( GameBase.TargetScreenSize.Height - DEFAULT_PROGRESS_BAR_HEIGHT ) / 2.0 ),
					barWidth,
					DEFAULT_PROGRESS_BAR_HEIGHT
			)	);
			ProgressBarView.BackgroundColor = Color.DarkGray;

			BackgroundLayer.AddView( new SimpleTextureView( "Textures/loading_screen" ) );
			ForegroundLayer.AddView( ProgressBarView );
		}

		#endregion

		//----------------------------------------------------------------------------------
		// Member Functions Below
		//----------------------------------------------------------------------------------
		#region Update and Draw Methods

		/// <summary>
		/// Launches the PreAllocation thread BEFORE ANYTHING ELSE HAPPENS, then moves on to the
		/// next screen once the allocation is complete.
		/// </summary>
		/// <param name="gameTime"></param>
		public override void UpdateInternal( GameTime gameTime )
		{
			base.UpdateInternal( gameTime );
			// The first update starts the thread. Later updates poll the flag, and once it is set
			// they write NextScreenIdentifier on every update.
			if( ! hasStartedThread )
				KickOffPreAllocationThread();
			else if( AllocationIsComplete )
			{
				TGameData data = Game.Data;
				data.NextScreenIdentifier = _nextScreenIdentifier;
			}
		}

		/// <summary>
		/// Launches the PreAllocation thread BEFORE ANYTHING ELSE HAPPENS
		/// </summary>
		public void KickOffPreAllocationThread()
		{
			// hasStartedThread is only set after Start, and this assert is the only guard against
			// a second thread.
			Assert.False( hasStartedThread, "Do NOT call PreAllocatorLoadingScreen.KickOffPreAllocationThread() more than once per program execution. It's not written to handle race-conditions." );
			PreAllocatorThread = new Thread( RunAllocationDelegate );
			PreAllocatorThread.Name = "PreAllocations";
			// A background thread does not keep the process alive on exit.
			PreAllocatorThread.IsBackground = true;
			PreAllocatorThread.Start();
			hasStartedThread = true;
		}

		/// <summary>
		/// After finishing, signals cross-thread that it is safe to load content.
		/// </summary>
		private void RunAllocationDelegate()
		{
			Assert.NotNull( this._allocationDelegate, "Must pass in a valid delegate to PreAllocatorBeginScreen. This should be a method which pre-allocates a ton of objects for later use." );
			// Loading the components fills the first half of the bar, 0 to 50%. With 4 components
			// it reads 12, 25, 37, then 50 (integer division). With no components the loop never
			// runs, so count*2 is never divided by zero.
			int count = Game.Components.Count;
			int index = 0;
			foreach( GameComponent component in Game.Components )
			{
				if( component is ILoadDuringLoadingScreen )
					((ILoadDuringLoadingScreen)component).LoadContent_DuringLoadingScreen();
				index++;
				PercentAllocated = (index * 100) / (count*2);
			}
			// The delegate runs on this worker thread, not the game thread. It is handed the
			// screen so it can report the remaining progress.
			_allocationDelegate( this );
			// This is set only after the delegate returns. If the delegate throws, it is never
			// set.
			GameBase.SafeToLoadContent = true;
		}

		#endregion
	}
}
