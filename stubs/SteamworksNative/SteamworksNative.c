/*
 * Stand-in for SteamworksNative.dll, the C wrapper over Valve's Steamworks API that Steamworks.Steam
 * (src/Steamworks/Managers.cs) P/Invokes. The real library can't be had; this one
 * exports, under the same names and C signatures (cdecl), the entry points the game and its Steam adapter call.
 * SteamworksNative.targets builds it with the machine's cc into libSteamworksNative.dll.so beside the game.
 *
 * Behaviour:
 * - Without the environment variable STEAMWORKS_STANDIN_USER, Steam is "not running": Initialize and SGS_Init
 *   answer false, so the game runs its own DRM-free mode; every export it still reaches there (RunCallbacks,
 *   Shutdown, UnlockAchievement, CommitStats, ...) answers without effect.
 * - With STEAMWORKS_STANDIN_USER=<name>, Initialize succeeds as that one local user (account id 1000001, persona
 *   name <name>, app id 480). Lobbies, lobby data, the game server, stats and achievements live in this process's
 *   memory. Every asynchronous result is queued and delivered through the callbacks registered by Initialize on the
 *   next RunCallbacks (game-server ones on the next SGS_RunCallbacks), never inside the call that caused it.
 * - There are no other users: a lobby's only member is this user (a lobby is gone once it leaves), lobby and server
 *   lists hold only this process's own lobbies and game server, P2P packets reach nobody and none ever arrive.
 *   Global stats are the aggregate over all users, i.e. this user's values. The overlay is never enabled (overlay
 *   and store activations do nothing), nobody has an avatar, and IsSubscribedApp (DLC ownership) answers not owned.
 * - No network is used. Strings handed back stay valid (static, or owned by the stand-in until changed).
 */
#include <pthread.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>

#define EXPORT __attribute__((visibility("default")))

#define STANDIN_APP_ID 480u                  /* Valve's public test app ("Spacewar") */
#define STANDIN_ACCOUNT_ID 1000001u
#define USER_ID(acct) (0x0110000100000000ull | (acct))          /* public universe, individual, desktop instance */
#define LOBBY_ID_BASE 0x0186000000000000ull                      /* public universe, chat, lobby|MMS-lobby instance */
#define ANON_SERVER_ID_BASE 0x0140000000000000ull                /* public universe, anonymous game server */

/* EResult, EChatRoomEnterResponse, ELobbyType and EMatchMakingServerResponse values used below */
enum { k_EResultOK = 1, k_EResultFail = 2 };
enum { k_EChatRoomEnterResponseSuccess = 1, k_EChatRoomEnterResponseDoesntExist = 2 };
enum { k_ELobbyTypePublic = 2, k_ELobbyTypeInvisible = 3 };
enum { eServerResponded = 0, eNoServersListedOnMasterServer = 2 };
enum { k_EP2PSendUnreliable = 0, k_EP2PSendUnreliableNoDelay = 1 };

/* Callbacks, as Managers.cs declares its delegates (bool parameters are 4-byte BOOLs) */
typedef void (*OverlayStatusChangeCb)(int32_t isActive);
typedef void (*UserStatsReceivedCb)(uint64_t gameId, int32_t resultCode, uint32_t steamUserAccountId);
typedef void (*GlobalStatsReceivedCb)(uint64_t gameId, int32_t resultCode);
typedef void (*UserStatsStoredCb)(int32_t isSuccess);
typedef void (*TextInputDismissedCb)(int32_t submitted, const char *utf8Text);
typedef void (*LeaderboardFoundCb)(void);
typedef void (*LeaderboardInitializedCb)(int32_t externID, uint64_t hLeaderboard);
typedef void (*LeaderboardFriendScoreDownloadedCb)(int32_t numEntries);
typedef void (*LeaderboardCompletedFriendScoreDownloadCb)(void);
typedef void (*LobbyMatchListCb)(uint32_t numLobbyMatches, int32_t bIOFailure);
typedef void (*LobbyCreatedCb)(int32_t eResult, uint64_t steamIdLobby);
typedef void (*LobbyEnteredCb)(uint64_t steamIdLobby, uint32_t chatPermissions, int32_t chatIsBlocked, uint32_t eChatRoomEnterResponse);
typedef void (*LobbyChatUpdatedCb)(uint64_t lobby, uint64_t userChanged, uint64_t makingChange, uint32_t chatMemberStateChange);
typedef void (*LobbyDataUpdatedCb)(uint64_t lobby, uint64_t member, int32_t success);
typedef void (*LobbyGameCreatedCb)(uint64_t lobby, uint32_t ip, uint16_t port, uint64_t steamIdGameServer);
typedef void (*ServersConnectedCb)(void);
typedef void (*ServersDisconnectedCb)(int32_t eResult);
typedef void (*ServersConnectFailureCb)(int32_t eResult);
typedef void (*P2PSessionConnectFailCb)(uint64_t steamIdRemote, uint8_t eP2PSessionError);
typedef void (*P2PSessionRequestCb)(uint64_t steamIdRemote);
typedef void (*ServerRespondedCb)(void *hRequest, int32_t iServer);
typedef void (*ServerFailedToRespondCb)(void *hRequest, int32_t iServer);
typedef void (*RefreshCompleteCb)(void *hRequest, uint32_t eMatchMakingServerResponse);
typedef void (*GameJoinRequestCb)(uint64_t steamIdFriend, uint64_t steamIdLobby);
typedef void (*DlcInstalledCb)(uint32_t appId);
typedef void (*PolicyResponseCb)(int32_t bSecure);
typedef void (*ValidateAuthTicketResponseCb)(uint64_t steamId, uint32_t eAuthSessionResponse);

