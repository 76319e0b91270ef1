/*
 * Wraps a native Steamworks library behind one static Steam class. Extern declarations call into
 * the native DLL, nested static classes group those calls by area, and managed methods add small
 * conveniences on top of them. Initialize hands a set of static delegate fields to the native
 * side. The native library later invokes them during RunCallbacks, which Update drives, and the
 * handlers turn raw values into event args and raise the public events. When client initialization
 * fails the class switches to DRM-free mode, where several user queries return fixed fallback
 * values instead of calling native code. Leaderboards are resolved one name at a time through
 * FindLeaderboard and the initialized callback, handles are stored in a shared list, and scores
 * submitted before a handle exists wait in a queue that Update drains.
 */
using System;
using System.Collections.Generic;
using System.Net;

namespace Steamworks
{
	/// <summary>
	/// Methods for accessing information about the local Steam user.
	/// </summary>
	public static class Steam
	{
		#region IMPORTS

		/// <summary>
		/// Every DllImport in this class and its nested classes names this constant, so the native
		/// binary's file name is set here alone.
		/// </summary>
		const string nativeLibName = "SteamworksNative.dll";
		#endregion
		#region Functions

		/// <summary>
		/// Delegates are passed positionally, so this parameter order must match the native
		/// Initialize signature exactly. Swapping two arguments of the same delegate type would
		/// route events to the wrong handler. The I1 return marshal reads a one-byte C++ bool.
		/// </summary>
		[System.Runtime.InteropServices.DllImport(nativeLibName, EntryPoint = "Initialize", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
		[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I1)]
		static extern bool INTERNAL_Initialize(
			ManagedOverlayStatusChangeDelegate overlayStatusChange,
			ManagedUserStatsReceivedDelegate userStatsReceived,
			ManagedGlobalStatsReceivedDelegate globalStatsReceived,
			ManagedUserStatsStoredDelegate userStatsStored,
			ManagedTextInputDismissedDelegate textInputDismissed,
			ManagedLeaderboardFoundDelegate leaderboardFound,
			ManagedLeaderboardInitializedDelegate leaderboardInitialized,
			ManagedLeaderboardFriendScoreDownloadedDelegate leaderboardFriendScoreDownloaded,
			ManagedLeaderboardCompletedFriendScoreDownloadDelegate leaderboardCompletedFriendScoreDownload,
			ManagedLobbyMatchListDelegate lobbyMatchList,
			ManagedLobbyCreatedDelegate lobbyCreated,
			ManagedLobbyEnteredDelegate lobbyEntered,
			ManagedLobbyChatUpdatedDelegate lobbyChatUpdated,
			ManagedLobbyDataUpdatedDelegate lobbyDataUpdated,
			ManagedLobbyGameCreatedDelegate lobbyGameCreated,
			ManagedServersConnectedDelegate serversConnected,
			ManagedServersDisconnectedDelegate serversDisconnected,
			ManagedServersConnectFailureDelegate serversConnectFailure,
			ManagedP2PSessionConnectFailDelegate p2pSessionConnectFail,
			ManagedP2PSessionRequestDelegate p2pSessionRequest,
			ManagedServerRespondedDelegate serverResponded,
			ManagedServerFailedToRespondDelegate serverFailedToRespond,
			ManagedRefreshCompleteDelegate refreshCompleted,
			ManagedGameJoinRequestDelegate gameJoinRequest,
			ManagedDlcInstalledDelegate dlcInstalled);


		/// <summary>
		/// The comment goes out as an ANSI LPStr. Strings coming back from native code are decoded
		/// as UTF-8 by PtrToStringUTF8 instead.
		/// </summary>
		[System.Runtime.InteropServices.DllImport(nativeLibName, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
		public static extern void SetMiniDumpComment([System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPStr)] string comment);

		/// <summary>
		/// Both the exception code and the raw exception pointer are passed through unchanged, so
		/// the caller must supply a pointer that is valid for the native side.
		/// </summary>
		[System.Runtime.InteropServices.DllImport(nativeLibName, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
		public static extern void WriteMiniDump(Int32 nExceptionCode, IntPtr exceptionPtr);


		[System.Runtime.InteropServices.DllImport(nativeLibName, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
		public static extern UInt32 GetAppID();
		

		[System.Runtime.InteropServices.DllImport(nativeLibName, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
		public static extern void ActivateFriendsOverlay();

		[System.Runtime.InteropServices.DllImport(nativeLibName, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
		public static extern void ActivateStatsOverlay();

		/// <summary>
		/// Takes a full 64-bit id, unlike the 32-bit friend ids used by the name and avatar calls
		/// below.
		/// </summary>
		[System.Runtime.InteropServices.DllImport(nativeLibName, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
		public static extern void ActivateGameOverlayInviteDialog(ulong steamId);

		[System.Runtime.InteropServices.DllImport(nativeLibName, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
		public static extern void ActivateGameOverlayToUser([System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPStr)] string pchDialog, ulong steamId);

		[System.Runtime.InteropServices.DllImport(nativeLibName, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
		public static extern void OpenFullGameStorePage(UInt32 appID);
		
		/// <summary>
		/// Receives a complete URL assembled by ShowGlobalLeaderboard, not a leaderboard handle.
		/// </summary>
		[System.Runtime.InteropServices.DllImport(nativeLibName, EntryPoint = "ShowGlobalLeaderboard", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
		static extern void INTERNAL_ShowGlobalLeaderboard([System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPStr)] string URL);

		/// <summary>
		/// Writes friend score entries into the caller's array. OnLeaderboardFriendScoreReceived
		/// reads the array as flat triples of handle, score and friend id, so the array must be
		/// large enough for what the native side writes.
		/// </summary>
		[System.Runtime.InteropServices.DllImport(nativeLibName, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
		static extern void FillFriendResults(UInt64[] resultArray, Int32 numEntries);
		
				
		/// <summary>
		/// Public, but it bypasses the DRM-free check that IsOverlayEnabled applies before calling
		/// it.
		/// </summary>
		[System.Runtime.InteropServices.DllImport(nativeLibName, EntryPoint = "IsOverlayEnabled", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
		[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I1)]
		public static extern bool INTERNAL_IsOverlayEnabled();

		/// <summary>
		/// Returns as soon as the input panel is requested. The typed text arrives later through
		/// OnTextInputDismissed and SteamTextInputDismissedEvent, and charMax bounds its length.
		/// </summary>
		[System.Runtime.InteropServices.DllImport(nativeLibName, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
		[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I1)]
		public static extern bool ShowGamepadTextInput(bool passwordMode, bool multipleLines, [System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPStr)] string description, UInt32 charMax);
		
		
		/// <summary>
		/// Dispatches pending native callbacks into the delegates registered by Initialize. It is
		/// private and reached through Update, so every client event handler runs on whichever
		/// thread calls Update.
		/// </summary>
		[System.Runtime.InteropServices.DllImport(nativeLibName, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
		static extern void RunCallbacks();
		
		
		/// <summary>
		/// Public raw call that skips the DRM-free fallback. GetUserAccountID is the guarded
		/// version.
		/// </summary>
		[System.Runtime.InteropServices.DllImport(nativeLibName, EntryPoint = "GetUserAccountID", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
		public static extern UInt32 INTERNAL_GetUserAccountID();

		/// <summary>
		/// Returns a native string pointer that GetFriendNameByID decodes. Friend ids here are
		/// 32-bit, the same width GetUserAccountID returns.
		/// </summary>
		[System.Runtime.InteropServices.DllImport(nativeLibName, EntryPoint = "GetFriendNameByID", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
		static extern IntPtr INTERNAL_GetFriendNameByID(UInt32 friendSteamID);

		[System.Runtime.InteropServices.DllImport(nativeLibName, EntryPoint = "GetPlayersName", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
		static extern IntPtr INTERNAL_GetPlayersName();
		
		/// <summary>
		/// Sizes the array built by GetFriendArray. Valid indexes for GetFriendByIndex run from 0
		/// to this count minus one.
		/// </summary>
		[System.Runtime.InteropServices.DllImport(nativeLibName, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
		public static extern UInt32 GetFriendCount();

		[System.Runtime.InteropServices.DllImport(nativeLibName, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
		static extern UInt32 GetFriendByIndex(Int32 index);
		
		
		/// <summary>
		/// Returns an image handle for use with GetImageSize and GetImageRGBA. The public
		/// GetSmallFriendAvatar wrapper replaces it with a sentinel in DRM-free mode.
		/// </summary>
		[System.Runtime.InteropServices.DllImport(nativeLibName, EntryPoint = "GetSmallFriendAvatar", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
		public static extern UInt32 INTERNAL_GetSmallFriendAvatar(UInt32 friendSteamID);
		
		[System.Runtime.InteropServices.DllImport(nativeLibName, EntryPoint = "GetMediumFriendAvatar", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
		public static extern UInt32 INTERNAL_GetMediumFriendAvatar(UInt32 friendSteamID);
		
		[System.Runtime.InteropServices.DllImport(nativeLibName, EntryPoint = "GetLargeFriendAvatar", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
		public static extern UInt32 INTERNAL_GetLargeFriendAvatar(UInt32 friendSteamID);
		
		/// <summary>
		/// The width and height come back as 4-byte outs and are meant to size the buffer passed to
		/// GetImageRGBA.
		/// </summary>
		[System.Runtime.InteropServices.DllImport(nativeLibName, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
		[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I1)]
		public static extern bool GetImageSize(UInt32 iImage, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I4)] out UInt32 pnWidth, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I4)] out UInt32 pnHeight);

		/// <summary>
		/// RGBA uses 4 bytes per pixel, so nDestBufferSize should be width × height × 4. For
		/// example, a 32 × 32 image needs 4096 bytes, and pubDest must be at least that long.
		/// </summary>
		[System.Runtime.InteropServices.DllImport(nativeLibName, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
		[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I1)]
		public static extern bool GetImageRGBA(UInt32 iImage, Byte[] pubDest, UInt32 nDestBufferSize);

		[System.Runtime.InteropServices.DllImport(nativeLibName, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
		public static extern void Shutdown();

		[System.Runtime.InteropServices.DllImport(nativeLibName, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
		public static extern Int64 GetNextRequestID();
		#endregion
		#region INTERNAL

		/// <summary>
		/// Each native callback is held in a static field initialised from its handler. That keeps
		/// the delegate reachable, so the garbage collector cannot reclaim it while native code
		/// still holds its function pointer. A method group passed straight to INTERNAL_Initialize
		/// would create a temporary delegate with no such root.
		/// </summary>
		static ManagedOverlayStatusChangeDelegate INTERNAL_overlayStatusChanged = OnOverlayStatusChange;

		static ManagedUserStatsReceivedDelegate INTERNAL_userStatsReceived = OnUserStatsReceived;

		static ManagedGlobalStatsReceivedDelegate INTERNAL_globalStatsReceived = OnGlobalStatsReceived;

		static ManagedUserStatsStoredDelegate INTERNAL_userStatsStored = OnUserStatsStored;

		static ManagedTextInputDismissedDelegate INTERNAL_textInputDismissed = OnTextInputDismissed;

		static ManagedLeaderboardFoundDelegate INTERNAL_leaderboardFound = OnLeaderboardFound;

		static ManagedLeaderboardInitializedDelegate INTERNAL_leaderboardInitialized = OnLeaderboardInitialized;

		/// <summary>
		/// Fires once per batch of downloaded friend scores. The next field fires when the whole
		/// download has finished.
		/// </summary>
		static ManagedLeaderboardFriendScoreDownloadedDelegate INTERNAL_leadboardFriendScoreDownloaded = OnLeaderboardFriendScoreReceived;

		static ManagedLeaderboardCompletedFriendScoreDownloadDelegate INTERNAL_leaderboardFriendScoreDownload = OnLeaderboardCompletedDownload;

		/// <summary>
		/// Receives only the match count. Lobby ids are then fetched one by one with
		/// Matchmaking.GetLobbyByIndex.
		/// </summary>
		static ManagedLobbyMatchListDelegate INTERNAL_lobbyMatchList = OnLobbyMatchList;

		static ManagedLobbyCreatedDelegate INTERNAL_lobbyCreated = OnLobbyCreated;

		static ManagedLobbyEnteredDelegate INTERNAL_lobbyEntered = OnLobbyEntered;

		static ManagedLobbyChatUpdatedDelegate INTERNAL_lobbyChatUpdated = OnLobbyChatUpdated;
		
		static ManagedLobbyDataUpdatedDelegate INTERNAL_lobbyDataUpdated = OnLobbyDataUpdated;

		static ManagedLobbyGameCreatedDelegate INTERNAL_lobbyGameCreated = OnLobbyGameCreated;

		static ManagedServersConnectedDelegate INTERNAL_serversConnected = OnServersConnected;

		static ManagedServersDisconnectedDelegate INTERNAL_serversDisconnected = OnServersDisconnected;

		static ManagedServersConnectFailureDelegate INTERNAL_serversConnectFailure = OnServersConnectFailure;

		static ManagedP2PSessionConnectFailDelegate INTERNAL_p2pSessionConnectFail = OnP2PSessionConnectFail;

		static ManagedP2PSessionRequestDelegate INTERNAL_p2pSessionRequest = OnP2PSessionRequest;

		static ManagedServerRespondedDelegate INTERNAL_serverResponded = OnServerResponded;

		static ManagedServerFailedToRespondDelegate INTERNAL_serverFailedToRespond = OnServerFailedToRespond;

		static ManagedRefreshCompleteDelegate INTERNAL_refreshComplete = OnRefreshComplete;

		/// <summary>
		/// Raised when a friend asks to join. Its handler also records the lobby id in
		/// LastLobbyInvite.
		/// </summary>
		static ManagedGameJoinRequestDelegate INTERNAL_gameJoinRequest = OnGameJoinRequest;

		static ManagedDlcInstalledDelegate INTERNAL_dlcInstalled = OnDlcInstalled;

		/*===============================*/
		// GAME SERVER
		static ManagedServersConnectedDelegate INTERNAL_serversConnected_Server = OnServersConnected_Server;

		/// <summary>
		/// The _Server fields reuse the client delegate types but point at separate handlers.
		/// Game-server connection and P2P callbacks therefore raise the SteamGameServer_ events and
		/// never the client events.
		/// </summary>
		static ManagedServersDisconnectedDelegate INTERNAL_serversDisconnected_Server = OnServersDisconnected_Server;

		static ManagedServersConnectFailureDelegate INTERNAL_serversConnectFailure_Server = OnServersConnectFailure_Server;

		/// <summary>
		/// The policy response and ticket validation callbacks exist only on the game-server side
		/// and are passed to SGS_Init, not to the client Initialize.
		/// </summary>
		static ManagedPolicyResponseDelegate INTERNAL_policyResponse = OnPolicyResponse;

		static ManagedValidateAuthTicketResponseDelegate INTERNAL_validateAuthTicketResponse = OnValidateAuthTicketResponse;

		static ManagedP2PSessionConnectFailDelegate INTERNAL_p2pSessionConnectFail_Server = OnP2PSessionConnectFail_Server;

		static ManagedP2PSessionRequestDelegate INTERNAL_p2pSessionRequest_Server = OnP2PSessionRequest_Server;


		/// <summary>
		/// These private delegate types describe the native callback signatures. Parameters are
		/// primitives or raw pointers, and 64-bit ids arrive as ulong for the handlers to wrap in
		/// CSteamID.
		/// </summary>
		private delegate void ManagedOverlayStatusChangeDelegate( bool isActive);
		
		private delegate void ManagedUserStatsReceivedDelegate( ulong gameId, int resultCode, uint steamUserId );

		private delegate void ManagedGlobalStatsReceivedDelegate(ulong gameId, int resultCode);

		private delegate void ManagedUserStatsStoredDelegate( bool isSuccess );

		/// <summary>
		/// submittedText is a native UTF-8 pointer. OnTextInputDismissed decodes it only when
		/// submitted is true.
		/// </summary>
		private delegate void ManagedTextInputDismissedDelegate( bool submitted, IntPtr submittedText );
		
		/*================================*/
		// LEADERBOARDS
		private delegate void ManagedLeaderboardFoundDelegate();

		/// <summary>
		/// externID is the leaderboardInfoList index that ProcessNextLeaderboard handed to
		/// FindLeaderboard, echoed back with the resolved handle.
		/// </summary>
		private delegate void ManagedLeaderboardInitializedDelegate( int externID, ulong hndle );

		/// <summary>
		/// numEntries is forwarded to FillFriendResults to say how many entries the native side
		/// should copy out.
		/// </summary>
		private delegate void ManagedLeaderboardFriendScoreDownloadedDelegate( int numEntries );

		private delegate void ManagedLeaderboardCompletedFriendScoreDownloadDelegate();

		/*================================*/
		// LOBBIES
		private delegate void ManagedLobbyMatchListDelegate( UInt32 numLobbyMatches, bool bIOFailure );

		private delegate void ManagedLobbyCreatedDelegate( int resultCode, ulong steamLobbyId ); // use ulong for CSteamId since we can't marshal structs

		private delegate void ManagedLobbyEnteredDelegate( ulong steamLobbyId, UInt32 chatPermissions, bool chatIsBlocked, UInt32 eChatRoomEnterResponse );

		private delegate void ManagedLobbyChatUpdatedDelegate( ulong steamId_lobby, ulong steamId_userChanged, ulong steamId_makingChange, UInt32 chatMemberStateChange );

		private delegate void ManagedLobbyDataUpdatedDelegate( ulong steamId_lobby, ulong steamId_member, bool success );

		/// <summary>
		/// ip and port arrive as raw integers and are passed to LobbyGameCreatedEventArgs without
		/// conversion to an IPAddress.
		/// </summary>
		private delegate void ManagedLobbyGameCreatedDelegate( ulong steamId_lobby, UInt32 ip, UInt16 port, ulong steamId_gameServer );

		/*================================*/
		// CLIENT SERVERS
		private delegate void ManagedServersConnectedDelegate();

		private delegate void ManagedServersDisconnectedDelegate( int resultCode );

		private delegate void ManagedServersConnectFailureDelegate( int resultCode );

		private delegate void ManagedP2PSessionConnectFailDelegate( ulong steamId_remote, byte p2pSessionError );

		private delegate void ManagedP2PSessionRequestDelegate( ulong steamId_remote );

		/// <summary>
		/// hReq identifies the server-list request. Together with iServer it can be passed to
		/// MatchmakingServers.GetServerDetails.
		/// </summary>
		private delegate void ManagedServerRespondedDelegate( System.IntPtr hReq, int iServer );

		private delegate void ManagedServerFailedToRespondDelegate( System.IntPtr hReq, int iServer );

		/// <summary>
		/// responseCode is cast to EMatchMakingServerResponse by OnRefreshComplete.
		/// </summary>
		private delegate void ManagedRefreshCompleteDelegate( System.IntPtr hReq, UInt32 responseCode );

		private delegate void ManagedGameJoinRequestDelegate( ulong steamId_friend, ulong steamId_lobby );

		private delegate void ManagedDlcInstalledDelegate( UInt32 appId );

		/*==================================*/
		// GAME SERVERS
		private delegate void ManagedPolicyResponseDelegate( bool bSecure );

		/// <summary>
		/// authSessionResponse is cast to EAuthSessionResponse by OnValidateAuthTicketResponse.
		/// </summary>
		private delegate void ManagedValidateAuthTicketResponseDelegate( ulong steamId, UInt32 authSessionResponse );
		#endregion
		#region fileSystem
		/// <summary>
		/// Cloud-file access. Files are named by ANSI strings and data moves through byte arrays
		/// plus explicit counts.
		/// </summary>
		public static class FileSystem
		{
			#region INTERNAL
			/// <summary>
			/// Returns a native string pointer that GetUserDataFolder decodes.
			/// </summary>
			[System.Runtime.InteropServices.DllImport(nativeLibName, EntryPoint = "GetUserDataFolder", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
			static extern IntPtr INTERNAL_GetUserDataFolder();
			#endregion

			#region Functions
			[System.Runtime.InteropServices.DllImport(nativeLibName, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
			[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I1)]
			public static extern bool IsCloudEnabled();
			
			/// <summary>
			/// The returned size can be used to allocate the byte array for ReadFile before reading
			/// a file back.
			/// </summary>
			[System.Runtime.InteropServices.DllImport(nativeLibName, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
			public static extern Int32 GetFileSize([System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPStr)] string fileName);

			/// <summary>
			/// Writes the first byteCount bytes of pData, so byteCount must not exceed
			/// pData.Length.
			/// </summary>
			[System.Runtime.InteropServices.DllImport(nativeLibName, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
			[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I1)]
			public static extern bool WriteFile(
				[System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPStr)] string fileName,
				Byte[] pData,
				Int32 byteCount
			);

			/// <summary>
			/// The native side receives only the array and byteCount and writes into it, so pData
			/// must hold at least byteCount bytes. The return value is the number of bytes read.
			/// </summary>
			[System.Runtime.InteropServices.DllImport(nativeLibName, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
			public static extern Int32 ReadFile(
				[System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPStr)] string fileName,
				Byte[] pData,
				Int32 byteCount
			);

			[System.Runtime.InteropServices.DllImport(nativeLibName, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
			[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I1)]
			public static extern bool DeleteFile([System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPStr)] string fileName);

			/// <summary>
			/// Writes a fixed 13-byte test array to TestFile.dat and reports on the console whether
			/// WriteFile returned true.
			/// </summary>
			public static void DEVWriteFile()
			{
				Byte[] testData = new Byte[] { 0x66, 0x9A, 0x69, 0x62, 0x69, 0x74, 0x69, 0x6A, 0x69, 0x62, 0x69, 0x62, 0x6F };

				// The array's own length is passed, so the whole test array is written.
				if (WriteFile("TestFile.dat", testData, testData.Length))
				{
					Console.WriteLine("Test File Written");
				}
				else
				{
					Console.WriteLine("Test File NOT Written");
				}
			}

			public static String GetUserDataFolder()
			{
				// Yields an empty string when the native call returns a null pointer.
				return Steam.PtrToStringUTF8(INTERNAL_GetUserDataFolder());
			}
			#endregion
		}
		#endregion
		#region Stats
		/// <summary>
		/// Stats and achievement calls. Most are direct imports, and the two managed helpers route
		/// through the DRM-free check.
		/// </summary>
		public static class Stats
		{
			#region Functions
			/// <summary>
			/// Pushes changed stats. The outcome arrives through OnUserStatsStored, which raises
			/// either the success event or the failed event.
			/// </summary>
			[System.Runtime.InteropServices.DllImport(nativeLibName, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
			public static extern void CommitStats();

			[System.Runtime.InteropServices.DllImport(nativeLibName, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
			[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I1)]
			public static extern bool GetCurrentStats();

			/// <summary>
			/// Progress stats are read as Int32 and time stats as float. Each getter must match how
			/// the stat is defined, so pick the one for the stat's type.
			/// </summary>
			[System.Runtime.InteropServices.DllImport(nativeLibName, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
			public static extern Int32 GetProgressStat([System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPStr)] string statID);

			[System.Runtime.InteropServices.DllImport(nativeLibName, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
			public static extern float GetTimeStat([System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPStr)] string statID);

			/// <summary>
			/// Global stats have separate Int64 and double entry points. Both read values loaded by
			/// RequestGlobalStats, whose completion raises SteamGlobalStatsReceivedEvent.
			/// </summary>
			[System.Runtime.InteropServices.DllImport(nativeLibName, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
			public static extern Int64 GetGlobalStat([System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPStr)] string statID);

			[System.Runtime.InteropServices.DllImport(nativeLibName, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
			public static extern double GetGlobalStat_double([System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPStr)] string statID);

			[System.Runtime.InteropServices.DllImport(nativeLibName, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
			public static extern void SetProgressStat([System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPStr)] string statID, Int32 newValue);

			[System.Runtime.InteropServices.DllImport(nativeLibName, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
			public static extern void SetTimeStat([System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPStr)] string statID, float minutesPlayed);

			[System.Runtime.InteropServices.DllImport(nativeLibName, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
			public static extern void ResetStatsAndAchievements();

			[System.Runtime.InteropServices.DllImport(nativeLibName, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
			public static extern void UnlockAchievement([System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPStr)] string achivementID);

			/// <summary>
			/// Completion raises SteamUserStatsReceivedEvent with the result code and the user id.
			/// The id parameter is signed here but unsigned in GetUserAchievement.
			/// </summary>
			[System.Runtime.InteropServices.DllImport(nativeLibName, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
			public static extern void RequestUserStats(Int32 userAccountId);

			[System.Runtime.InteropServices.DllImport(nativeLibName, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
			public static extern void RequestGlobalStats();

			/// <summary>
			/// The EntryPoint binds this overload to a differently named native function, which
			/// lets both C# overloads share the name RequestGlobalStats.
			/// </summary>
			[System.Runtime.InteropServices.DllImport(nativeLibName, EntryPoint = "RequestGlobalStats_WithHistory", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
			public static extern void RequestGlobalStats(Int32 numDaysOfHistory);

			/// <summary>
			/// The return value reports whether the query itself succeeded. pbAchieved is
			/// marshalled as a 4-byte Win32 BOOL, while the return uses a single byte.
			/// </summary>
			[System.Runtime.InteropServices.DllImport(nativeLibName, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
			[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I1)]
			public static extern bool GetUserAchievement(
				UInt32 userAccountId,
				[System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPStr)] string achievementName,
				[System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Bool)] out bool pbAchieved
			);

			/// <summary>
			/// In DRM-free mode the native call is skipped and false is returned. Otherwise the
			/// result is the out flag alone, and the bool returned by GetUserAchievement is
			/// discarded.
			/// </summary>
			public static bool UserHasAchievement(UInt32 userAccountId, String achievementName)
			{
				bool pbAchieved = false;
				if (!Steam.IsDrmFreeMode)
				{
					GetUserAchievement(userAccountId, achievementName, out pbAchieved);
				}
				return pbAchieved;
			}

			public static bool HasEarnedAchievement(string achievementId)
			{
				// Uses the local user's id. In DRM-free mode GetUserAccountID gives the fallback
				// id, but UserHasAchievement returns false there anyway.
				return UserHasAchievement(Steam.GetUserAccountID(), achievementId);
			}
			#endregion
		}
		#endregion
		#region Leaderboards
		/// <summary>
		/// Keeps leaderboard state in static members shared with the Steam callback handlers.
		/// leaderboardInfoList holds the name, handle and friend scores for each board, and its
		/// index doubles as the externID in native lookups.
		/// </summary>
		public static class Leaderboards
		{
			#region IMPORTS

			/// <summary>
			/// Needs a resolved, nonzero handle. UpdateScore checks for one and queues the score
			/// when none exists yet.
			/// </summary>
			[System.Runtime.InteropServices.DllImport(nativeLibName, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
			static extern void UploadLeaderboardScore(ulong handle, Int32 score, bool forceUpdate);

			/// <summary>
			/// Results arrive in two stages: OnLeaderboardFriendScoreReceived adds entries, then
			/// OnLeaderboardCompletedDownload matches the board through lbHndle.
			/// </summary>
			[System.Runtime.InteropServices.DllImport(nativeLibName, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
			static extern void GetFriendLeaderboardScores(ulong handle);

			/// <summary>
			/// externID is echoed back to OnLeaderboardInitialized as the index where the handle
			/// should be stored.
			/// </summary>
			[System.Runtime.InteropServices.DllImport(nativeLibName, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
			static extern void FindLeaderboard([System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPStr)] string leaderboardName, int externID, bool initializingLeaderboard);
			#endregion

			#region FIELDS

			/// <summary>
			/// Holds the same list object the caller passed to BeginInitializeLeaderboards.
			/// ProcessNextLeaderboard calls Clear on it at the end of initialization, which empties
			/// the caller's list too.
			/// </summary>
			static List<LeaderboardInfo> leaderboardNameList;

			/// <summary>
			/// Created on first use by UpdateScore. It holds scores submitted while their
			/// leaderboard had no handle, and Update uploads them in order.
			/// </summary>
			static Queue<LeaderboardScore> scoreQueue;

			/// <summary>
			/// Position in leaderboardNameList. It starts at -1 so that the first
			/// ProcessNextLeaderboard increment lands on 0.
			/// </summary>
			static int currentLeaderboardIndex;

			/// <summary>
			/// Handle of the friend-score download in progress. A second
			/// DownloadFriendLeaderboardScores call overwrites it, so the completion callback can
			/// match only the latest request.
			/// </summary>
			public static ulong lbHndle;

			/// <summary>
			/// True from BeginInitializeLeaderboards until ProcessNextLeaderboard runs past the
			/// last name.
			/// </summary>
			public static bool initializingLeaderboards = false;
			#endregion

			#region PROPERTIES
			/// <summary>
			/// Created by the first BeginInitializeLeaderboards call. Entries are appended and no
			/// method here removes any, which keeps earlier indexes valid as externIDs.
			/// </summary>
			public static List<Leaderboard> leaderboardInfoList;

			public static List<LeaderboardRequestData> requestDataList;
			#endregion


			#region METHODS
			/// <summary>
			/// Adds one info entry for each requested name not already present, keeping existing
			/// entries with their handles and scores, and then starts the lookup chain. For
			/// example, with existing entries [A, B] and names [B, C], the list becomes [A, B, C]
			/// and lookups run for B with externID 1, then C with externID 2.
			/// </summary>
			public static void BeginInitializeLeaderboards(ref List<LeaderboardInfo> leaderboardNameList)
			{
				Leaderboards.leaderboardNameList = leaderboardNameList;
				bool listNull = true;

				int leaderboardToInitializeCount = Leaderboards.leaderboardNameList.Count;

				// The count is captured before the loop, so names added earlier in this same call
				// are not compared. A name repeated in the input list gets two entries.
				int leaderboardInfoCount = 0;

				if (Leaderboards.leaderboardInfoList == null)
				{
					Leaderboards.leaderboardInfoList = new List<Leaderboard>();
				}
				else
				{
					listNull = false;
					leaderboardInfoCount = Leaderboards.leaderboardInfoList.Count;
				}

				for (int i = 0; i < leaderboardToInitializeCount; i++)
				{
					bool createNew = true;
					if (!listNull)
					{
						for (int j = 0; j < leaderboardInfoCount; j++)
						{
							if (Leaderboards.leaderboardInfoList[j].leaderboardName == Leaderboards.leaderboardNameList[i].leaderboardName)
							{
								createNew = false;
							}
						}
					}

					if (createNew)
					{
						// A new entry copies the name, level number and campaign type. Its handle
						// stays at the default of 0 until OnLeaderboardInitialized stores the real
						// one.
						Leaderboard leaderboardForInitialize = new Leaderboard();
						leaderboardForInitialize.leaderboardName = Leaderboards.leaderboardNameList[i].leaderboardName;
						leaderboardForInitialize.levelNum = Leaderboards.leaderboardNameList[i].levelNum;
						leaderboardForInitialize.campaignType = Leaderboards.leaderboardNameList[i].campaignType;

						Leaderboards.leaderboardInfoList.Add(leaderboardForInitialize);
					}
				}

				// The flag and the index are set before the first lookup. With an empty name list,
				// ProcessNextLeaderboard finishes at once and raises the completion event before
				// this method returns.
				Leaderboards.initializingLeaderboards = true;
				currentLeaderboardIndex = -1;
				ProcessNextLeaderboard();
			}

			public static List<PlayerScoreInfo> GetLeaderboardScoreList(String leaderboardName)
			{
				// Assumes leaderboardInfoList already exists, which requires
				// BeginInitializeLeaderboards to have run first.
				int count = Leaderboards.leaderboardInfoList.Count;

				for (int i = 0; i < count; i++)
				{
					if (leaderboardInfoList[i].leaderboardName == leaderboardName)
					{
						// Returns the stored list object itself for the first matching name. It is
						// null if no friend score has been added for that board.
						return leaderboardInfoList[i].friendScoreList;
					}
				}

				// Returns null when no entry has the given name.
				return default(List<PlayerScoreInfo>);
			}

			// UPLOADING MEH CUSTOM LEADERBOARD SCORES
			public static void Update()
			{
				// Uploads at most one queued score per call, and only when the head entry's board
				// has a handle. Peek comes before Dequeue so the score stays queued until then.
				// Entries behind an unresolved head wait as well.
				if (scoreQueue != null && scoreQueue.Count > 0)
				{
					LeaderboardScore leaderboardScore = scoreQueue.Peek();
					ulong hLeaderboard = GetLeaderboardHandleByName(leaderboardScore.leaderboardName);

					if (hLeaderboard != 0)
					{
						leaderboardScore = scoreQueue.Dequeue();
						// The score was stored as ulong and is cast back to int. For example, -5
						// becomes the ulong 18446744073709551611 and converts back to -5 here.
						UpdateScore(leaderboardScore.leaderboardName, (int)leaderboardScore.score, leaderboardScore.forceUpdate);
					}
				}
			}

			/// <summary>
			/// externID must be a valid index into leaderboardInfoList. The entry is copied, given
			/// its handle, and stored back at the same index so the change reaches the list.
			/// </summary>
			public static void UpdateLeaderboardInfo(int externID, ulong hndle)
			{
				String leaderboardName = Leaderboards.leaderboardInfoList[externID].leaderboardName;
				Leaderboard leaderboardInfo = Leaderboards.leaderboardInfoList[externID];

				leaderboardInfo.leaderboardName = leaderboardName;
				leaderboardInfo.hndle = hndle;

				Leaderboards.leaderboardInfoList[externID] = leaderboardInfo;
			}

			/// <summary>
			/// Uploads immediately when the board has a handle. Otherwise the score is queued for
			/// Update to send once initialization supplies the handle.
			/// </summary>
			public static void UpdateScore(string leaderboardName, Int32 score, bool forceUpdate)
			{
				ulong leaderboardHndle = GetLeaderboardHandleByName(leaderboardName);
				if (leaderboardHndle != 0)
				{
					UploadLeaderboardScore(leaderboardHndle, score, forceUpdate);
				}
				else if (leaderboardHndle == 0)
				{
					LeaderboardScore leaderboardScore;
					leaderboardScore.leaderboardName = leaderboardName;
					// The int is widened to ulong without checking, and Update narrows it back to
					// int. The value therefore survives the round trip, negative values included.
					leaderboardScore.score = (ulong)score;
					leaderboardScore.forceUpdate = forceUpdate;

					if (scoreQueue == null)
					{
						scoreQueue = new Queue<LeaderboardScore>();
					}

					scoreQueue.Enqueue(leaderboardScore);
				}
				else
				{
					Console.WriteLine("FAILED TO UPLOAD LEADERBOARD SCORE: " + leaderboardName);
				}
			}

			public static bool DownloadFriendLeaderboardScores(LeaderboardInfo leaderboardInfo)
			{
				// The handle is recorded before the native call so OnLeaderboardCompletedDownload
				// can find the board. For an unknown or unresolved name it is set to 0, and the
				// method returns false without starting a download.
				lbHndle = GetLeaderboardHandleByName(leaderboardInfo.leaderboardName);

				if (lbHndle != 0)
				{
					GetFriendLeaderboardScores(lbHndle);
					return true;
				}
				else
				{
					Console.WriteLine("DOWNLOAD ABORTED: " + (leaderboardInfo.leaderboardName) + " not initialized.");
					return false;
				}
			}

			/// <summary>
			/// Updates the score of a friend already listed for the board with this handle, or
			/// appends a new entry with the friend's name fetched from Steam. An unknown handle is
			/// only logged.
			/// </summary>
			public static void AddFriendScore(ulong hndle, Int32 score, UInt32 friendSteamID)
			{
				int lbIndex = GetLeaderboardIndexByHandle(hndle);

				if (lbIndex >= 0)
				{
					// Returns -1 both when the friend is absent and when the board has no score
					// list yet.
					int playerIndex = GetLeaderboardFriendIndexByAccount(lbIndex, friendSteamID);

					if (playerIndex >= 0)
					{
						// The entry is copied, changed, and written back at the same index so the
						// new score reaches the stored list.
						Leaderboard leaderboardInfo = Leaderboards.leaderboardInfoList[lbIndex];
						PlayerScoreInfo playerScoreInfo = leaderboardInfo.friendScoreList[playerIndex];

						playerScoreInfo.score = score;
						leaderboardInfo.friendScoreList[playerIndex] = playerScoreInfo;
					}
					else
					{
						// All four fields are assigned before the value is added to the list.
						PlayerScoreInfo playerScoreInfo;
						playerScoreInfo.hndle = hndle;
						playerScoreInfo.friendSteamID = friendSteamID;
						playerScoreInfo.friendName = Steam.GetFriendNameByID(friendSteamID);
						playerScoreInfo.score = score;

						Leaderboard leaderboardInfo = Leaderboards.leaderboardInfoList[lbIndex];
						// Creates the score list on first use and then stores the entry back into
						// leaderboardInfoList so the new list is kept.
						if (leaderboardInfo.friendScoreList == null)
						{
							leaderboardInfo.friendScoreList = new List<PlayerScoreInfo>();
						}
						leaderboardInfo.friendScoreList.Add(playerScoreInfo);
						Leaderboards.leaderboardInfoList[lbIndex] = leaderboardInfo;
					}
				}
				else
				{
					Console.WriteLine("TEST MESSAGE: LB NOT FOUND: " + hndle);
				}
			}

			/// <summary>
			/// Advances the chain one step. Each lookup's completion calls
			/// OnLeaderboardInitialized, which calls this method again, so with three names the
			/// index runs 0, 1, 2 and then 3 triggers the finish. If a lookup never completes, the
			/// chain stops with initializingLeaderboards still true.
			/// </summary>
			public static void ProcessNextLeaderboard()
			{
				currentLeaderboardIndex++;
				int count = Leaderboards.leaderboardNameList.Count;

				if (currentLeaderboardIndex < count)
				{
					String nextName = Leaderboards.leaderboardNameList[currentLeaderboardIndex].leaderboardName;
					// The externID sent to native code is the info-list index of the first entry
					// with this name.
					FindLeaderboard(nextName, GetLeaderboardInfoIndexByName(nextName), true);
				}
				else
				{
					// Clearing empties the caller's list as well, because it is the same object.
					// The completion event is raised with a null sender and null args.
					Leaderboards.leaderboardNameList.Clear();
					Leaderboards.initializingLeaderboards = false;

					if (Steam.SteamLeaderboardInitalizationComplete != null) Steam.SteamLeaderboardInitalizationComplete(null, null);
				}
			}
			#endregion

			/// <summary>
			/// Returns the index of the first matching entry, or -1. It assumes leaderboardInfoList
			/// has been created.
			/// </summary>
			private static int GetLeaderboardInfoIndexByName(string leaderboardName)
			{
				for (int i = 0; i < Leaderboards.leaderboardInfoList.Count; i++)
				{
					if (leaderboardInfoList[i].leaderboardName == leaderboardName)
					{
						return i;
					}
				}
				return -1;
			}

			/// <summary>
			/// Returns 0 when the list is missing, the name is unknown, or the board is not
			/// resolved yet. Callers treat 0 as "not ready".
			/// </summary>
			public static ulong GetLeaderboardHandleByName(string leaderboardName)
			{
				if (Leaderboards.leaderboardInfoList != null)
				{
					int count = Leaderboards.leaderboardInfoList.Count;

					for (int i = 0; i < count; i++)
					{
						if (leaderboardInfoList[i].leaderboardName == leaderboardName)
						{
							return leaderboardInfoList[i].hndle;
						}
					}
				}
				return default(ulong);
			}

			/// <summary>
			/// Returns the first entry with this handle, or -1. A handle of 0 matches the first
			/// entry that has not been resolved yet.
			/// </summary>
			public static int GetLeaderboardIndexByHandle(ulong hndle)
			{
				if (Leaderboards.leaderboardInfoList != null)
				{
					int count = Leaderboards.leaderboardInfoList.Count;

					for (int i = 0; i < count; i++)
					{
						if (leaderboardInfoList[i].hndle == hndle)
						{
							return i;
						}
					}

				}
				return -1;
			}

			/// <summary>
			/// lbIndex must be a valid index. The method returns -1 when the board has no score
			/// list, and AddFriendScore then creates and stores a list itself.
			/// </summary>
			public static int GetLeaderboardFriendIndexByAccount(int lbIndex, UInt32 friendSteamID)
			{
				if (leaderboardInfoList[lbIndex].friendScoreList == null)
				{
					Leaderboard leaderboardInfo = Leaderboards.leaderboardInfoList[lbIndex];
					leaderboardInfo.friendScoreList = new List<PlayerScoreInfo>();

					return -1;
				}
				else
				{
					int leaderboardFriendScoreCount = Leaderboards.leaderboardInfoList[lbIndex].friendScoreList.Count;

					for (int i = 0; i < leaderboardFriendScoreCount; i++)
					{
						if (leaderboardInfoList[lbIndex].friendScoreList[i].friendSteamID == friendSteamID)
						{
							return i;
						}
					}

					return -1;
				}
			}
		}
		#endregion
		#region Matchmaking
		/// <summary>
		/// Lobby, favourite-server and lobby-data calls. Most are thin imports, and the three
		/// managed methods decode native strings.
		/// </summary>
		public static class Matchmaking
		{
			#region IMPORTS
			[System.Runtime.InteropServices.DllImport(nativeLibName, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
			public static extern int GetFavoriteGameCount();

			/// <summary>
			/// iGame ranges from 0 to GetFavoriteGameCount() minus one. The query port is read as a
			/// 2-byte out and the other values as 4-byte outs.
			/// </summary>
			[System.Runtime.InteropServices.DllImport(nativeLibName, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
			[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I1)]
			public static extern bool GetFavoriteGame(
				Int32 iGame,
				[System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I4)] out UInt32 pnAppID,
				[System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I4)] out UInt32 pnIP,
				[System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I4)] out UInt32 pnConnPort,
				[System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I2)] out UInt16 pnQueryPort,
				[System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I4)] out UInt32 punFlags,
				[System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I4)] out UInt32 pRTime32LastPlayedOnServer
			);

			[System.Runtime.InteropServices.DllImport(nativeLibName, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
			public static extern Int32 AddFavoriteGame(
				UInt32 nAppID,
				UInt32 nIP,
				UInt16 nConnPort,
				UInt16 nQueryPort,
				UInt32 unFlags,
				UInt32 rTime32LastPlayedOnServer
			);

			[System.Runtime.InteropServices.DllImport(nativeLibName, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
			[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I1)]
			public static extern bool RemoveFavoriteGame(
				UInt32 nAppID,
				UInt32 nIP,
				UInt16 nConnPort,
				UInt16 nQueryPort,
				UInt32 unFlags
			);

			/// <summary>
			/// Lobby-list filters added through the AddRequestLobbyList calls apply to this
			/// request. The match count arrives through SteamLobbyMatchListFoundEvent, after which
			/// GetLobbyByIndex reads each lobby id.
			/// </summary>
			[System.Runtime.InteropServices.DllImport(nativeLibName, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
			public static extern void RequestLobbyList();

			/// <summary>
			/// eComparisonType is passed as a raw integer and is not checked on this side.
			/// </summary>
			[System.Runtime.InteropServices.DllImport(nativeLibName, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
			public static extern void AddRequestLobbyListStringFilter([System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPStr)] string pchKeyToMatch, [System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPStr)] string pchValueToMatch, Int32 eComparisonType);

			[System.Runtime.InteropServices.DllImport(nativeLibName, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
			public static extern void AddRequestLobbyListNumericalFilter([System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPStr)] string pchKeyToMatch, Int32 nValueToMatch, Int32 eComparisonType);

			[System.Runtime.InteropServices.DllImport(nativeLibName, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
			public static extern void AddRequestLobbyListNearValueFilter([System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPStr)] string pchKeyToMatch, Int32 nValueToBeCloseTo);

			[System.Runtime.InteropServices.DllImport(nativeLibName, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
			public static extern void AddRequestLobbyListFilterSlotsAvailable(Int32 nSlotsAvailable);

			[System.Runtime.InteropServices.DllImport(nativeLibName, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
			public static extern void AddRequestLobbyListDistanceFilter(Int32 eLobbyDistanceFilter);

			[System.Runtime.InteropServices.DllImport(nativeLibName, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
			public static extern void AddRequesetLobbyListResultCountFilter(Int32 cMaxResults);

			[System.Runtime.InteropServices.DllImport(nativeLibName, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
			public static extern void AddRequestLobbyListCompatibleMembersFilter(ulong steamIDLobby);

			/// <summary>
			/// iLobby ranges from 0 to the count reported with the last match-list event, minus
			/// one.
			/// </summary>
			[System.Runtime.InteropServices.DllImport(nativeLibName, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
			public static extern ulong GetLobbyByIndex(Int32 iLobby);

			/// <summary>
			/// The lobby type is a raw integer. The result arrives through SteamLobbyCreatedEvent
			/// with the new lobby's id.
			/// </summary>
			[System.Runtime.InteropServices.DllImport(nativeLibName, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
			public static extern void CreateLobby(Int32 eLobbyType, Int32 cMaxMembers);

			/// <summary>
			/// Entry is reported later through SteamLobbyEnteredEvent.
			/// </summary>
			[System.Runtime.InteropServices.DllImport(nativeLibName, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
			public static extern void JoinLobby(ulong steamIDLobby);

			[System.Runtime.InteropServices.DllImport(nativeLibName, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
			public static extern void LeaveLobby(ulong steamIDLobby);

			[System.Runtime.InteropServices.DllImport(nativeLibName, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
			[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I1)]
			public static extern bool InviteUserToLobby(ulong steamIDLobby, UInt32 steamIDInvitee);

			[System.Runtime.InteropServices.DllImport(nativeLibName, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
			public static extern Int32 GetNumLobbyMembers(ulong steamIDLobby);

			/// <summary>
			/// Returns member ids as 32-bit values, while lobby ids stay 64-bit.
			/// </summary>
			[System.Runtime.InteropServices.DllImport(nativeLibName, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
			public static extern UInt32 GetLobbyMemberByIndex(ulong steamIDLobby, Int32 iMember);

			/// <summary>
			/// Returns a native string pointer that GetLobbyData decodes.
			/// </summary>
			[System.Runtime.InteropServices.DllImport(nativeLibName, EntryPoint = "GetLobbyData", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
			static extern IntPtr INTERNAL_GetLobbyData(ulong steamIDLobby, [System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPStr)] string pchKey);

			[System.Runtime.InteropServices.DllImport(nativeLibName, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
			[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I1)]
			public static extern bool SetLobbyData(ulong steamIDLobby, [System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPStr)] string pchKey, [System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPStr)] string pchValue);

			[System.Runtime.InteropServices.DllImport(nativeLibName, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
			public static extern Int32 GetLobbyDataCount(ulong steamIDLobby);

			/// <summary>
			/// The key and value buffers are StringBuilders whose capacities are given by the two
			/// size arguments. GetLobbyDataByIndex wraps this call and converts the buffers to
			/// strings.
			/// </summary>
			[System.Runtime.InteropServices.DllImport(nativeLibName, EntryPoint = "GetLobbyDataByIndex", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
			[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I1)]
			public static extern bool INTERNAL_GetLobbyDataByIndex(ulong steamIDLobby, Int32 iLobbyData, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPStr)] System.Text.StringBuilder pchKey, Int32 cchKeyBufferSize, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPStr)] System.Text.StringBuilder pchValue, Int32 cchValueBuferSize);

			[System.Runtime.InteropServices.DllImport(nativeLibName, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
			[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I1)]
			public static extern bool DeleteLobbyData(ulong steamIDLobby, [System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPStr)] string pchKey);

			[System.Runtime.InteropServices.DllImport(nativeLibName, EntryPoint = "GetLobbyMemberData", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
			static extern IntPtr INTERNAL_GetLobbyMemberData(ulong steamIDLobby, UInt32 steamIDUser, [System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPStr)] string pchKey);

			[System.Runtime.InteropServices.DllImport(nativeLibName, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
			public static extern void SetLobbyMemberData(ulong steamIDLobby, [System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPStr)] string pchKey, [System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPStr)] string pchValue);

			/// <summary>
			/// Fresh data is announced through SteamLobbyDataUpdatedEvent.
			/// </summary>
			[System.Runtime.InteropServices.DllImport(nativeLibName, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
			[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I1)]
			public static extern bool RequestLobbyData(ulong steamIDLobby);

			/// <summary>
			/// Lobby members learn of the server through SteamLobbyGameCreatedEvent.
			/// </summary>
			[System.Runtime.InteropServices.DllImport(nativeLibName, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
			public static extern void SetLobbyGameServer(ulong steamIDLobby, UInt32 unGameServerIP, UInt16 unGameServerPort, ulong steamIDGameServer);

			[System.Runtime.InteropServices.DllImport(nativeLibName, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
			[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I1)]
			public static extern bool GetLobbyGameServer(
				ulong steamIDLobby,
				[System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I4)] out UInt32 punGameServerIP,
				[System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I2)] out UInt16 punGameServerPort,
				[System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I4)] out UInt32 psteamIDGameServer
			);

			[System.Runtime.InteropServices.DllImport(nativeLibName, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
			[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I1)]
			public static extern bool SetLobbyMemberLimit(ulong steamIDLobby, Int32 cMaxMembers);

			[System.Runtime.InteropServices.DllImport(nativeLibName, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
			public static extern Int32 GetLobbyMemberLimit(ulong steamIDLobby);


			[System.Runtime.InteropServices.DllImport(nativeLibName, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
			[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I1)]
			public static extern bool SetLobbyType(ulong steamIDLobby, Int32 eLobbyType);

			[System.Runtime.InteropServices.DllImport(nativeLibName, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
			[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I1)]
			public static extern bool SetLobbyJoinable(ulong steamIDLobby, bool bLobbyJoinable);

			[System.Runtime.InteropServices.DllImport(nativeLibName, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
			public static extern UInt32 GetLobbyOwner(ulong fullSteamId);

			[System.Runtime.InteropServices.DllImport(nativeLibName, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
			[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I1)]
			public static extern bool SetLobbyOwner(ulong steamIDLobby, UInt32 steamIDNewOwner);

			[System.Runtime.InteropServices.DllImport(nativeLibName, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
			[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I1)]
			public static extern bool SetLinkedLobby(ulong steamIDLobby, ulong steamIDLobbyDependent);

			public static string GetLobbyData(ulong steamIDLobby, string pchKey)
			{
				// Yields an empty string when the key is missing and native code returns a null
				// pointer.
				return Steam.PtrToStringUTF8(INTERNAL_GetLobbyData(steamIDLobby, pchKey));
			}

			public static bool GetLobbyDataByIndex(ulong steamIDLobby, Int32 iLobbyData, out string pchKey, Int32 cchKeyBufferSize, out string pchValue, Int32 cchValueBuferSize)
			{
				// Each buffer is allocated with the capacity the caller also reports to native
				// code, so both sides agree on the maximum length.
				System.Text.StringBuilder sbKey = new System.Text.StringBuilder(cchKeyBufferSize);
				System.Text.StringBuilder sbValue = new System.Text.StringBuilder(cchValueBuferSize);
				bool success = INTERNAL_GetLobbyDataByIndex(steamIDLobby, iLobbyData, sbKey, cchKeyBufferSize, sbValue, cchValueBuferSize);

				// Both strings are produced even when the call returns false. In that case they
				// hold whatever the native side left in the buffers.
				pchKey = sbKey.ToString();
				pchValue = sbValue.ToString();

				return success;
			}

			public static string GetLobbyMemberData(ulong steamIDLobby, UInt32 steamIDUser, string pchKey)
			{
				return Steam.PtrToStringUTF8(INTERNAL_GetLobbyMemberData(steamIDLobby, steamIDUser, pchKey));
			}
			#endregion
		}
		#endregion
		#region MatchmakingServers
		/// <summary>
		/// Server-browser requests. Per-server callbacks hand back a request handle and index,
		/// which GetServerDetails turns into a server item for the accessor functions.
		/// </summary>
		public static class MatchmakingServers
		{
			#region IMPORTS
			/// <summary>
			/// Filters travel as a single delimited string plus their count. Each server answer
			/// raises SteamServerResponded or SteamServerFailedToRespond, and SteamRefreshCompleted
			/// follows at the end.
			/// </summary>
			[System.Runtime.InteropServices.DllImport(nativeLibName, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
			public static extern void RequestInternetServerList(
				UInt32 iAppId,
				[System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPStr)] string delimitedFilterString,
				UInt32 nFilters
			);

			[System.Runtime.InteropServices.DllImport(nativeLibName, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
			public static extern void RequestLANServerList(UInt32 iAppId);

			/// <summary>
			/// Returns a pointer to a server item that the GameServerItem_ accessors read.
			/// </summary>
			[System.Runtime.InteropServices.DllImport(nativeLibName, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
			public static extern IntPtr GetServerDetails(IntPtr hRequest, Int32 iServer);

			[System.Runtime.InteropServices.DllImport(nativeLibName, EntryPoint = "GameServerItem_GetName", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
			static extern IntPtr INTERNAL_GameServerItem_GetName(IntPtr gameServerItem);

			[System.Runtime.InteropServices.DllImport(nativeLibName, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
			public static extern UInt32 GameServerItem_GetAppId(IntPtr gameServerItem);

			[System.Runtime.InteropServices.DllImport(nativeLibName, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
			public static extern UInt64 GameServerItem_GetSteamId(IntPtr gameServerItem);

			/// <summary>
			/// Public raw variant. GameServerItem_GetMapName decodes its result.
			/// </summary>
			[System.Runtime.InteropServices.DllImport(nativeLibName, EntryPoint = "GameServerItem_GetMapName", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
			public static extern IntPtr INTERNAL_GameServerItem_GetMapName(IntPtr gameServerItem);

			public static String GameServerItem_GetName(IntPtr gameServerItem)
			{
				// Yields an empty string when native code returns a null pointer.
				return Steam.PtrToStringUTF8(INTERNAL_GameServerItem_GetName(gameServerItem));
			}

			public static String GameServerItem_GetMapName(IntPtr gameServerItem)
			{
				return Steam.PtrToStringUTF8(INTERNAL_GameServerItem_GetMapName(gameServerItem));
			}
			#endregion
		}
		#endregion
		#region GameServer
		/// <summary>
		/// Game-server side of the API. It has its own init and shutdown, its own callback pump,
		/// and P2P entry points bound to SGS_-prefixed native functions.
		/// </summary>
		public static class GameServer
		{
			#region IMPORTS

			/// <summary>
			/// The version string has no MarshalAs attribute, so it uses the default ANSI string
			/// marshalling. The callbacks are the _Server delegate fields, passed in this order.
			/// </summary>
			[System.Runtime.InteropServices.DllImport(nativeLibName, EntryPoint = "SGS_Init", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
			[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I1)]
			static extern bool INTERNAL_SGS_Init(
				UInt16 authenticationPort,
				UInt16 gameServerPort,
				UInt16 usMasterServerUpdaterPort,
				string pchVersionString,
				ManagedServersConnectedDelegate serversConnected,
				ManagedServersDisconnectedDelegate serversDisconnected,
				ManagedServersConnectFailureDelegate serversConnectFailure,
				ManagedPolicyResponseDelegate policyResponse,
				ManagedValidateAuthTicketResponseDelegate validateAuthTicketResponse,
				ManagedP2PSessionConnectFailDelegate p2pSessionConnectFail,
				ManagedP2PSessionRequestDelegate p2pSessionRequest
			);


			[System.Runtime.InteropServices.DllImport(nativeLibName, EntryPoint = "SGS_Shutdown", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
			static extern void INTERNAL_Shutdown();



			/// <summary>
			/// Steam.Update does not call this method. A process that runs a game server must call
			/// it itself to receive the SteamGameServer_ events.
			/// </summary>
			[System.Runtime.InteropServices.DllImport(nativeLibName, EntryPoint = "SGS_RunCallbacks", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
			public static extern void RunCallbacks();

			[System.Runtime.InteropServices.DllImport(nativeLibName, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
			public static extern void SetProduct([System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPStr)] string pszProduct);

			[System.Runtime.InteropServices.DllImport(nativeLibName, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
			public static extern void SetGameDescription([System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPStr)] string pszGameDescription);

			[System.Runtime.InteropServices.DllImport(nativeLibName, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
			public static extern void SetModDir([System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPStr)] string pszModDir);

			[System.Runtime.InteropServices.DllImport(nativeLibName, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
			public static extern void SetDedicatedServer(bool bDedicated);


			[System.Runtime.InteropServices.DllImport(nativeLibName, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
			public static extern void LogOn([System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPStr)] string pszAccountName, [System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPStr)] string pszPassword);

			[System.Runtime.InteropServices.DllImport(nativeLibName, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
			public static extern void LogOnAnonymous();

			[System.Runtime.InteropServices.DllImport(nativeLibName, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
			public static extern void LogOff();

			[System.Runtime.InteropServices.DllImport(nativeLibName, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
			[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I1)]
			public static extern bool BLoggedOn();

			[System.Runtime.InteropServices.DllImport(nativeLibName, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
			[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I1)]
			public static extern bool BSecure();

			[System.Runtime.InteropServices.DllImport(nativeLibName, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
			public static extern UInt64 GetSteamID();

			[System.Runtime.InteropServices.DllImport(nativeLibName, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
			[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I1)]
			public static extern bool WasRestartRequested();

			[System.Runtime.InteropServices.DllImport(nativeLibName, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
			public static extern void SetMaxPlayerCount(Int32 cPlayersMax);

			[System.Runtime.InteropServices.DllImport(nativeLibName, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
			public static extern void SetBotPlayerCount(Int32 cBotplayers);

			[System.Runtime.InteropServices.DllImport(nativeLibName, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
			public static extern void SetServerName([System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPStr)] string pszServerName);

			[System.Runtime.InteropServices.DllImport(nativeLibName, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
			public static extern void SetMapName([System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPStr)] string szMapName);

			[System.Runtime.InteropServices.DllImport(nativeLibName, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
			public static extern void SetPasswordProtected(bool bPasswordProtected);

			[System.Runtime.InteropServices.DllImport(nativeLibName, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
			public static extern void SetSpectatorPort(UInt16 unSpectatorPort);

			[System.Runtime.InteropServices.DllImport(nativeLibName, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
			public static extern void SetSpectatorServerName([System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPStr)] string pszSpectatorServerName);

			[System.Runtime.InteropServices.DllImport(nativeLibName, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
			public static extern void ClearAllKeyValues();

			[System.Runtime.InteropServices.DllImport(nativeLibName, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
			public static extern void SetKeyValue([System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPStr)] string pKey, [System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPStr)] string pValue);

			[System.Runtime.InteropServices.DllImport(nativeLibName, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
			public static extern void SetGameTags([System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPStr)] string pchGameTags);

			[System.Runtime.InteropServices.DllImport(nativeLibName, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
			public static extern void SetGameData([System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPStr)] string pchGameData);

			[System.Runtime.InteropServices.DllImport(nativeLibName, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
			public static extern void SetRegion([System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPStr)] string pszRegion);

			/// <summary>
			/// The auth blob is a raw pointer plus a byte size, both supplied by the caller. The
			/// user's 64-bit id comes back through the out parameter.
			/// </summary>
			[System.Runtime.InteropServices.DllImport(nativeLibName, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
			[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I1)]
			public static extern bool SendUserConnectAndAuthenticate(
				UInt32 unIPClient,
				IntPtr pvAuthBlob,
				UInt32 cubAuthBlobSize,
				[System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I8)]
				out ulong pSteamIDUser
			);

			[System.Runtime.InteropServices.DllImport(nativeLibName, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
			public static extern ulong CreateUnauthenticatedUserConnection();

			[System.Runtime.InteropServices.DllImport(nativeLibName, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
			public static extern void SendUserDisconnect(ulong ulSteamId);

			[System.Runtime.InteropServices.DllImport(nativeLibName, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
			[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I1)]
			public static extern bool BUpdateUserData(ulong steamUser, [System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPStr)] string pchPlayerName, UInt32 uScore);


			[System.Runtime.InteropServices.DllImport(nativeLibName, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
			public static extern void EndAuthSession(ulong steamID);

			[System.Runtime.InteropServices.DllImport(nativeLibName, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
			public static extern void CancelAuthTicket(UInt32 hAuthTicket);

			[System.Runtime.InteropServices.DllImport(nativeLibName, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
			public static extern Int32 UserHasLicenseForApp(ulong userSteamID, UInt32 appID);

			[System.Runtime.InteropServices.DllImport(nativeLibName, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
			[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I1)]
			public static extern bool RequestUserGroupStatus(ulong steamId_user, ulong steamId_group);

			[System.Runtime.InteropServices.DllImport(nativeLibName, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
			public static extern void GetGameplayStats();

			[System.Runtime.InteropServices.DllImport(nativeLibName, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
			public static extern UInt32 GetPublicIP();

			/// <summary>
			/// Copies the next outgoing packet into pOut, up to cbMaxOut bytes, and returns its
			/// length. The target address and port are returned as outs.
			/// </summary>
			[System.Runtime.InteropServices.DllImport(nativeLibName, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
			public static extern Int32 GetNextOutgoingPacket(IntPtr pOut, Int32 cbMaxOut, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I4)] out UInt32 pNetAdr, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I2)] out UInt16 pPort);

			[System.Runtime.InteropServices.DllImport(nativeLibName, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
			public static extern void EnableHeartbeats(bool bActive);

			[System.Runtime.InteropServices.DllImport(nativeLibName, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
			public static extern void SetHeartbeatInterval(Int32 iHeartbeatInterval);

			[System.Runtime.InteropServices.DllImport(nativeLibName, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
			public static extern void ForceHeartbeat();

			[System.Runtime.InteropServices.DllImport(nativeLibName, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
			public static extern void AssociateWithClan(ulong clanSteamId);

			
			#endregion

			#region INITIALIZE AND SHUTDOWN

			/// <summary>
			/// Registers the game-server callbacks and sets SteamGameServerHasInitialized on
			/// success. A failure only returns false; unlike the client Initialize, it does not
			/// switch to DRM-free mode.
			/// </summary>
			public static bool Initialize(
				UInt16 authenticationPort,
				UInt16 gameServerPort,
				UInt16 usMasterServerUpdaterPort,
				string pchVersionString)
			{
				if (INTERNAL_SGS_Init(
					authenticationPort,
					gameServerPort,
					usMasterServerUpdaterPort,
					pchVersionString,
					INTERNAL_serversConnected_Server,
					INTERNAL_serversDisconnected_Server,
					INTERNAL_serversConnectFailure_Server,
					INTERNAL_policyResponse,
					INTERNAL_validateAuthTicketResponse,
					INTERNAL_p2pSessionConnectFail_Server,
					INTERNAL_p2pSessionRequest_Server))
				{
					Console.WriteLine("SUCCESS: SteamGameServer_Initialize()");
					Steam.SteamGameServerHasInitialized = true;
					return true;
				}
				else
				{
					Console.WriteLine("FAILED: SteamGameServer_Initialize(). Make sure that Steam is running and you are logged in.");
					return false;
				}
			}

			public static void Shutdown()
			{
				// The flag is cleared before the native shutdown call.
				Steam.SteamGameServerHasInitialized = false;
				INTERNAL_Shutdown();
			}
			#endregion

			#region Networking
			/// <summary>
			/// Same P2P calls as Steam.Networking, but bound to the game server's SGS_ entry
			/// points.
			/// </summary>
			public static class Networking
			{
				#region SENDING NETWORK PACKETS
				[System.Runtime.InteropServices.DllImport(nativeLibName, EntryPoint = "SGS_SendP2PPacket", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
				[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I1)]
				public static extern bool SendP2PPacket(ulong steamIDRemote, IntPtr pubData, UInt32 cubData, Int32 eP2PSendType, Int32 nChannel);

				[System.Runtime.InteropServices.DllImport(nativeLibName, EntryPoint = "SGS_IsP2PPacketAvailable", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
				[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I1)]
				public static extern bool IsP2PPacketAvailable(
					[System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I4)]
					out UInt32 pcubMsgSize,
					Int32 nChannel
				);

				[System.Runtime.InteropServices.DllImport(nativeLibName, EntryPoint = "SGS_ReadP2PPacket", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
				[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I1)]
				public static extern bool ReadP2PPacket(
					IntPtr pubDest,
					UInt32 cubDest,
					[System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I4)] out UInt32 pcubMsgSize,
					[System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I8)] out ulong psteamIDRemote,
					Int32 nChannel
				);

				[System.Runtime.InteropServices.DllImport(nativeLibName, EntryPoint = "SGS_AcceptP2PSessionWithUser", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
				[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I1)]
				public static extern bool AcceptP2PSessionWithUser(ulong steamIdRemote);

				// overloads

				public static bool SendP2PPacket(ulong steamIDRemote, IntPtr pubData, UInt32 cubData, Int32 eP2PSendType)
				{
					// The overloads without a channel argument use channel 0.
					return SendP2PPacket(steamIDRemote, pubData, cubData, eP2PSendType, 0);
				}

				public static bool IsP2PPacketAvailable([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I4)] out UInt32 pcubMsgSize)
				{
					return IsP2PPacketAvailable(out pcubMsgSize, 0);
				}

				public static bool ReadP2PPacket(
					IntPtr pubDest,
					UInt32 cubDest,
					[System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I4)] out UInt32 pcubMsgSize,
					[System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I8)] out ulong psteamIDRemote
				)
				{
					return ReadP2PPacket(pubDest, cubDest, out pcubMsgSize, out psteamIDRemote, 0);
				}
				#endregion
			}
			#endregion
		}
		#endregion
		#region Networking
		/// <summary>
		/// Client P2P calls. Unlike the GameServer version, this class also declares
		/// CloseP2PSessionWithUser.
		/// </summary>
		public static class Networking
		{
			#region SENDING NETWORK PACKETS
			/// <summary>
			/// pubData must point to at least cubData bytes that stay valid for the duration of the
			/// call. eP2PSendType is a raw integer.
			/// </summary>
			[System.Runtime.InteropServices.DllImport(nativeLibName, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
			[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I1)]
			public static extern bool SendP2PPacket(ulong steamIDRemote, IntPtr pubData, UInt32 cubData, Int32 eP2PSendType, Int32 nChannel);

			/// <summary>
			/// Reports the size of the next packet on the channel, so a buffer of pcubMsgSize bytes
			/// can be allocated before calling ReadP2PPacket.
			/// </summary>
			[System.Runtime.InteropServices.DllImport(nativeLibName, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
			[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I1)]
			public static extern bool IsP2PPacketAvailable(
				[System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I4)]
				out UInt32 pcubMsgSize,
				Int32 nChannel
			);

			/// <summary>
			/// cubDest is the capacity of pubDest. The actual message size and the sender's 64-bit
			/// id come back as outs.
			/// </summary>
			[System.Runtime.InteropServices.DllImport(nativeLibName, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
			[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I1)]
			public static extern bool ReadP2PPacket(
				IntPtr pubDest,
				UInt32 cubDest,
				[System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I4)] out UInt32 pcubMsgSize,
				[System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I8)] out ulong psteamIDRemote,
				Int32 nChannel
			);

			/// <summary>
			/// Can be called from a SteamP2PSessionRequest handler to accept the remote user's
			/// session.
			/// </summary>
			[System.Runtime.InteropServices.DllImport(nativeLibName, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
			[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I1)]
			public static extern bool AcceptP2PSessionWithUser(ulong steamIdRemote);

			[System.Runtime.InteropServices.DllImport(nativeLibName, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
			[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I1)]
			public static extern bool CloseP2PSessionWithUser(ulong steamIdRemote);

			// overloads

			public static bool SendP2PPacket(ulong steamIDRemote, IntPtr pubData, UInt32 cubData, Int32 eP2PSendType)
			{
				// Sends on channel 0.
				return SendP2PPacket(steamIDRemote, pubData, cubData, eP2PSendType, 0);
			}

			public static bool IsP2PPacketAvailable([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I4)] out UInt32 pcubMsgSize)
			{
				// Checks channel 0.
				return IsP2PPacketAvailable(out pcubMsgSize, 0);
			}

			public static bool ReadP2PPacket(
				IntPtr pubDest,
				UInt32 cubDest,
				[System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I4)] out UInt32 pcubMsgSize,
				[System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I8)] out ulong psteamIDRemote
			)
			{
				// Reads from channel 0.
				return ReadP2PPacket(pubDest, cubDest, out pcubMsgSize, out psteamIDRemote, 0);
			}
			#endregion
		}
		#endregion
		#region DLC
		public static class DLC
		{
			#region IMPORTS
			[System.Runtime.InteropServices.DllImport(nativeLibName, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
			[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I1)]
			public static extern bool IsDLCInstalled(UInt32 appID);

			[System.Runtime.InteropServices.DllImport(nativeLibName, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
			[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I1)]
			public static extern bool IsSubscribedApp(UInt32 appID);

			/// <summary>
			/// Completion of an install is reported through SteamDlcInstalled with the app id.
			/// </summary>
			[System.Runtime.InteropServices.DllImport(nativeLibName, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
			public static extern void InstallDLC(UInt32 appID);
			#endregion
		}
		#endregion

		#region Fields
		/// <summary>
		/// Set to true by a failed Initialize. GetUserAccountID, GetPlayersName, the avatar
		/// getters, IsOverlayEnabled and UserHasAchievement check it, and no method here sets it
		/// back to false.
		/// </summary>
		public static bool IsDrmFreeMode = false;

		/// <summary>
		/// Returned by GetUserAccountID in DRM-free mode. It is public and mutable, so other code
		/// may replace it.
		/// </summary>
		public static UInt32 DRMFREE_USER_ACCT_ID = 1337;

		/// <summary>
		/// Returned by GetPlayersName in DRM-free mode.
		/// </summary>
		public static string DRMFREE_PLAYER_NAME = "Player Q. Gamebox";

		/// <summary>
		/// Set to true only by a successful Initialize. Nothing here resets it on Shutdown.
		/// </summary>
		public static bool HasInitialized = false;

		public static bool SteamGameServerHasInitialized = false;
		#endregion
		#region Property

        /// <summary>
        /// Filled by ParseCommandLine from a "+connect" argument, and null otherwise.
        /// </summary>
        public static IPAddress LastServerInvite { get; private set; }
        /// <summary>
        /// Filled by ParseCommandLine from "+connect_lobby", and overwritten by OnGameJoinRequest
        /// when a friend's join request arrives.
        /// </summary>
        public static CSteamID? LastLobbyInvite { get; private set; }
		#endregion
		#region METHODS

		/// <summary>
		/// Clears both invites and then scans the arguments, so a later match overrides an earlier
		/// one. "+connect" followed by "host:port" keeps only the text before the first colon and
		/// parses it with IPAddress.Parse. A host name rather than a numeric address makes that
		/// parse throw. "+connect_lobby" expects a following argument holding a decimal 64-bit id.
		/// </summary>
		public static void ParseCommandLine(String[] pchCmdLine)
		{
			LastServerInvite = null;
			LastLobbyInvite = null;

			for (int i = 0; i < pchCmdLine.Length; i++)
			{
				if (pchCmdLine[i] == "+connect" && i + 1 < pchCmdLine.Length)
				{ // we've been invited to a server
					LastServerInvite = IPAddress.Parse(pchCmdLine[i+1].Split(':')[0]);
				}
				else if (pchCmdLine[i] == "+connect_lobby")
				{ // we've been invited to a lobby
					LastLobbyInvite = new CSteamID(UInt64.Parse(pchCmdLine[i+1]));
				}
			}
		}
		#endregion
		#region events

		/// <summary>
		/// Every event in this class is raised with a null sender. Events that carry no data also
		/// get null args.
		/// </summary>
		public static event EventHandler SteamOverlayOnEvent;
		
		public static event EventHandler SteamOverlayOffEvent;
		
		public static event EventHandler<UserStatsReceivedEventArgs> SteamUserStatsReceivedEvent;
		
		public static event EventHandler<GlobalStatsReceivedEventArgs> SteamGlobalStatsReceivedEvent;
		
		public static event EventHandler SteamUserStatsStoredSuccessEvent;
		
		public static event EventHandler SteamUserStatsStoredFailedEvent;
		
		public static event EventHandler<GamepadTextInputEventArgs> SteamTextInputDismissedEvent;

		/* LEADERBOARDS */
		public static event EventHandler SteamLeaderboardFound;
		
		/// <summary>
		/// Raised by ProcessNextLeaderboard once every queued name has been looked up.
		/// </summary>
		public static event EventHandler SteamLeaderboardInitalizationComplete;
		
		/// <summary>
		/// Args carry the matched board, or are null when OnLeaderboardCompletedDownload finds no
		/// board with the download's handle.
		/// </summary>
		public static event EventHandler<LeaderboardEventArgs> SteamLeaderboardCompletedScoreDownload;

		/* LOBBIES */
		public static event EventHandler<LobbyMatchListEventArgs> SteamLobbyMatchListFoundEvent;
		
		public static event EventHandler<LobbyCreatedEventArgs> SteamLobbyCreatedEvent;
		
		public static event EventHandler<LobbyEnteredEventArgs> SteamLobbyEnteredEvent;
		
		public static event EventHandler<LobbyChatUpdatedEventArgs> SteamLobbyChatUpdatedEvent;
		
		public static event EventHandler<LobbyDataUpdatedEventArgs> SteamLobbyDataUpdatedEvent;
		
		public static event EventHandler<LobbyGameCreatedEventArgs> SteamLobbyGameCreatedEvent;

		/* CLIENT SERVERS */
		public static event EventHandler SteamServersConnected;
		
		public static event EventHandler<ResultCodeEventArgs> SteamServersDisconnected;
		
		public static event EventHandler<ResultCodeEventArgs> SteamServersConnectFailure;

		public static event EventHandler<P2PSessionConnectFailEventArgs> SteamP2PSessionConnectFail;
		
		public static event EventHandler<P2PSessionRequestEventArgs> SteamP2PSessionRequest;

		public static event EventHandler<ServerRespondedEventArgs> SteamServerResponded;
		
		public static event EventHandler<ServerRespondedEventArgs> SteamServerFailedToRespond;

		public static event EventHandler<RefreshCompletedEventArgs> SteamRefreshCompleted;

		/// <summary>
		/// The args carry no data. Handlers read LastLobbyInvite, which is set just before the
		/// event is raised.
		/// </summary>
		public static event EventHandler<GameJoinRequestEventArgs> SteamGameJoinRequest;

		public static event EventHandler<DlcInstalledEventArgs> SteamDlcInstalled;

		/*======================================================================*/
		// GAME SERVER EVENTS
		public static event EventHandler SteamGameServer_ServersConnected;
		
		/// <summary>
		/// Game-server counterparts of the client connection events, raised only through callbacks
		/// registered by GameServer.Initialize.
		/// </summary>
		public static event EventHandler<ResultCodeEventArgs> SteamGameServer_ServersDisconnected;
		
		public static event EventHandler<ResultCodeEventArgs> SteamGameServer_ServersConnectFailure;

		public static event EventHandler<PolicyResponseEventArgs> SteamGameServer_PolicyResponse;

		public static event EventHandler<ValidateAuthTicketResponseEventArgs> SteamGameServer_ValidateAuthTicketResponse;

		public static event EventHandler<P2PSessionConnectFailEventArgs> SteamGameServer_P2PSessionConnectFail;
		
		public static event EventHandler<P2PSessionRequestEventArgs> SteamGameServer_P2PSessionRequest;
		#endregion
		#region INITIALIZE AND SHUTDOWN

		public static void OnOverlayStatusChange(bool isActive)
		{
			// One native flag selects between two argument-less events instead of passing the
			// state in args.
			if (isActive)
			{
				if (SteamOverlayOnEvent != null) SteamOverlayOnEvent(null, null);
			}
			else
			{
				if (SteamOverlayOffEvent != null) SteamOverlayOffEvent(null, null);
			}
		}
		#endregion
		#region Functions

		public static bool Initialize()
		{
			// On success HasInitialized is set. On failure the class falls back to DRM-free mode,
			// which stays on for the rest of the process because nothing here clears
			// IsDrmFreeMode.
			if (INTERNAL_Initialize(
				INTERNAL_overlayStatusChanged,
				INTERNAL_userStatsReceived,
				INTERNAL_globalStatsReceived,
				INTERNAL_userStatsStored,
				INTERNAL_textInputDismissed,
				INTERNAL_leaderboardFound,
				INTERNAL_leaderboardInitialized,
				INTERNAL_leadboardFriendScoreDownloaded,
				INTERNAL_leaderboardFriendScoreDownload,
				INTERNAL_lobbyMatchList,
				INTERNAL_lobbyCreated,
				INTERNAL_lobbyEntered,
				INTERNAL_lobbyChatUpdated,
				INTERNAL_lobbyDataUpdated,
				INTERNAL_lobbyGameCreated,
				INTERNAL_serversConnected,
				INTERNAL_serversDisconnected,
				INTERNAL_serversConnectFailure,
				INTERNAL_p2pSessionConnectFail,
				INTERNAL_p2pSessionRequest,
				INTERNAL_serverResponded,
				INTERNAL_serverFailedToRespond,
				INTERNAL_refreshComplete,
				INTERNAL_gameJoinRequest,
				INTERNAL_dlcInstalled
				))
			{
				Console.WriteLine("SUCCESS: SteamAPI_Init()");
				HasInitialized = true;
				return true;
			}
			else
			{
				Console.WriteLine("FAILED: SteamAPI_Init(). It is likely that Steam is not running or nobody is logged in.");
				Console.WriteLine("Falling back to DRM-Free mode.");
				IsDrmFreeMode = true;
				return false;
			}
		}

		/// <summary>
		/// Looks up the board's handle and opens its community page in the overlay. A name with no
		/// handle, because it is unknown or not yet initialized, is only logged.
		/// </summary>
		public static void ShowGlobalLeaderboard(String gameName, String leaderboardName)
		{
			UInt64 leaderboard = 0;

			if (Leaderboards.leaderboardInfoList != null)
			{
				int count = Leaderboards.leaderboardInfoList.Count;

				for (int i = 0; i < count; i++)
				{
					// The loop does not stop at a match, so the last entry with the name wins.
					// GetLeaderboardHandleByName returns the first instead.
					if (Leaderboards.leaderboardInfoList[i].leaderboardName == leaderboardName)
					{
						leaderboard = Leaderboards.leaderboardInfoList[i].hndle;
					}
				}
			}

			if (leaderboard != 0)
			{
				// The handle is appended as a decimal number by string concatenation.
				string urlHandleToShow = "http://steamcommunity.com/stats/" + gameName + "/leaderboards/" + leaderboard;
				INTERNAL_ShowGlobalLeaderboard(urlHandleToShow);
			}
			else
			{
				Console.WriteLine(leaderboardName + " not yet initialized");
			}
		}

		public static void OnUserStatsReceived(ulong gameId, int resultCode, uint steamUserId)
		{
			if (SteamUserStatsReceivedEvent != null) SteamUserStatsReceivedEvent(null, new UserStatsReceivedEventArgs(gameId, resultCode, steamUserId));
		}
		
		public static void OnGlobalStatsReceived(ulong gameId, Int32 resultCode)
		{
			if (SteamGlobalStatsReceivedEvent != null) SteamGlobalStatsReceivedEvent(null, new GlobalStatsReceivedEventArgs(gameId, resultCode));
		}
		
		public static void OnUserStatsStored(bool isSuccess)
		{
			if (isSuccess)
			{
				if (SteamUserStatsStoredSuccessEvent != null) SteamUserStatsStoredSuccessEvent(null, null);
			}
			else
			{
				if (SteamUserStatsStoredFailedEvent != null) SteamUserStatsStoredFailedEvent(null, null);
			}
		}
		
		/// <summary>
		/// A dismissal without submission is logged and raises no event, so handlers only ever see
		/// args with Submitted set to true.
		/// </summary>
		public static void OnTextInputDismissed(bool submitted, IntPtr submittedText)
		{
			if (!submitted)
			{
				Console.WriteLine("SUBMISSION FAILED");
				return;
			}
			
			// Decoding happens inside the callback, while the native pointer is still the one just
			// passed in.
			String strSubmittedText = PtrToStringUTF8(submittedText);
			
			if (SteamTextInputDismissedEvent != null) SteamTextInputDismissedEvent(null, new GamepadTextInputEventArgs(strSubmittedText, submitted));
		}
		
		public static void OnLeaderboardFound()
		{
			if (SteamLeaderboardFound != null) SteamLeaderboardFound(null, null);
		}
		
		/// <summary>
		/// The handle is stored before the chain advances. If this was the last name, the
		/// completion event then fires with every handle already in place.
		/// </summary>
		public static void OnLeaderboardInitialized(int externID, ulong hndle)
		{
			Leaderboards.UpdateLeaderboardInfo(externID, hndle);
			Leaderboards.ProcessNextLeaderboard();
		}
		
		public static void OnLeaderboardFriendScoreReceived(Int32 numEntries)
		{
			// 300 slots hold 100 triples of handle, score and friend id, so at most 100 entries
			// are read from one batch.
			UInt64[] resultArray = new UInt64[300];
			FillFriendResults(resultArray, numEntries);
			
			// Scanning stops at the first zero handle. For example, two entries fill slots 0–5,
			// slot 6 is still 0, and the loop adds two scores before breaking.
			for (int i = 0; i < resultArray.Length; i += 3 )
			{
				if (resultArray[i] != 0)
				{
					// The score is narrowed from UInt64 to int and the friend id to UInt32,
					// keeping the low bits of each slot.
					Leaderboards.AddFriendScore(resultArray[i], (int)resultArray[i + 1], (UInt32)resultArray[i + 2]);
				}
				else
				{
					break;
				}
			}
		}
		
		public static void OnLeaderboardCompletedDownload()
		{
			// lbHndle is read and cleared first, so a new download can be started from inside the
			// event handler.
			ulong leaderboardHndle = Leaderboards.lbHndle;
			Leaderboards.lbHndle = 0;

			if (Leaderboards.leaderboardInfoList != null)
			{
				int count = Leaderboards.leaderboardInfoList.Count;

				for (int i = 0; i < count; i++)
				{
					// Entries that are not resolved yet are logged and skipped rather than
					// compared with the download's handle.
					if (Leaderboards.leaderboardInfoList[i].hndle != 0)
					{
						if (Leaderboards.leaderboardInfoList[i].hndle == leaderboardHndle)
						{
							Leaderboard leaderboard = Leaderboards.leaderboardInfoList[i];
							if (SteamLeaderboardCompletedScoreDownload != null) SteamLeaderboardCompletedScoreDownload(null, new LeaderboardEventArgs(leaderboard));
							return;
						}
					}
					else
					{
						Console.WriteLine("NULL Handle");
					}
				}
			}
			// Reached when no board matches. Handlers must accept null args.
			if (SteamLeaderboardCompletedScoreDownload != null) SteamLeaderboardCompletedScoreDownload(null, null);
		}
		
		public static void OnLobbyMatchList(UInt32 numLobbyMatches, bool bIOFailure)
		{
			if (SteamLobbyMatchListFoundEvent != null) SteamLobbyMatchListFoundEvent(null, new LobbyMatchListEventArgs(numLobbyMatches, bIOFailure));
		}
		
		public static void OnLobbyCreated(int resultCode, ulong steamLobbyId)
		{
			if (SteamLobbyCreatedEvent != null) SteamLobbyCreatedEvent(null, new LobbyCreatedEventArgs(resultCode, new CSteamID(steamLobbyId)));
		}
		
		public static void OnLobbyEntered(ulong steamLobbyId, UInt32 chatPermissions, bool chatRoomIsLocked, UInt32 eChatRoomEnterResponse)
		{
			if (SteamLobbyEnteredEvent != null) SteamLobbyEnteredEvent(null, new LobbyEnteredEventArgs(new CSteamID(steamLobbyId), chatPermissions, chatRoomIsLocked, eChatRoomEnterResponse));
		}
		
		public static void OnLobbyChatUpdated(ulong steamId_lobby, ulong steamId_userChanged, ulong steamId_makingChange, UInt32 chatMemberStateChange)
		{
			// The numeric state change is cast to EChatMemberStateChange without range checking.
			if (SteamLobbyChatUpdatedEvent != null) SteamLobbyChatUpdatedEvent(null, new LobbyChatUpdatedEventArgs(new CSteamID(steamId_lobby), new CSteamID(steamId_userChanged), new CSteamID(steamId_makingChange), (EChatMemberStateChange)chatMemberStateChange));
		}
		
		public static void OnLobbyDataUpdated(ulong steamId_lobby, ulong steamId_member, bool success)
		{
			if (SteamLobbyDataUpdatedEvent != null) SteamLobbyDataUpdatedEvent(null, new LobbyDataUpdatedEventArgs(new CSteamID(steamId_lobby), new CSteamID(steamId_member), success));
		}
		
		public static void OnLobbyGameCreated(ulong steamId_lobby, UInt32 ip, UInt16 port, ulong steamId_gameServer)
		{
			// The game server's id is passed before the ip and port, an order that differs from
			// the native callback.
			if (SteamLobbyGameCreatedEvent != null) SteamLobbyGameCreatedEvent(null, new LobbyGameCreatedEventArgs(new CSteamID(steamId_lobby), new CSteamID(steamId_gameServer), ip, port));
		}
		
		public static void OnServersConnected()
		{
			if (SteamServersConnected != null) SteamServersConnected(null, null);
		}
		
		public static void OnServersDisconnected(int resultCode)
		{
			if (SteamServersDisconnected != null) SteamServersDisconnected(null, new ResultCodeEventArgs(resultCode));
		}
		
		public static void OnServersConnectFailure(int resultCode)
		{
			if (SteamServersConnectFailure != null) SteamServersConnectFailure(null, new ResultCodeEventArgs(resultCode));
		}
		
		public static void OnP2PSessionConnectFail(ulong steamIdRemote, byte sessionError)
		{
			// The byte error code is cast to EP2PSessionError.
			if (SteamP2PSessionConnectFail != null) SteamP2PSessionConnectFail(null, new P2PSessionConnectFailEventArgs(new CSteamID(steamIdRemote), (EP2PSessionError)sessionError));
		}
		
		public static void OnP2PSessionRequest(ulong steamIdRemote)
		{
			if (SteamP2PSessionRequest != null) SteamP2PSessionRequest(null, new P2PSessionRequestEventArgs(new CSteamID(steamIdRemote)));
		}
		
		public static void OnServerResponded(IntPtr hReq, int iServer)
		{
			if (SteamServerResponded != null) SteamServerResponded(null, new ServerRespondedEventArgs(hReq, iServer));
		}
		
		public static void OnServerFailedToRespond(IntPtr hReq, int iServer)
		{
			if (SteamServerFailedToRespond != null) SteamServerFailedToRespond(null, new ServerRespondedEventArgs(hReq, iServer));
		}
		
		public static void OnRefreshComplete(IntPtr hReq, UInt32 responseCode)
		{
			// The native response code is cast to EMatchMakingServerResponse.
			if (SteamRefreshCompleted != null) SteamRefreshCompleted(null, new RefreshCompletedEventArgs(hReq, (EMatchMakingServerResponse)responseCode));
		}

		public static void OnGameJoinRequest(ulong steamID_friend, ulong steamID_lobby)
		{
			// The lobby is stored before the event is raised, and the friend's id is not kept.
			LastLobbyInvite = new CSteamID(steamID_lobby);
			if (SteamGameJoinRequest != null) SteamGameJoinRequest(null, new GameJoinRequestEventArgs());
		}

		public static void OnDlcInstalled(UInt32 appId)
		{
			if (SteamDlcInstalled != null) SteamDlcInstalled(null, new DlcInstalledEventArgs(appId));
		}
		
		public static void OnServersConnected_Server()
		{
			if (SteamGameServer_ServersConnected != null) SteamGameServer_ServersConnected(null, null);
		}
		
		public static void OnServersDisconnected_Server(int resultCode)
		{
			if (SteamGameServer_ServersDisconnected != null) SteamGameServer_ServersDisconnected(null, new ResultCodeEventArgs(resultCode));
		}
		
		public static void OnServersConnectFailure_Server(int resultCode)
		{
			if (SteamGameServer_ServersConnectFailure != null) SteamGameServer_ServersConnectFailure(null, new ResultCodeEventArgs(resultCode));
		}

		public static void OnPolicyResponse(bool secure)
		{
			if (SteamGameServer_PolicyResponse != null) SteamGameServer_PolicyResponse(null, new PolicyResponseEventArgs(secure));
		}

		public static void OnValidateAuthTicketResponse(ulong steamId, UInt32 authSessionResponse)
		{
			// The response code is cast to EAuthSessionResponse and the 64-bit id is wrapped in
			// CSteamID.
			if (SteamGameServer_ValidateAuthTicketResponse != null) SteamGameServer_ValidateAuthTicketResponse(null, new ValidateAuthTicketResponseEventArgs(new CSteamID(steamId), (EAuthSessionResponse)authSessionResponse));
		}

		public static void OnP2PSessionConnectFail_Server(ulong steamIdRemote, byte sessionError)
		{
			if (SteamGameServer_P2PSessionConnectFail != null) SteamGameServer_P2PSessionConnectFail(null, new P2PSessionConnectFailEventArgs(new CSteamID(steamIdRemote), (EP2PSessionError)sessionError));
		}
		
		public static void OnP2PSessionRequest_Server(ulong steamIdRemote)
		{
			if (SteamGameServer_P2PSessionRequest != null) SteamGameServer_P2PSessionRequest(null, new P2PSessionRequestEventArgs(new CSteamID(steamIdRemote)));
		}


		public static bool IsOverlayEnabled()
		{
			// Short-circuit evaluation skips the native call entirely in DRM-free mode.
			return !IsDrmFreeMode && INTERNAL_IsOverlayEnabled();
		}
		
		public static void Update()
		{
			// Callbacks run first, so a handle delivered in this frame is already stored when
			// Leaderboards.Update checks the head of its queue.
			RunCallbacks();
			Leaderboards.Update();
		}
		#endregion
		#region USER

		public static UInt32 GetUserAccountID()
		{
			// The fallback id lets the rest of the code proceed without native calls when Steam is
			// unavailable.
			if (IsDrmFreeMode)
			{
				return DRMFREE_USER_ACCT_ID;
			}
			else
			{
				return INTERNAL_GetUserAccountID();
			}
		}

		public static Steamworks.CSteamID GetUserAccountID_AsCSteamID()
		{
			// Builds a full id from the 32-bit account id, marking it as an individual account in
			// the public universe.
			return new CSteamID(GetUserAccountID(), EAccountType.k_EAccountTypeIndividual, EUniverse.k_EUniversePublic);
		}

		public static String GetFriendNameByID(UInt32 friendSteamID)
		{
			// Unlike GetPlayersName, this has no DRM-free fallback and calls native code directly.
			return PtrToStringUTF8(INTERNAL_GetFriendNameByID(friendSteamID));
		}

		public static String GetPlayersName()
		{
			if (IsDrmFreeMode)
			{
				return DRMFREE_PLAYER_NAME;
			}
			else
			{
				return PtrToStringUTF8(INTERNAL_GetPlayersName());
			}
		}

		// Standard utility function to convert IntPtr to String using UTF8 encoding. Returns empty string if passed pointer is null.
		// This should only be used when the caller is certain that the passed pointer is valid and points to memory allocated with the native C allocator.
		public static String PtrToStringUTF8(IntPtr ptr)
		{
			String str = String.Empty;

			if (ptr != IntPtr.Zero)
			{
				// Parse the unmanaged buffer until a zero terminator is found
				int length = 0;
				// Scans one byte at a time until it finds a zero byte. The caller must therefore
				// pass a pointer to a zero-terminated buffer.
				bool nilTerminated = false;
				while (!nilTerminated)
				{
					Byte currentByte = System.Runtime.InteropServices.Marshal.ReadByte(ptr, length);
					if (currentByte == 0)
					{
						nilTerminated = true;
					}
					else
					{
						// length counts bytes, not characters. For example, "é" takes 2 bytes in
						// UTF-8 and yields a length of 2 for a single character.
						length += 1;
					}
				}

				// A pointer to an immediate terminator leaves the result as the empty string
				// without allocating a buffer.
				if (length > 0)
				{
					// Copy to a managed byte array, and convert to string
					Byte[] buffer = new Byte[length];
					System.Runtime.InteropServices.Marshal.Copy(ptr, buffer, 0, length);
					str = System.Text.Encoding.UTF8.GetString(buffer);
				}
			}

			return str;
		}

		public static Friend[] GetFriendArray()
		{
			UInt32 numFriends = GetFriendCount();

			// The array is sized from the count read once at the start. Each element then gets its
			// id and its name from a separate native call.
			Friend[] friendArray = new Friend[ numFriends ];
			for (UInt32 i = 0; i < numFriends; i++)
			{
				// The unsigned loop index is cast to Int32 for the native call.
				UInt32 steamId = GetFriendByIndex((Int32)i);
				friendArray[i].friendID = steamId;
				friendArray[i].friendName = GetFriendNameByID(steamId);
			}

			return friendArray;
		}

		public static Int32 GetSmallFriendAvatar(UInt32 friendSteamID)
		{
			// In DRM-free mode, UInt32.MaxValue converts unchecked to -1, which serves as the "no
			// image" result. A native handle above Int32.MaxValue would likewise come out
			// negative.
			return (Int32)((IsDrmFreeMode) ? UInt32.MaxValue : INTERNAL_GetSmallFriendAvatar(friendSteamID));
		}
		
		public static Int32 GetMediumFriendAvatar(UInt32 friendSteamID)
		{
			return (Int32)((IsDrmFreeMode) ? UInt32.MaxValue : INTERNAL_GetMediumFriendAvatar(friendSteamID));
		}
		
		public static Int32 GetLargeFriendAvatar(UInt32 friendSteamID)
		{
			return (Int32)((IsDrmFreeMode) ? UInt32.MaxValue : INTERNAL_GetLargeFriendAvatar(friendSteamID));
		}
		#endregion
	}
}
