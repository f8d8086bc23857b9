/*
 * Runs two game clients against one local game server and a captured web backend, and checks
 * connection, lobbies, match start, kicking and networked-object control end to end. One client
 * lives in this process. The other lives in a Peer load context with its own copies of the engine,
 * library and game assemblies, so both clients keep separate singletons and static events while
 * sharing the same runtime types. The constructor starts the server and feeds both clients the
 * same settings reply. Until then steps both engines together while the server answers on real
 * time.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Loader;
using System.Threading;
using MelbeTix;
using MelbeTix.Multiplayer;
using MelbeTix.Multiplayer.Events;
using UnityEngine;
using Xunit;

/// A second player's game in this process: the engine stand-in, the library and the game's scripts loaded again in their own
/// load context, so its statics (the scene, SFSEvent, the multiplayer client's singleton) are its own. Driven by reflection.
sealed class Peer : AssemblyLoadContext
{
	/// <summary>
	/// Only these assemblies are loaded again. Anything else, the runtime libraries included, falls
	/// back to the default context, so delegates and arrays can cross between the two games.
	/// </summary>
	static readonly string[] Own = { "UnityEngine", "MelbeTix", "MelbeTixGameConfig", "Game", "SmartFoxClientAPI", "Jayrock.Json", "LitJSON" };

	public Peer() : base("peer") { }

	protected override Assembly Load(AssemblyName name)
	{
		// Returning null lets the default context resolve the assembly. Each listed name is loaded
		// from its .dll next to the test binary.
		return Own.Contains(name.Name) ? LoadFromAssemblyPath(Path.Combine(AppContext.BaseDirectory, name.Name + ".dll")) : null;
	}

	public Type Type(string name)
	{
		// Searches the listed assemblies in order and returns the first match. An unknown name
		// makes First throw.
		return Own.Select(a => LoadFromAssemblyName(new AssemblyName(a)).GetType(name)).First(t => t != null);
	}

	public dynamic New(string type, params object[] args) { return Activator.CreateInstance(Type(type), args); }

	public dynamic Call(string type, string method, params object[] args)
	{
		// Static methods only. Overloads are picked by argument count alone, taking the first
		// public method with that name and count.
		return Type(type).GetMethods().First(m => m.Name == method && m.GetParameters().Length == args.Length).Invoke(null, args);
	}

	public dynamic Get(string type, string property) { return Type(type).GetProperty(property).GetValue(null); }

	/// <summary>
	/// One peer frame of the same 0.05 s that Until gives this process.
	/// </summary>
	public void Step() { Call("UnityEngine.Engine", "Step", 0.05f); }
}

/// The multiplayer jobs (E1-E9): Ann's client is this process's scene, Bob's is a Peer's; both talk to one game server
/// stand-in on a free loopback port, whose address they get from the web backend's settings reply.
public class MultiplayerTests : IDisposable
{
	/// <summary>
	/// Port 0 lets the server pick a free port, which it reports through Port for the settings
	/// reply.
	/// </summary>
	readonly GameServer server = new GameServer(0);
	readonly FormCapture web = new FormCapture();
	readonly List<string> log = new List<string>();
	readonly Peer peer = new Peer();
	MuseMultiplayerClient ann;
	dynamic bob;

	public MultiplayerTests()
	{
		server.Start();
		// The default reply for every web request. E5 relies on its result, 77, becoming the
		// scoring id.
		web.Reply = "{\"success\":true,\"errorCode\":\"0\",\"result\":77}";
		Support.UseBasePath(web.BasePath);
		Engine.Reset();
		SolraLio.NullUser();
		MuseUserData.ClearLocalUser();
		Debug.LogWritten += OnLog;
		string init = "{\"success\":true,\"errorCode\":\"0\",\"result\":{\"setting\":{\"socialNetwork\":\"Muse\",\"servers\":[{\"name\":\"test\",\"ip\":\"127.0.0.1\",\"port\":"
			+ server.Port + "}]},\"game\":{\"id\":5,\"title\":\"Game\",\"channelId\":6},\"gameUrl\":\"" + web.BasePath + "\"}}";
		// Both clients are initialised with the same key and the same settings reply, so they find
		// the same server address.
		SolraLio.Initialize("key", "secret");
		Assert.True(SolraLio.InitializeHandler(MuseResponse.Parse(init)));
		peer.Call("MelbeTix.SolraLio", "Initialize", "key", "secret");
		peer.Call("MelbeTix.SolraLio", "InitializeHandler", peer.Call("MelbeTix.MuseResponse", "Parse", init));
	}

	void OnLog(LogType type, string text) { log.Add(text); }

	public void Dispose()
	{
		// Leaves the lobby and server before the engine reset, so the next test does not inherit a
		// connected singleton.
		if (MuseMultiplayerClient.Instance != null) MuseMultiplayerClient.Instance.ExitMultiplayer();
		Engine.Reset();
		Debug.LogWritten -= OnLog;
		server.Dispose();
		web.Dispose();
	}

	MuseMultiplayerClient Ann(string login = "Ann")
	{
		MuseMultiplayerClient mp = new GameObject("Multiplayer").AddComponent<MuseMultiplayerClient>();
		mp.loginName = login;
		// Two levels whose array index (0 and 1) is what a lobby's level number selects, as E4
		// shows.
		mp.availableLevels = new[] { new MuseLevel { sceneName = "Level1", levelNumber = 1 }, new MuseLevel { sceneName = "Level2", levelNumber = 2 } };
		return mp;
	}

	dynamic Bob(string login = "Bob")
	{
		// The peer's types are not this process's types, so the client and its level array are
		// built by reflection and handled as dynamic.
		dynamic mp = peer.New("UnityEngine.GameObject", "Multiplayer").AddComponent(peer.Type("MuseMultiplayerClient"));
		mp.loginName = login;
		Array levels = Array.CreateInstance(peer.Type("MuseLevel"), 2);
		for (int i = 0; i < 2; i++)
		{
			dynamic level = peer.New("MuseLevel");
			level.sceneName = "Level" + (i + 1);
			level.levelNumber = i + 1;
			levels.SetValue(level, i);
		}
		mp.availableLevels = (dynamic) levels;
		return mp;
	}

	/// Runs both games' frames (0.05 s each, a few real milliseconds apart, so that game time outruns the server's replies
	/// by little) until the condition holds, for at least 40 simulated and 20 real seconds.
	void Until(Func<bool> done, string what)
	{
		System.Diagnostics.Stopwatch clock = System.Diagnostics.Stopwatch.StartNew();
		// The loop runs while either bound is unmet, so it stops only after 800 frames (40
		// simulated seconds) and 20 real seconds have both passed.
		for (int i = 0; i < 800 || clock.ElapsedMilliseconds < 20000; i++)
		{
			if (done()) return;
			Engine.Step(0.05f);
			peer.Step();
			// The short sleep gives the server and socket threads time to answer between frames.
			Thread.Sleep(5);
		}
		Assert.Fail("Timed out waiting for " + what);
	}

	void BothLoggedIn()
	{
		ann = Ann();
		bob = Bob();
		Until(() => ann.IsConnected && bob.IsConnected, "both to log in");
	}

	/// Ann hosts a lobby and Bob joins it from his lobby list.
	void LobbyOfTwo(bool quick)
	{
		BothLoggedIn();
		ann.CreateLobby(quick);
		Until(() => bob.GetLobbies().Length == 1, "Bob to see Ann's lobby");
		bob.JoinLobby(bob.GetLobbies()[0]);
		Until(() => ann.GetLobbyPlayers().Length == 2 && bob.GetLobbyPlayers().Length == 2, "Bob to join Ann's lobby");
	}

	/// The game levels of both players hold a networked crate (a scene object, id 42) and the match object; Bob's match
	/// object only when he is to acknowledge the start.
	void GameScenes(bool bobAcknowledges = true)
	{
		// Only scenes whose names start with "Level" get the networked crate and the match object,
		// so menu scenes stay empty.
		Engine.LevelBuilder = level =>
		{
			if (!level.StartsWith("Level")) return;
			new GameObject("Crate").AddComponent<MuseRemoteObject>().remoteType = 42;
			new GameObject("Match").AddComponent<MuseMultiplayerGame>();
		};
		// Set on the peer's own engine type. Action<string> comes from the shared runtime, so this
		// process's lambda can be stored there.
		peer.Type("UnityEngine.Engine").GetField("LevelBuilder").SetValue(null, (Action<string>) (level =>
		{
			if (!level.StartsWith("Level")) return;
			peer.New("UnityEngine.GameObject", "Crate").AddComponent(peer.Type("MuseRemoteObject")).remoteType = 42;
			if (bobAcknowledges) peer.New("UnityEngine.GameObject", "Match").AddComponent(peer.Type("MuseMultiplayerGame"));
		}));
	}

	dynamic BobsGame { get { return peer.Get("MuseMultiplayerGame", "Current"); } }

	[Fact]
	public void E1_ClientsConnectLogInAndPing_ASecondLoginUnderATakenNameHaltsThatClient()
	{
		// The peer signs in on the web backend as Ann, whose login reply names her icon, and the login window fills the user.
		string icon = web.BasePath + "icons/ann.png";
		// The peer is logged in on the web side as Ann, so its multiplayer login uses that user
		// name instead of its loginName "Bob".
		peer.Call("MelbeTix.SolraLio", "LoginHandler", peer.Call("MelbeTix.MuseResponse", "Parse",
			"{\"success\":true,\"errorCode\":\"0\",\"result\":{\"user\":{\"id\":3,\"name\":\"Ann\",\"iconUrl\":\"" + icon + "\"}}}"));
		peer.Call("MuseUserData", "PopulateLocalUser");
		int pongs = 0;
		FieldInfo roundTrips = peer.Type("SmartFoxClientAPI.SFSEvent").GetField("onRoundTripResponse");
		// Appends a counter to the peer's static round-trip event without replacing existing
		// handlers. Three pongs show pings keep arriving while the client is idle.
		roundTrips.SetValue(null, Delegate.Combine((Delegate) roundTrips.GetValue(null), (Action<int, int>) ((lag, time) => pongs++)));
		bob = Bob("Bob");
		Until(() => bob.IsConnected, "the peer to log in");
		Assert.Equal("Ann", (string) bob.Player.UserName);
		Assert.True(bob.Player.UserId > 0);
		Assert.Equal(icon, (string) bob.Player.IconUrl);
		Until(() => pongs >= 3, "pings after the login one while the player idles");
		Assert.True(peer.Get("MelbeTix.Multiplayer.Events.MuseEventClient", "EstimatedServerTime") > 0);

		ann = Ann("Ann");
		// The second login under the same name is refused, and the client halts with no player.
		Until(() => log.Contains("Login failed: The name Ann is already in use"), "Ann's login to be refused");
		Assert.Contains("The multiplayer system is halting because of...\nThe name Ann is already in use", log);
		Assert.False(ann.IsConnected);
		Assert.Null(ann.Player);
	}

	[Fact]
	public void E2_TheLobbyListHoldsEachLobbyWithItsPublishedStateAndDropsDeletedOnes()
	{
		BothLoggedIn();
		ann.CreateLobby(false);
		bob.CreateLobby(true);
		Until(() => ann.GetLobbies().Length == 2 && ann.GetQuickGames().Length == 1, "Ann to see Bob's quick lobby");
		MuseLobby[] list = ann.GetLobbies();
		// Sorted so that Bob's quick lobby comes first and Ann's own lobby object comes second.
		Array.Sort(list, new GameComparer());
		Assert.Equal("Bob's game", list[0].name);
		Assert.Same(ann.Lobby, list[1]);
		Assert.Equal(new[] { ann.Lobby }, ann.GetPublicGames());
		// Seven open slots with only its host inside.
		Assert.Equal(7, list[0].openSlots);

		bob.LeaveLobby();
		// Leaving a lobby whose last player is gone deletes it from everyone's list.
		Until(() => ann.GetLobbies().Length == 1, "Bob's empty lobby to be deleted");
		Assert.Same(ann.Lobby, ann.GetLobbies()[0]);
	}

	[Fact]
	public void E3_PlayersJoinByInviteKey_QuickJoinCreatesALobbyWhenNoneIsOpenAndJoinsAnOpenOne()
	{
		BothLoggedIn();
		ann.CreateLobby(false);
		Until(() => ann.Lobby.room != null, "Ann's lobby room");
		// The key is passed as text, as a player would type it.
		bob.JoinGameByKey(ann.Lobby.uniqueKey.ToString());
		Until(() => ann.GetLobbyPlayers().Length == 2 && bob.GetLobbyPlayers().Length == 2, "Bob to join by key");
		Assert.Equal(new[] { "Ann", "Bob" }, ann.GetLobbyPlayers().Select(p => p.UserName));
		Assert.True(ann.IsGameHost);
		Assert.False(bob.IsGameHost);
		Assert.Equal(ann.Lobby.uniqueKey, (int) bob.Lobby.uniqueKey);
		Assert.True(bob.IsReady);

		bob.LeaveLobby();
		ann.LeaveLobby();
		// With no open quick lobby, quick-join makes one. Bob's quick-join then finds and enters
		// it.
		ann.JoinQuickGame();
		Until(() => ann.IsInLobby, "Ann to create a quick lobby after finding none");
		Assert.True(ann.Lobby.isQuick);
		Until(() => bob.GetOpenQuickGames().Length == 1, "Bob to see Ann's open quick lobby");
		bob.JoinQuickGame();
		Until(() => ann.GetLobbyPlayers().Length == 2 && !bob.TryingToJoin, "Bob to quick-join");
		Assert.Equal(ann.Lobby.uniqueKey, (int) bob.Lobby.uniqueKey);
	}

	[Fact]
	public void E4_ReadinessAndTheHostsLevelReachEveryone_TheQuickCountdownStartsTheGameForBoth()
	{
		LobbyOfTwo(true);
		// Level 1 is the second entry in availableLevels, which is why both clients load "Level2".
		ann.SetLevel(1);
		bob.SetReady(false);
		Until(() => !ann.AllReady && bob.Lobby.level == 1 && bob.Lobby.timer > 0f && ann.StartTimerRemaining > 0f, "Bob not ready, the level chosen, the countdown");
		// Bob is asserted to read -1 for the countdown time remaining even though his lobby's
		// timer is set.
		Assert.Equal(-1f, (float) bob.StartTimerRemaining);
		bob.SetReady(true);
		Until(() => ann.AllReady, "Ann to see Bob ready");
		Until(() => Application.loadedLevelName == "Level2" && peer.Get("UnityEngine.Application", "loadedLevelName") == "Level2", "both to load the level");
		Assert.True(ann.Lobby.inGame);
		Assert.True(bob.GameStarted);
	}

	[Fact]
	public void E5_TheHostAsksTheWebBackendForTheMatchScoringIdAndPublishesIt()
	{
		LobbyOfTwo(false);
		ann.StartGame();
		Until(() => bob.Lobby.scoringId == 77, "Bob to get the scoring id");
		Assert.Equal(77, ann.Lobby.scoringId);
		Dictionary<string, string> form;
		// Locked because the capture adds to Requests while the clients are running. Exactly one
		// scoring-id request is expected.
		lock (web.Requests) form = Support.Form(web.Requests.Single(r => r.Key == "/game/createScoreId.do").Value);
		// 5 is the game id in the settings reply.
		Assert.Equal("5", form["gameId"]);
		Assert.Equal("1", form["level"]);
		Assert.Equal(ann.Player.MuseUserId.ToString(), form["userId"]);
	}

	[Fact]
	public void E6_BothPlayersAcknowledgeTheStartInTheGameScene_ThenTheHostMarksTheMatchBegun()
	{
		GameScenes();
		LobbyOfTwo(false);
		ann.StartGame();
		Until(() => MuseMultiplayerGame.Current != null && MuseMultiplayerGame.Current.Begun && BobsGame != null && BobsGame.Begun, "the match to begin");
		Assert.Equal(2, MuseMultiplayerGame.Current.Players.Length);
		Assert.All(MuseMultiplayerGame.Current.Players, p => Assert.True(p.Started));
		Assert.True(MuseMultiplayerGame.Current.IsHost);
	}

	[Fact]
	public void E7_ThePlayerWhoNeverAcknowledgesIsKickedByTheHostAndLeavesTheLobby()
	{
		// Bob's scene gets no match object, so he never acknowledges the start.
		GameScenes(bobAcknowledges: false);
		LobbyOfTwo(false);
		ann.StartGame();
		Until(() => !bob.IsInLobby, "Bob to be kicked");
		Until(() => MuseMultiplayerGame.Current != null && MuseMultiplayerGame.Current.Begun, "Ann's match to begin without Bob");
		Assert.Contains("Bob has been kicked.", log);
		Assert.Equal(new[] { "Ann" }, ann.GetLobbyPlayers().Select(p => p.UserName));
	}

	[Fact]
	public void E8_EndingAMatchMovesBothToTheNextLobby_LeavingAndExitingEmptyIt()
	{
		GameScenes();
		LobbyOfTwo(false);
		ann.StartGame();
		Until(() => MuseMultiplayerGame.Current != null && MuseMultiplayerGame.Current.Begun && BobsGame != null && BobsGame.Begun, "the match to begin");
		// Read before leaving the match, because the current lobby is replaced once both return to
		// the menu.
		int next = ann.Lobby.nextLobby;
		// Leaving the game scene on both sides moves each player into the lobby named by
		// nextLobby.
		Application.LoadLevel("Menu");
		peer.Call("UnityEngine.Application", "LoadLevel", "Menu");
		Until(() => ann.IsInLobby && ann.Lobby.uniqueKey == next && ann.GetLobbyPlayers().Length == 2 && bob.GetLobbyPlayers().Length == 2, "both in the next lobby");
		Assert.Equal(next, (int) bob.Lobby.uniqueKey);
		Assert.False(ann.GameStarted);

		bob.LeaveLobby();
		Until(() => ann.GetLobbyPlayers().Length == 1, "Ann to see Bob leave");
		ann.ExitMultiplayer();
		// The host's exit clears the client singleton and deletes her now-empty lobby from Bob's
		// list.
		Until(() => MuseMultiplayerClient.Instance == null && bob.GetLobbies().Length == 0, "Ann gone and her lobby deleted");
	}

	[Fact]
	public void E9_ANetworkedObjectsControlLockAndCustomEventsReachTheOtherPlayer()
	{
		GameScenes();
		LobbyOfTwo(false);
		ann.StartGame();
		MuseRemoteObject crate = null;
		dynamic bobsCrate = null;
		// Both searches run on every frame until each side's crate has a view, which shows the
		// match has registered the scene object.
		Until(() => (crate = UnityEngine.Object.FindObjectOfType(typeof(MuseRemoteObject)) as MuseRemoteObject) != null && crate.MyView != null
			&& (bobsCrate = peer.Call("UnityEngine.Object", "FindObjectOfType", peer.Type("MuseRemoteObject"))) != null && bobsCrate.MyView != null, "both crates' views");

		crate.LockControl();
		Until(() => bobsCrate.IsLocked && !bobsCrate.IsUncontrolled, "Bob to see Ann's lock");
		// Taking control fails while Ann holds the lock, so Bob's crate stays non-local.
		bobsCrate.TakeControl();
		Assert.False(bobsCrate.IsLocal);
		crate.ReleaseControl();
		Until(() => bobsCrate.IsUncontrolled && !bobsCrate.IsLocked, "Bob to see the release");
		// After the release, Bob's take is granted straight away on his side, and Ann's crate then
		// shows him in control.
		bobsCrate.TakeControl();
		Assert.True(bobsCrate.IsLocal);
		Until(() => !crate.IsLocal && !crate.IsUncontrolled, "Ann to see Bob in control");

		MuseEvent received = null;
		crate.onCustomEvent = e => received = e;
		dynamic push = peer.New("MelbeTix.Multiplayer.Events.MuseEvent");
		push.Name = "push";
		bobsCrate.SendCustomEvent(push);
		Until(() => received != null, "Ann's crate to get Bob's event");
		Assert.Equal("push", received.Name);
		// The event's subject is the crate's remoteType, 42, which is set for both scenes in
		// GameScenes.
		Assert.Equal(42, received.Subject);
	}
}