/* ---------------------------------------------------------------------------------------------------------------- */
/* Small helpers: owned strings, keyed lists, peer sets, callback queues */

static char *dup_str(const char *s)
{
	size_t n = strlen(s ? s : "") + 1;
	char *d = malloc(n);
	if (!d)
		abort();
	memcpy(d, s ? s : "", n);
	return d;
}

/* A keyed entry: lobby data (key -> value), stats (key -> number), unlocked achievements (key) */
typedef struct item {
	struct item *next;
	char *key;
	char *value;
	int32_t number;
} item;

static item *item_find(item *list, const char *key)
{
	for (; list; list = list->next)
		if (strcmp(list->key, key) == 0)
			return list;
	return NULL;
}

static item *item_get(item **list, const char *key)
{
	item *it = item_find(*list, key);
	if (!it) {
		it = calloc(1, sizeof *it);
		if (!it)
			abort();
		it->key = dup_str(key);
		it->value = dup_str("");
		it->next = *list;
		*list = it;
	}
	return it;
}

/* Sets key to value; answers whether anything changed. */
static int item_set_value(item **list, const char *key, const char *value)
{
	item *it = item_find(*list, key);
	if (it && strcmp(it->value, value) == 0)
		return 0;
	it = item_get(list, key);
	free(it->value);
	it->value = dup_str(value);
	return 1;
}

static void item_free_all(item **list)
{
	while (*list) {
		item *it = *list;
		*list = it->next;
		free(it->key);
		free(it->value);
		free(it);
	}
}

/* Remote ids with an open P2P session */
typedef struct peer {
	struct peer *next;
	uint64_t id;
} peer;

static void peer_open(peer **list, uint64_t id)
{
	peer *p;
	for (p = *list; p; p = p->next)
		if (p->id == id)
			return;
	p = malloc(sizeof *p);
	if (!p)
		abort();
	p->id = id;
	p->next = *list;
	*list = p;
}

static int peer_close(peer **list, uint64_t id)
{
	for (; *list; list = &(*list)->next)
		if ((*list)->id == id) {
			peer *p = *list;
			*list = p->next;
			free(p);
			return 1;
		}
	return 0;
}

static void peer_free_all(peer **list)
{
	while (*list)
		peer_close(list, (*list)->id);
}

enum event_kind {
	EV_USER_STATS_RECEIVED, EV_GLOBAL_STATS_RECEIVED, EV_USER_STATS_STORED,
	EV_LOBBY_MATCH_LIST, EV_LOBBY_CREATED, EV_LOBBY_ENTERED, EV_LOBBY_DATA_UPDATED, EV_LOBBY_GAME_CREATED,
	EV_SERVER_RESPONDED, EV_REFRESH_COMPLETE,
	EV_SGS_SERVERS_CONNECTED, EV_SGS_POLICY_RESPONSE
};

typedef struct event {
	struct event *next;
	enum event_kind kind;
	uint64_t id1, id2;
	uint32_t n1;
	uint16_t port;
	int32_t i1;
	void *ptr;
	uint64_t *ids;          /* lobby list result, handed over on delivery */
} event;

typedef struct queue {
	event *head, *tail;
} queue;

static event *post(queue *q, enum event_kind kind)
{
	event *e = calloc(1, sizeof *e);
	if (!e)
		abort();
	e->kind = kind;
	if (q->tail)
		q->tail->next = e;
	else
		q->head = e;
	q->tail = e;
	return e;
}

static void free_events(event *e)
{
	while (e) {
		event *next = e->next;
		free(e->ids);
		free(e);
		e = next;
	}
}

/* ---------------------------------------------------------------------------------------------------------------- */
/* State */

static pthread_mutex_t g_lock = PTHREAD_MUTEX_INITIALIZER;
#define LOCK() pthread_mutex_lock(&g_lock)
#define UNLOCK() pthread_mutex_unlock(&g_lock)

/* Lobbies this process created; this user is the owner and only member of each */
typedef struct lobby {
	struct lobby *next;
	uint64_t id;
	int32_t type;
	int32_t max_members;
	int joinable;
	item *data;
	item *member_data;
	uint32_t server_ip;
	uint16_t server_port;
	uint64_t server_id;
} lobby;

/* A listed game server, laid out after Steam's gameserveritem_t fields the game reads */
typedef struct server_item {
	uint32_t app_id;
	uint64_t steam_id;
	char name[64];
	char map[32];
	char game_dir[32];
	char description[64];
	int32_t max_players, bot_players;
	int password, dedicated, secure;
} server_item;

/* A server list request: holds at most this process's own game server */
typedef struct server_request {
	int count;
	server_item item;
} server_request;

static struct {
	int initialized;
	char *name;
	struct {
		OverlayStatusChangeCb overlayStatusChange;
		UserStatsReceivedCb userStatsReceived;
		GlobalStatsReceivedCb globalStatsReceived;
		UserStatsStoredCb userStatsStored;
		TextInputDismissedCb textInputDismissed;
		LeaderboardFoundCb leaderboardFound;
		LeaderboardInitializedCb leaderboardInitialized;
		LeaderboardFriendScoreDownloadedCb leaderboardFriendScoreDownloaded;
		LeaderboardCompletedFriendScoreDownloadCb leaderboardCompletedFriendScoreDownload;
		LobbyMatchListCb lobbyMatchList;
		LobbyCreatedCb lobbyCreated;
		LobbyEnteredCb lobbyEntered;
		LobbyChatUpdatedCb lobbyChatUpdated;
		LobbyDataUpdatedCb lobbyDataUpdated;
		LobbyGameCreatedCb lobbyGameCreated;
		ServersConnectedCb serversConnected;
		ServersDisconnectedCb serversDisconnected;
		ServersConnectFailureCb serversConnectFailure;
		P2PSessionConnectFailCb p2pSessionConnectFail;
		P2PSessionRequestCb p2pSessionRequest;
		ServerRespondedCb serverResponded;
		ServerFailedToRespondCb serverFailedToRespond;
		RefreshCompleteCb refreshComplete;
		GameJoinRequestCb gameJoinRequest;
		DlcInstalledCb dlcInstalled;
	} cb;
	queue events;
	lobby *lobbies;
	uint32_t lobby_counter;
	uint64_t *lobby_results;
	uint32_t lobby_result_count;
	server_request lan_request, internet_request;
	peer *sessions;
} g_client;

static struct {
	int initialized;
	int logged_on;
	int heartbeats;
	uint32_t logon_counter;
	char product[64];
	server_item info;
	struct {
		ServersConnectedCb serversConnected;
		ServersDisconnectedCb serversDisconnected;
		ServersConnectFailureCb serversConnectFailure;
		PolicyResponseCb policyResponse;
		ValidateAuthTicketResponseCb validateAuthTicketResponse;
		P2PSessionConnectFailCb p2pSessionConnectFail;
		P2PSessionRequestCb p2pSessionRequest;
	} cb;
	queue events;
	peer *sessions;
} g_server;

/* The user's stats and achievements: kept like Steam keeps them, for the whole process */
static item *g_stats;
static item *g_achievements;

static const char *standin_user(void)
{
	const char *user = getenv("STEAMWORKS_STANDIN_USER");
	return (user && *user) ? user : NULL;
}

static lobby *find_lobby(uint64_t id)
{
	lobby *l;
	for (l = g_client.lobbies; l; l = l->next)
		if (l->id == id)
			return l;
	return NULL;
}

static void free_lobby(lobby *l)
{
	item_free_all(&l->data);
	item_free_all(&l->member_data);
	free(l);
}

static void copy_field(char *dest, size_t size, const char *src)
{
	snprintf(dest, size, "%s", src ? src : "");
}

/* ---------------------------------------------------------------------------------------------------------------- */
/* Steamworks.Steam: start, callbacks, shutdown, user, overlay */

EXPORT uint8_t Initialize(OverlayStatusChangeCb overlayStatusChange, UserStatsReceivedCb userStatsReceived,
	GlobalStatsReceivedCb globalStatsReceived, UserStatsStoredCb userStatsStored, TextInputDismissedCb textInputDismissed,
	LeaderboardFoundCb leaderboardFound, LeaderboardInitializedCb leaderboardInitialized,
	LeaderboardFriendScoreDownloadedCb leaderboardFriendScoreDownloaded,
	LeaderboardCompletedFriendScoreDownloadCb leaderboardCompletedFriendScoreDownload, LobbyMatchListCb lobbyMatchList,
	LobbyCreatedCb lobbyCreated, LobbyEnteredCb lobbyEntered, LobbyChatUpdatedCb lobbyChatUpdated,
	LobbyDataUpdatedCb lobbyDataUpdated, LobbyGameCreatedCb lobbyGameCreated, ServersConnectedCb serversConnected,
	ServersDisconnectedCb serversDisconnected, ServersConnectFailureCb serversConnectFailure,
	P2PSessionConnectFailCb p2pSessionConnectFail, P2PSessionRequestCb p2pSessionRequest,
	ServerRespondedCb serverResponded, ServerFailedToRespondCb serverFailedToRespond, RefreshCompleteCb refreshComplete,
	GameJoinRequestCb gameJoinRequest, DlcInstalledCb dlcInstalled)
{
	const char *user = standin_user();
	if (!user)
		return 0;

	LOCK();
	if (!g_client.name || strcmp(g_client.name, user) != 0) {
		free(g_client.name);
		g_client.name = dup_str(user);
	}
	g_client.cb.overlayStatusChange = overlayStatusChange;
	g_client.cb.userStatsReceived = userStatsReceived;
	g_client.cb.globalStatsReceived = globalStatsReceived;
	g_client.cb.userStatsStored = userStatsStored;
	g_client.cb.textInputDismissed = textInputDismissed;
	g_client.cb.leaderboardFound = leaderboardFound;
	g_client.cb.leaderboardInitialized = leaderboardInitialized;
	g_client.cb.leaderboardFriendScoreDownloaded = leaderboardFriendScoreDownloaded;
	g_client.cb.leaderboardCompletedFriendScoreDownload = leaderboardCompletedFriendScoreDownload;
	g_client.cb.lobbyMatchList = lobbyMatchList;
	g_client.cb.lobbyCreated = lobbyCreated;
	g_client.cb.lobbyEntered = lobbyEntered;
	g_client.cb.lobbyChatUpdated = lobbyChatUpdated;
	g_client.cb.lobbyDataUpdated = lobbyDataUpdated;
	g_client.cb.lobbyGameCreated = lobbyGameCreated;
	g_client.cb.serversConnected = serversConnected;
	g_client.cb.serversDisconnected = serversDisconnected;
	g_client.cb.serversConnectFailure = serversConnectFailure;
	g_client.cb.p2pSessionConnectFail = p2pSessionConnectFail;
	g_client.cb.p2pSessionRequest = p2pSessionRequest;
	g_client.cb.serverResponded = serverResponded;
	g_client.cb.serverFailedToRespond = serverFailedToRespond;
	g_client.cb.refreshComplete = refreshComplete;
	g_client.cb.gameJoinRequest = gameJoinRequest;
	g_client.cb.dlcInstalled = dlcInstalled;
	g_client.initialized = 1;
	UNLOCK();
	return 1;
}

static void deliver_client_event(event *e)
{
	switch (e->kind) {
	case EV_USER_STATS_RECEIVED:
		if (g_client.cb.userStatsReceived)
			g_client.cb.userStatsReceived(STANDIN_APP_ID, e->i1, e->n1);
		break;
	case EV_GLOBAL_STATS_RECEIVED:
		if (g_client.cb.globalStatsReceived)
			g_client.cb.globalStatsReceived(STANDIN_APP_ID, k_EResultOK);
		break;
	case EV_USER_STATS_STORED:
		if (g_client.cb.userStatsStored)
			g_client.cb.userStatsStored(1);
		break;
	case EV_LOBBY_MATCH_LIST:
		LOCK();
		free(g_client.lobby_results);
		g_client.lobby_results = e->ids;
		g_client.lobby_result_count = e->n1;
		e->ids = NULL;
		UNLOCK();
		if (g_client.cb.lobbyMatchList)
			g_client.cb.lobbyMatchList(e->n1, 0);
		break;
	case EV_LOBBY_CREATED:
		if (g_client.cb.lobbyCreated)
			g_client.cb.lobbyCreated(k_EResultOK, e->id1);
		break;
	case EV_LOBBY_ENTERED:
		if (g_client.cb.lobbyEntered)
			g_client.cb.lobbyEntered(e->id1, 0, 0, e->n1);
		break;
	case EV_LOBBY_DATA_UPDATED:
		if (g_client.cb.lobbyDataUpdated)
			g_client.cb.lobbyDataUpdated(e->id1, e->id2, 1);
		break;
	case EV_LOBBY_GAME_CREATED:
		if (g_client.cb.lobbyGameCreated)
			g_client.cb.lobbyGameCreated(e->id1, e->n1, e->port, e->id2);
		break;
	case EV_SERVER_RESPONDED:
		if (g_client.cb.serverResponded)
			g_client.cb.serverResponded(e->ptr, e->i1);
		break;
	case EV_REFRESH_COMPLETE:
		if (g_client.cb.refreshComplete)
			g_client.cb.refreshComplete(e->ptr, e->n1);
		break;
	default:
		break;
	}
}

/* Delivers what was queued before this call; what the callbacks queue waits for the next call. */
EXPORT void RunCallbacks(void)
{
	event *e, *next;

	LOCK();
	e = g_client.events.head;
	g_client.events.head = g_client.events.tail = NULL;
	UNLOCK();
	for (; e; e = next) {
		next = e->next;
		e->next = NULL;
		if (g_client.initialized)
			deliver_client_event(e);
		free_events(e);
	}
}

/* The user logs off: its lobbies empty out and are gone, pending callbacks and P2P sessions are dropped.
   Stats and achievements stay, as Steam keeps them. */
EXPORT void Shutdown(void)
{
	LOCK();
	g_client.initialized = 0;
	memset(&g_client.cb, 0, sizeof g_client.cb);
	free_events(g_client.events.head);
	g_client.events.head = g_client.events.tail = NULL;
	while (g_client.lobbies) {
		lobby *l = g_client.lobbies;
		g_client.lobbies = l->next;
		free_lobby(l);
	}
	free(g_client.lobby_results);
	g_client.lobby_results = NULL;
	g_client.lobby_result_count = 0;
	memset(&g_client.lan_request, 0, sizeof g_client.lan_request);
	memset(&g_client.internet_request, 0, sizeof g_client.internet_request);
	peer_free_all(&g_client.sessions);
	UNLOCK();
}

EXPORT uint32_t GetAppID(void)
{
	return g_client.initialized ? STANDIN_APP_ID : 0;
}

EXPORT uint32_t GetUserAccountID(void)
{
	return g_client.initialized ? STANDIN_ACCOUNT_ID : 0;
}

EXPORT const char *GetPlayersName(void)
{
	return (g_client.initialized && g_client.name) ? g_client.name : "";
}

/* Steam answers "[unknown]" for a user whose persona it doesn't know: everybody but this user. */
EXPORT const char *GetFriendNameByID(uint32_t accountId)
{
	if (g_client.initialized && accountId == STANDIN_ACCOUNT_ID)
		return g_client.name;
	return "[unknown]";
}

/* Nobody else exists, so the friends list is empty. */
EXPORT uint32_t GetFriendCount(void)
{
	return 0;
}

EXPORT uint32_t GetFriendByIndex(int32_t index)
{
	return 0;
}

/* No user has an avatar image: the handle is -1, which SteamAvatarTextureResolver reads as "no handle". */
EXPORT uint32_t GetMediumFriendAvatar(uint32_t accountId)
{
	return 0xFFFFFFFFu;
}

EXPORT uint8_t GetImageSize(uint32_t image, uint32_t *width, uint32_t *height)
{
	if (width)
		*width = 0;
	if (height)
		*height = 0;
	return 0;
}

EXPORT uint8_t GetImageRGBA(uint32_t image, uint8_t *dest, uint32_t destSize)
{
	return 0;
}

/* The overlay is never enabled, so nothing it would show opens. */
EXPORT uint8_t IsOverlayEnabled(void)
{
	return 0;
}

EXPORT void ActivateStatsOverlay(void)
{
}

EXPORT void ActivateGameOverlayToUser(const char *dialog, uint64_t steamId)
{
}

EXPORT void ActivateGameOverlayInviteDialog(uint64_t steamIdLobby)
{
}

EXPORT void OpenFullGameStorePage(uint32_t appId)
{
}

/* The gamepad text box exists only in Steam's Big Picture overlay, which never shows here. */
EXPORT uint8_t ShowGamepadTextInput(int32_t passwordMode, int32_t multipleLines, const char *description, uint32_t charMax)
{
	return 0;
}

/* DLC ownership: nothing is owned. */
EXPORT uint8_t IsSubscribedApp(uint32_t appId)
{
	return 0;
}

/* ---------------------------------------------------------------------------------------------------------------- */
/* Steamworks.Steam.Stats */

EXPORT uint8_t GetCurrentStats(void)
{
	event *e;
	LOCK();
	if (!g_client.initialized) {
		UNLOCK();
		return 0;
	}
	e = post(&g_client.events, EV_USER_STATS_RECEIVED);
	e->i1 = k_EResultOK;
	e->n1 = STANDIN_ACCOUNT_ID;
	UNLOCK();
	return 1;
}

/* Stats exist for this user only; asking for anyone else's fails. */
EXPORT void RequestUserStats(int32_t accountId)
{
	event *e;
	LOCK();
	if (g_client.initialized) {
		e = post(&g_client.events, EV_USER_STATS_RECEIVED);
		e->i1 = ((uint32_t)accountId == STANDIN_ACCOUNT_ID) ? k_EResultOK : k_EResultFail;
		e->n1 = (uint32_t)accountId;
	}
	UNLOCK();
}

EXPORT void RequestGlobalStats(void)
{
	LOCK();
	if (g_client.initialized)
		post(&g_client.events, EV_GLOBAL_STATS_RECEIVED);
	UNLOCK();
}

EXPORT int32_t GetProgressStat(const char *statId)
{
	item *it;
	int32_t value = 0;
	LOCK();
	if (g_client.initialized && statId && (it = item_find(g_stats, statId)))
		value = it->number;
	UNLOCK();
	return value;
}

EXPORT void SetProgressStat(const char *statId, int32_t value)
{
	LOCK();
	if (g_client.initialized && statId)
		item_get(&g_stats, statId)->number = value;
	UNLOCK();
}

/* A global stat is the sum of every user's value of that stat: here, this user's. */
EXPORT int64_t GetGlobalStat(const char *statId)
{
	return GetProgressStat(statId);
}

EXPORT void UnlockAchievement(const char *achievementId)
{
	LOCK();
	if (g_client.initialized && achievementId)
		item_get(&g_achievements, achievementId);
	UNLOCK();
}

EXPORT uint8_t GetUserAchievement(uint32_t accountId, const char *name, int32_t *achieved)
{
	uint8_t known = 0;
	int32_t unlocked = 0;
	LOCK();
	if (g_client.initialized && accountId == STANDIN_ACCOUNT_ID && name) {
		known = 1;
		unlocked = item_find(g_achievements, name) != NULL;
	}
	UNLOCK();
	if (achieved)
		*achieved = unlocked;
	return known;
}

/* Stats and achievements are already where they are kept; storing them always succeeds. */
EXPORT void CommitStats(void)
{
	LOCK();
	if (g_client.initialized)
		post(&g_client.events, EV_USER_STATS_STORED);
	UNLOCK();
}

/* ---------------------------------------------------------------------------------------------------------------- */
/* Steamworks.Steam.Matchmaking */

EXPORT void CreateLobby(int32_t lobbyType, int32_t maxMembers)
{
	lobby *l;
	event *e;
	LOCK();
	if (!g_client.initialized) {
		UNLOCK();
		return;
	}
	l = calloc(1, sizeof *l);
	if (!l)
		abort();
	l->id = LOBBY_ID_BASE | ++g_client.lobby_counter;
	l->type = lobbyType;
	l->max_members = maxMembers;
	l->joinable = 1;
	l->next = g_client.lobbies;
	g_client.lobbies = l;
	e = post(&g_client.events, EV_LOBBY_CREATED);
	e->id1 = l->id;
	e = post(&g_client.events, EV_LOBBY_ENTERED);
	e->id1 = l->id;
	e->n1 = k_EChatRoomEnterResponseSuccess;
	UNLOCK();
}

/* Every lobby that exists already has this user in it; any other id names no lobby. */
EXPORT void JoinLobby(uint64_t steamIdLobby)
{
	event *e;
	LOCK();
	if (g_client.initialized) {
		e = post(&g_client.events, EV_LOBBY_ENTERED);
		e->id1 = steamIdLobby;
		e->n1 = find_lobby(steamIdLobby) ? k_EChatRoomEnterResponseSuccess : k_EChatRoomEnterResponseDoesntExist;
	}
	UNLOCK();
}

/* The lobby's only member leaves: the lobby is gone. */
EXPORT void LeaveLobby(uint64_t steamIdLobby)
{
	lobby **p;
	LOCK();
	for (p = &g_client.lobbies; *p; p = &(*p)->next)
		if ((*p)->id == steamIdLobby) {
			lobby *l = *p;
			*p = l->next;
			free_lobby(l);
			break;
		}
	UNLOCK();
}

/* Public and invisible lobbies that are joinable show in searches; private and friends-only ones don't. */
EXPORT void RequestLobbyList(void)
{
	lobby *l;
	uint32_t count = 0;
	event *e;
	LOCK();
	if (!g_client.initialized) {
		UNLOCK();
		return;
	}
	e = post(&g_client.events, EV_LOBBY_MATCH_LIST);
	for (l = g_client.lobbies; l; l = l->next)
		count++;
	e->ids = calloc(count ? count : 1, sizeof *e->ids);
	if (!e->ids)
		abort();
	for (l = g_client.lobbies; l; l = l->next)
		if ((l->type == k_ELobbyTypePublic || l->type == k_ELobbyTypeInvisible) && l->joinable)
			e->ids[e->n1++] = l->id;
	UNLOCK();
}

EXPORT uint64_t GetLobbyByIndex(int32_t index)
{
	uint64_t id = 0;
	LOCK();
	if (index >= 0 && (uint32_t)index < g_client.lobby_result_count)
		id = g_client.lobby_results[index];
	UNLOCK();
	return id;
}

EXPORT int32_t GetNumLobbyMembers(uint64_t steamIdLobby)
{
	int32_t count;
	LOCK();
	count = find_lobby(steamIdLobby) ? 1 : 0;
	UNLOCK();
	return count;
}

EXPORT uint32_t GetLobbyMemberByIndex(uint64_t steamIdLobby, int32_t index)
{
	uint32_t member;
	LOCK();
	member = (index == 0 && find_lobby(steamIdLobby)) ? STANDIN_ACCOUNT_ID : 0;
	UNLOCK();
	return member;
}

EXPORT uint32_t GetLobbyOwner(uint64_t steamIdLobby)
{
	uint32_t owner;
	LOCK();
	owner = find_lobby(steamIdLobby) ? STANDIN_ACCOUNT_ID : 0;
	UNLOCK();
	return owner;
}

EXPORT int32_t GetLobbyMemberLimit(uint64_t steamIdLobby)
{
	lobby *l;
	int32_t limit;
	LOCK();
	l = find_lobby(steamIdLobby);
	limit = l ? l->max_members : 0;
	UNLOCK();
	return limit;
}

EXPORT const char *GetLobbyData(uint64_t steamIdLobby, const char *key)
{
	lobby *l;
	item *it = NULL;
	LOCK();
	if (key && (l = find_lobby(steamIdLobby)))
		it = item_find(l->data, key);
	UNLOCK();
	return it ? it->value : "";
}

/* Members (this user) hear of every change through LobbyDataUpdated; setting the same value again changes nothing. */
EXPORT uint8_t SetLobbyData(uint64_t steamIdLobby, const char *key, const char *value)
{
	lobby *l;
	event *e;
	LOCK();
	if (!key || !value || !(l = find_lobby(steamIdLobby))) {
		UNLOCK();
		return 0;
	}
	if (item_set_value(&l->data, key, value)) {
		e = post(&g_client.events, EV_LOBBY_DATA_UPDATED);
		e->id1 = steamIdLobby;
		e->id2 = steamIdLobby;
	}
	UNLOCK();
	return 1;
}

EXPORT const char *GetLobbyMemberData(uint64_t steamIdLobby, uint32_t accountId, const char *key)
{
	lobby *l;
	item *it = NULL;
	LOCK();
	if (key && accountId == STANDIN_ACCOUNT_ID && (l = find_lobby(steamIdLobby)))
		it = item_find(l->member_data, key);
	UNLOCK();
	return it ? it->value : "";
}

EXPORT void SetLobbyMemberData(uint64_t steamIdLobby, const char *key, const char *value)
{
	lobby *l;
	event *e;
	LOCK();
	if (key && value && (l = find_lobby(steamIdLobby)) && item_set_value(&l->member_data, key, value)) {
		e = post(&g_client.events, EV_LOBBY_DATA_UPDATED);
		e->id1 = steamIdLobby;
		e->id2 = USER_ID(STANDIN_ACCOUNT_ID);
	}
	UNLOCK();
}

EXPORT void SetLobbyGameServer(uint64_t steamIdLobby, uint32_t ip, uint16_t port, uint64_t steamIdGameServer)
{
	lobby *l;
	event *e;
	LOCK();
	if ((l = find_lobby(steamIdLobby))) {
		l->server_ip = ip;
		l->server_port = port;
		l->server_id = steamIdGameServer;
		e = post(&g_client.events, EV_LOBBY_GAME_CREATED);
		e->id1 = steamIdLobby;
		e->id2 = steamIdGameServer;
		e->n1 = ip;
		e->port = port;
	}
	UNLOCK();
}

EXPORT uint8_t SetLobbyType(uint64_t steamIdLobby, int32_t lobbyType)
{
	lobby *l;
	LOCK();
	if ((l = find_lobby(steamIdLobby)))
		l->type = lobbyType;
	UNLOCK();
	return l != NULL;
}

EXPORT uint8_t SetLobbyJoinable(uint64_t steamIdLobby, int32_t joinable)
{
	lobby *l;
	LOCK();
	if ((l = find_lobby(steamIdLobby)))
		l->joinable = joinable != 0;
	UNLOCK();
	return l != NULL;
}

/* There is nobody to invite. */
EXPORT uint8_t InviteUserToLobby(uint64_t steamIdLobby, uint32_t inviteeAccountId)
{
	return 0;
}

/* ---------------------------------------------------------------------------------------------------------------- */
/* Steamworks.Steam.MatchmakingServers */

/* filters: "key|value|key|value..." with nFilters pairs (Valve's master-server filter keys) */
static int server_matches(const server_item *s, const char *filters, uint32_t nFilters)
{
	char buffer[512];
	char *save = NULL, *key, *value;
	uint32_t i;

	copy_field(buffer, sizeof buffer, filters);
	key = strtok_r(buffer, "|", &save);
	for (i = 0; i < nFilters && key; i++, key = strtok_r(NULL, "|", &save)) {
		value = strtok_r(NULL, "|", &save);
		if (!value)
			value = "";
		if (strcasecmp(key, "gamedir") == 0 && strcasecmp(s->game_dir, value) != 0)
			return 0;
		if (strcasecmp(key, "map") == 0 && strcasecmp(s->map, value) != 0)
			return 0;
		if (strcasecmp(key, "dedicated") == 0 && !s->dedicated)
			return 0;
		if (strcasecmp(key, "secure") == 0 && !s->secure)
			return 0;
	}
	return 1;
}

/* Lists this process's game server when it is logged on, advertised (heartbeats) and matches; answers through
   ServerResponded for each server, then RefreshComplete. */
static void request_servers(server_request *request, uint32_t appId, const char *filters, uint32_t nFilters)
{
	event *e;
	request->count = 0;
	if (g_server.initialized && g_server.logged_on && g_server.heartbeats && g_server.info.app_id == appId
	    && server_matches(&g_server.info, filters, nFilters)) {
		request->item = g_server.info;
		request->count = 1;
		e = post(&g_client.events, EV_SERVER_RESPONDED);
		e->ptr = request;
		e->i1 = 0;
	}
	e = post(&g_client.events, EV_REFRESH_COMPLETE);
	e->ptr = request;
	e->n1 = request->count ? eServerResponded : eNoServersListedOnMasterServer;
}

EXPORT void RequestInternetServerList(uint32_t appId, const char *filters, uint32_t nFilters)
{
	LOCK();
	if (g_client.initialized)
		request_servers(&g_client.internet_request, appId, filters, nFilters);
	UNLOCK();
}

EXPORT void RequestLANServerList(uint32_t appId)
{
	LOCK();
	if (g_client.initialized)
		request_servers(&g_client.lan_request, appId, "", 0);
	UNLOCK();
}

EXPORT void *GetServerDetails(void *hRequest, int32_t iServer)
{
	server_request *request = hRequest;
	if ((request != &g_client.lan_request && request != &g_client.internet_request) || iServer < 0 || iServer >= request->count)
		return NULL;
	return &request->item;
}

EXPORT const char *GameServerItem_GetName(void *gameServerItem)
{
	return gameServerItem ? ((server_item *)gameServerItem)->name : "";
}

EXPORT uint32_t GameServerItem_GetAppId(void *gameServerItem)
{
	return gameServerItem ? ((server_item *)gameServerItem)->app_id : 0;
}

EXPORT uint64_t GameServerItem_GetSteamId(void *gameServerItem)
{
	return gameServerItem ? ((server_item *)gameServerItem)->steam_id : 0;
}

/* ---------------------------------------------------------------------------------------------------------------- */
/* Steamworks.Steam.GameServer */

EXPORT uint8_t SGS_Init(uint16_t authenticationPort, uint16_t gameServerPort, uint16_t masterServerUpdaterPort,
	const char *versionString, ServersConnectedCb serversConnected, ServersDisconnectedCb serversDisconnected,
	ServersConnectFailureCb serversConnectFailure, PolicyResponseCb policyResponse,
	ValidateAuthTicketResponseCb validateAuthTicketResponse, P2PSessionConnectFailCb p2pSessionConnectFail,
	P2PSessionRequestCb p2pSessionRequest)
{
	if (!standin_user())
		return 0;

	LOCK();
	g_server.cb.serversConnected = serversConnected;
	g_server.cb.serversDisconnected = serversDisconnected;
	g_server.cb.serversConnectFailure = serversConnectFailure;
	g_server.cb.policyResponse = policyResponse;
	g_server.cb.validateAuthTicketResponse = validateAuthTicketResponse;
	g_server.cb.p2pSessionConnectFail = p2pSessionConnectFail;
	g_server.cb.p2pSessionRequest = p2pSessionRequest;
	if (!g_server.initialized) {
		memset(&g_server.info, 0, sizeof g_server.info);
		g_server.info.app_id = STANDIN_APP_ID;
		g_server.initialized = 1;
	}
	UNLOCK();
	return 1;
}

EXPORT void SGS_Shutdown(void)
{
	LOCK();
	g_server.initialized = 0;
	g_server.logged_on = 0;
	g_server.heartbeats = 0;
	g_server.product[0] = '\0';
	memset(&g_server.info, 0, sizeof g_server.info);
	memset(&g_server.cb, 0, sizeof g_server.cb);
	free_events(g_server.events.head);
	g_server.events.head = g_server.events.tail = NULL;
	peer_free_all(&g_server.sessions);
	UNLOCK();
}

EXPORT void SGS_RunCallbacks(void)
{
	event *e, *next;

	LOCK();
	e = g_server.events.head;
	g_server.events.head = g_server.events.tail = NULL;
	UNLOCK();
	for (; e; e = next) {
		next = e->next;
		e->next = NULL;
		if (g_server.initialized) {
			if (e->kind == EV_SGS_SERVERS_CONNECTED && g_server.cb.serversConnected)
				g_server.cb.serversConnected();
			else if (e->kind == EV_SGS_POLICY_RESPONSE && g_server.cb.policyResponse)
				g_server.cb.policyResponse(e->i1);
		}
		free_events(e);
	}
}

/* Logs on under a fresh anonymous game-server id: ServersConnected, then the (not VAC-secure) policy. */
EXPORT void LogOnAnonymous(void)
{
	event *e;
	LOCK();
	if (g_server.initialized && !g_server.logged_on) {
		g_server.logged_on = 1;
		g_server.info.steam_id = ANON_SERVER_ID_BASE | ++g_server.logon_counter;
		post(&g_server.events, EV_SGS_SERVERS_CONNECTED);
		e = post(&g_server.events, EV_SGS_POLICY_RESPONSE);
		e->i1 = g_server.info.secure;
	}
	UNLOCK();
}

EXPORT void LogOff(void)
{
	LOCK();
	g_server.logged_on = 0;
	g_server.info.steam_id = 0;
	UNLOCK();
}

EXPORT uint64_t GetSteamID(void)
{
	return g_server.logged_on ? g_server.info.steam_id : 0;
}

/* Heartbeats advertise the server to server browsers (the lists above). */
EXPORT void EnableHeartbeats(int32_t active)
{
	LOCK();
	if (g_server.initialized)
		g_server.heartbeats = active != 0;
	UNLOCK();
}

EXPORT void SetProduct(const char *product)
{
	LOCK();
	if (g_server.initialized)
		copy_field(g_server.product, sizeof g_server.product, product);
	UNLOCK();
}

EXPORT void SetGameDescription(const char *description)
{
	LOCK();
	if (g_server.initialized)
		copy_field(g_server.info.description, sizeof g_server.info.description, description);
	UNLOCK();
}

EXPORT void SetModDir(const char *modDir)
{
	LOCK();
	if (g_server.initialized)
		copy_field(g_server.info.game_dir, sizeof g_server.info.game_dir, modDir);
	UNLOCK();
}

EXPORT void SetServerName(const char *serverName)
{
	LOCK();
	if (g_server.initialized)
		copy_field(g_server.info.name, sizeof g_server.info.name, serverName);
	UNLOCK();
}

EXPORT void SetMapName(const char *mapName)
{
	LOCK();
	if (g_server.initialized)
		copy_field(g_server.info.map, sizeof g_server.info.map, mapName);
	UNLOCK();
}

EXPORT void SetDedicatedServer(int32_t dedicated)
{
	LOCK();
	if (g_server.initialized)
		g_server.info.dedicated = dedicated != 0;
	UNLOCK();
}

EXPORT void SetPasswordProtected(int32_t passwordProtected)
{
	LOCK();
	if (g_server.initialized)
		g_server.info.password = passwordProtected != 0;
	UNLOCK();
}

EXPORT void SetMaxPlayerCount(int32_t playersMax)
{
	LOCK();
	if (g_server.initialized)
		g_server.info.max_players = playersMax;
	UNLOCK();
}

EXPORT void SetBotPlayerCount(int32_t botPlayers)
{
	LOCK();
	if (g_server.initialized)
		g_server.info.bot_players = botPlayers;
	UNLOCK();
}

/* ---------------------------------------------------------------------------------------------------------------- */
/* Steamworks.Steam.Networking and Steamworks.Steam.GameServer.Networking: P2P packets reach nobody */

/* Steam takes a packet for sending when the remote id is valid and the size fits the send type
   (1200 bytes unreliable, 1 MB reliable); the session it opens never reaches anyone. */
static uint8_t send_p2p(int live, peer **sessions, uint64_t remote, const void *data, uint32_t size, int32_t sendType)
{
	uint32_t limit = (sendType == k_EP2PSendUnreliable || sendType == k_EP2PSendUnreliableNoDelay) ? 1200u : 1048576u;
	if (!live || remote == 0 || (size && !data) || size > limit)
		return 0;
	peer_open(sessions, remote);
	return 1;
}

static uint8_t no_packet(uint32_t *msgSize, uint64_t *remote)
{
	if (msgSize)
		*msgSize = 0;
	if (remote)
		*remote = 0;
	return 0;
}

EXPORT uint8_t SendP2PPacket(uint64_t remote, const void *data, uint32_t size, int32_t sendType, int32_t channel)
{
	uint8_t sent;
	LOCK();
	sent = send_p2p(g_client.initialized, &g_client.sessions, remote, data, size, sendType);
	UNLOCK();
	return sent;
}

EXPORT uint8_t IsP2PPacketAvailable(uint32_t *msgSize, int32_t channel)
{
	return no_packet(msgSize, NULL);
}

EXPORT uint8_t ReadP2PPacket(void *dest, uint32_t destSize, uint32_t *msgSize, uint64_t *remote, int32_t channel)
{
	return no_packet(msgSize, remote);
}

EXPORT uint8_t AcceptP2PSessionWithUser(uint64_t remote)
{
	LOCK();
	if (g_client.initialized && remote != 0)
		peer_open(&g_client.sessions, remote);
	UNLOCK();
	return g_client.initialized && remote != 0;
}

EXPORT uint8_t CloseP2PSessionWithUser(uint64_t remote)
{
	uint8_t closed;
	LOCK();
	closed = (uint8_t)peer_close(&g_client.sessions, remote);
	UNLOCK();
	return closed;
}

EXPORT uint8_t SGS_SendP2PPacket(uint64_t remote, const void *data, uint32_t size, int32_t sendType, int32_t channel)
{
	uint8_t sent;
	LOCK();
	sent = send_p2p(g_server.initialized, &g_server.sessions, remote, data, size, sendType);
	UNLOCK();
	return sent;
}

EXPORT uint8_t SGS_IsP2PPacketAvailable(uint32_t *msgSize, int32_t channel)
{
	return no_packet(msgSize, NULL);
}

EXPORT uint8_t SGS_ReadP2PPacket(void *dest, uint32_t destSize, uint32_t *msgSize, uint64_t *remote, int32_t channel)
{
	return no_packet(msgSize, remote);
}

EXPORT uint8_t SGS_AcceptP2PSessionWithUser(uint64_t remote)
{
	LOCK();
	if (g_server.initialized && remote != 0)
		peer_open(&g_server.sessions, remote);
	UNLOCK();
	return g_server.initialized && remote != 0;
}
