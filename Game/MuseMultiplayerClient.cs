/*
 * Keeps one persistent multiplayer client that connects to a SmartFox server, tracks the lobby
 * rooms the server reports and the players in the lobby the local user is in, and drives joining,
 * quick matching, readiness and level start. Awake sets up the singleton and client, and Start
 * picks the login name and server, connects, registers the SmartFox and client callbacks and
 * starts the MultiplayerUpdate polling coroutine. Server callbacks update the players and lobbies
 * hashtables, which are copied into playerArray and lobbyArray for iteration. The local player
 * exists only after the first successful login, and most lobby actions assume it. The player
 * numbered 1 hosts: it pushes lobby variables and runs the quick-start countdown, while every
 * player pushes its own state.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using SmartFoxClientAPI;
using SmartFoxClientAPI.Data;

using MelbeTix;
using MelbeTix.GameConfig;
using MelbeTix.Multiplayer;
using MelbeTix.Multiplayer.Events;

public partial class MuseMultiplayerClient : MonoBehaviour
{	
	/// <summary>
	/// Set by the first Awake; any later copy destroys its own GameObject, so Instance stays on the
	/// first component.
	/// </summary>
	static MuseMultiplayerClient instance = null;
	public static MuseMultiplayerClient Instance { get { return instance; } }
	
	/// <summary>
	/// Awake lowers this to 1 in the editor. HasMinimumPlayers compares it with players.Count,
	/// which includes the local player once FinishJoin has run.
	/// </summary>
	public int minPlayersPerGame = 2;
	/// <summary>
	/// Passed to the client as maxUsers and used as the capacity of lobbies created here or taken
	/// from NextLobby.
	/// </summary>
	public int playersPerGame = 8;
	/// <summary>
	/// Seconds between MultiplayerUpdate passes; also the step added to that loop's game-list
	/// counter.
	/// </summary>
	public float updateInterval = 0.1f;
	
	public string loginName = "Guest";
	public long museUserId = -1;
	public string application = "test";
	public string serverIp = "127.0.0.1";
	public int serverPort = 9339;
	public bool debugEvents = false;
	public bool autoStartQuickGames = true;
	/// <summary>
	/// Length in seconds of the TimedStart countdown that quick lobbies run before StartGame.
	/// </summary>
	public float quickGameStartTime = 10.0f;
	/// <summary>
	/// QuickJoinLoop checks its timer before adding 0.25, so at 4.0 the check first passes on the
	/// 18th pass, when timer is 4.25.
	/// </summary>
	public float quickGameSearchTime = 4.0f;
	
	/// <summary>
	/// NonSerialized keeps Unity from storing these delegates; they are only set from code.
	/// </summary>
	[System.NonSerialized]
	public MelbeTix.Multiplayer.MuseLobbyEvent onLobbyEnter;
	[System.NonSerialized]
	public MelbeTix.Multiplayer.MuseLobbyEvent onLobbyExit;
	[System.NonSerialized]
	public MelbeTix.Multiplayer.MusePlayerEvent onPlayerJoin;
	[System.NonSerialized]
	public MelbeTix.Multiplayer.MusePlayerEvent onPlayerLeave;
	[System.NonSerialized]
	public MelbeTix.Multiplayer.MusePlayerKickEvent onPlayerRejected;
	
	[System.NonSerialized]
	public MelbeTix.Multiplayer.VoidFunction onMultiplayerUpdate;
	/// <summary>
	/// Raised for a failed login, deletion of the current lobby and exceptions in the update loop;
	/// Awake adds OnSystemError, which clears itsAllOkay.
	/// </summary>
	public MelbeTix.Multiplayer.ErrorEvent onSystemError;
	
	/// <summary>
	/// Indexed by MuseLobby.level; IsValidLevel checks only the upper bound.
	/// </summary>
	public MuseLevel[] availableLevels;
	
	/// <summary>
	/// Loop condition of MultiplayerUpdate; nothing here sets it back to true, so once cleared the
	/// polling stops for good.
	/// </summary>
	private bool itsAllOkay = true;
	private bool connected = false;
	private SmartFoxGameClient client = null;
	/// <summary>
	/// Set by SwitchToGame; while it is non-null MultiplayerUpdate sends no game-list requests.
	/// </summary>
	private MuseMultiplayerGame game;
	
	/// <summary>
	/// Created by the first successful OnLogin and set to null when a login fails.
	/// </summary>
	MusePlayer localPlayer = null;
	public bool IsConnected { get { return connected; } }
	public bool HasMinimumPlayers { get { return IsInLobby && players.Count >= minPlayersPerGame; } }
	
	MuseLobby currentLobby = null;
	MusePlayer[] playerArray = new MusePlayer[0];
	MuseLobby[] lobbyArray = new MuseLobby[0];
	/// <summary>
	/// Keyed by SmartFox user id; playerArray is a copy rebuilt by UpdatePlayerArray after each
	/// change, so code iterating the array sees the last rebuild.
	/// </summary>
	Hashtable players;
	/// <summary>
	/// Keyed by room id and mirrored into lobbyArray by UpdateLobbyArray.
	/// </summary>
	Hashtable lobbies;
	
	public bool IsInLobby { get { return currentLobby != null; } }
	public bool GameStarted { get { return gameStarted; } }
	
	bool trying = false;
	public bool TryingToJoin { get { return trying; } }
	bool accepted = false;
	/// <summary>
	/// Written by QuickJoinLoop as its search clock and by TimedStart and QuickStartCheck as the
	/// countdown clock.
	/// </summary>
	float timer = 0.0f;
	
	bool starting = false;
	/// <summary>
	/// With quickGameStartTime 10 and a lobby timer of 3.5 this gives 6.5; -1 means no countdown is
	/// running.
	/// </summary>
	public float StartTimerRemaining {
		get {
			if(starting)
			{
				return quickGameStartTime - currentLobby.timer;	
			}
			
			return -1.0f;
		}
	}
	
	/// <summary>
	/// Player numbers come from arrival order in OnUserEnter and are closed up in OnUserLeave, so
	/// when number 1 leaves, number 2 becomes host.
	/// </summary>
	public bool IsGameHost { get { return currentLobby != null && localPlayer.playerNumber == 1; } }
	public bool IsReady { get { return localPlayer != null && localPlayer.Ready && localPlayer.playerNumber > 0; } }
	/// <summary>
	/// True for an empty array; a kicked player, whose number is -1, makes it false.
	/// </summary>
	public bool AllReady {
		get {
			bool r = true;
			for(int i = 0; i < playerArray.Length; ++i)
			{
				MusePlayer player = playerArray[i];
				r &= player.Ready;
				r &= player.playerNumber > 0;
			}
			return r;
		}	
	}
	public bool ReadyToStart { get { return IsConnected && AllReady && HasMinimumPlayers && !AnyInGame; } }
	
	/// <summary>
	/// True when any listed player has acknowledged the start through AcknowledgeStart and not yet
	/// ended or left.
	/// </summary>
	public bool AnyInGame {
		get {
			bool inGame = false;
			for(int i = 0; i < playerArray.Length; ++i)
			{
				MusePlayer player = playerArray[i];
				inGame |= player.Started;
			}
			return inGame;
		}
	}
	/// <summary>
	/// Estimated server time of the latest start: set by the host in StartGame and by other players
	/// when they see the lobby switch to in-game.
	/// </summary>
	public int lastGameStart = 0;
	public int ServerTime { get { return MuseEventClient.EstimatedServerTime; } }
	
	public MusePlayer Player { get { return localPlayer; } }
	public MuseLobby Lobby { get { return currentLobby; } }
	/// <summary>
	/// Null when there is no lobby or its level index is outside availableLevels.
	/// </summary>
	public MuseLevel LobbyLevel {
		get {
			if(currentLobby != null && currentLobby.level >= 0 && currentLobby.level < availableLevels.Length)
			{
				return availableLevels[currentLobby.level];
			}
			return null;
		}	
	}
	
	bool gameStarted = false;
	
	public SmartFoxGameClient Client { get { return client; } }
	
	public bool IsPlayerConnected(int userId) {
		return players.ContainsKey(userId);
	}
	
	void Awake() {
		if (instance == null) {
		    instance = this;
		}
		else if (instance != this) {
			// Returning here skips creating the hashtables and client, so a duplicate never
			// connects.
			DestroyImmediate(gameObject);
			return;
		}
		players = new Hashtable();
		lobbies = new Hashtable();
		
		// Keeps the client alive across the scene load done by OnStartGame.
		DontDestroyOnLoad(this);
		if(Application.isEditor)
			minPlayersPerGame = 1;
		
		// Keeps the coroutines polling while the application is unfocused.
		Application.runInBackground = true;
		client = new SmartFoxGameClient();
		onSystemError += OnSystemError;
	}
	
	private IEnumerator ConnectionTest()
	{
		float wait = 4.0f;
		// Started by the first successful login; runs only while a local player exists and ends
		// once login fails or localPlayer is cleared. Each pass takes 4 seconds: 2 before the ping and
		// 2 after.
		while(localPlayer != null && client != null)
		{
			// Copies the measured lag into the local player and pushes it to the lobby before the
			// next ping.
			localPlayer.Ping = client.Muse.Lag;
			UpdatePlayerState();
			yield return new WaitForSeconds(wait*0.5f);
			if(client != null)
				client.PingServer();
			yield return new WaitForSeconds(wait*0.5f);
		}
	}
	
	public string joinKey;
	
	/// <summary>
	/// Login identity comes from UserData when a persona name is set, and the server from the first
	/// configured entry if it has an address.
	/// </summary>
	void Start() {	
		if (UserData.LocalUser != null && UserData.LocalUser.PersonaName != null && UserData.LocalUser.PersonaName != string.Empty)
		{
			Debug.Log("MP User: " + UserData.LocalUser.PersonaName);
			loginName = UserData.LocalUser.PersonaName;
			if (UserData.LocalUser is MuseUserData) {
				museUserId = (int)UserData.LocalUser.RawUser.UserId;
			} else {
				museUserId = -1;
			}
		}
		
		MultiplayerServer[] servers = SolraLio.SystemSetting.Servers;
		if(servers != null && servers.Length > 0 && servers[0].Ip != null && servers[0].Ip.Length > 0)
		{
			serverIp = servers[0].Ip;
			serverPort = servers[0].Port;
		}
		
		if(InviteCodeHandler.inviteCode != null && InviteCodeHandler.inviteCode.Length > 0)
		{
			// Not yet connected here, so this only records the key; MultiplayerUpdate joins the
			// matching lobby later.
			JoinGameByKey(InviteCodeHandler.inviteCode);	
		}
		
		// Port and user limit are set on the client before Connect.
		client.maxUsers = playersPerGame;
		client.serverPort = serverPort;
		Debug.Log(loginName);
		client.Connect(serverIp, loginName, application);
		InitSmartFoxCallbacks();
		
		StartCoroutine(MultiplayerUpdate());
	}
	
	/// <summary>
	/// SFSEvent events are static, so these handlers stay attached to the server events until
	/// RemoveSmartFoxCallbacks detaches them.
	/// </summary>
	void InitSmartFoxCallbacks() {
		// Callbacks for SmartFox events and error reporting.
		
		// core
		SFSEvent.onJoinRoom += OnJoinLobby;
		
		// persistent lobbies
		SFSEvent.onRoomListUpdate += OnRoomListUpdate;
		SFSEvent.onRoomAdded += OnRoomAdded;
		SFSEvent.onRoomDeleted += OnRoomDeleted;
		
		SFSEvent.onRoomVariablesUpdate += OnRoomVariablesUpdate;
		
		SFSEvent.onUserEnterRoom += OnUserEnter;
		SFSEvent.onUserLeaveRoom += OnUserLeave;
		SFSEvent.onUserVariablesUpdate += OnUserUpdate;
		
		// client
		SFSEvent.onLogin += OnLogin;
		
		client.Muse.onPublicRoomVarsUpdate += OnPublicRoomVarsUpdate;
		client.Muse.onUserRemoved += OnUserRemoved;
		
		client.Fox.debug = debugEvents;
		SFSEvent.onDebugMessage += OnDebugMessage;
		
		if (UserData.LocalUser != null)
		{
			UserData.LocalUser.AvatarUrlLoaded += new AvatarUrlLoadedHandler(OnAvatarUrlLoaded);
		}
	}
	
	/// <summary>
	/// Reloads the local icon and pushes the new state; does nothing before login has created the
	/// local player.
	/// </summary>
	void OnAvatarUrlLoaded(UserDataEvent data) {
		Debug.Log("Received new avatar url...");
		if (localPlayer != null)
		{
			localPlayer.IconUrl = data.User.AvatarUrl;
			StartCoroutine(localPlayer.LoadIcon());
			UpdatePlayerState();
		}	
	}
	
	void RemoveSmartFoxCallbacks() {
		// core
		SFSEvent.onJoinRoom -= OnJoinLobby;
		
		// persistent lobbies
		SFSEvent.onRoomListUpdate -= OnRoomListUpdate;
		SFSEvent.onRoomAdded -= OnRoomAdded;
		SFSEvent.onRoomDeleted -= OnRoomDeleted;
		
		SFSEvent.onRoomVariablesUpdate -= OnRoomVariablesUpdate;
		
		SFSEvent.onUserEnterRoom -= OnUserEnter;
		SFSEvent.onUserLeaveRoom -= OnUserLeave;
		
		// client
		SFSEvent.onLogin -= OnLogin;
		
		client.Muse.onPublicRoomVarsUpdate -= OnPublicRoomVarsUpdate;
		client.Muse.onUserRemoved -= OnUserRemoved;
		
		if (UserData.LocalUser != null)
		{
			UserData.LocalUser.AvatarUrlLoaded -= OnAvatarUrlLoaded;
		}
	}
	
	void OnDebugMessage( string msg ) {
		Debug.Log(msg);
	}
	
	/// <summary>
	/// Logs the cause and clears itsAllOkay, which ends MultiplayerUpdate after its current pass.
	/// </summary>
	void OnSystemError(string msg, System.Exception cause) {
		Debug.LogError("The multiplayer system is halting because of...\n"+msg);
		if(cause != null)
		{
			Debug.LogError(cause);
		}
		itsAllOkay = false;
	}
	
	/// <summary>
	/// The first successful login creates the local player and starts ConnectionTest; a later one
	/// only replaces the User and keeps the player's state; a failure clears the local player and
	/// reports a system error.
	/// </summary>
	void OnLogin( bool success, string name, string error ) {
		
		if ( localPlayer == null && success ) 
		{ 
			// only do this on the first login
			// create muser now that we have connection with server 
			localPlayer = new MusePlayer(new User(client.UserId, name));
			
			if (SolraLio.User != null) {
				localPlayer.MuseUserId = SolraLio.User.Id;
			} else {
				localPlayer.MuseUserId = -1;
			}
			localPlayer.IconUrl = "http://docs.google.com/images/docs_logo_sm.gif"; // default icon
			if(UserData.LocalUser != null && UserData.LocalUser.AvatarUrl != null)
				localPlayer.IconUrl = UserData.LocalUser.AvatarUrl;
			if ( localPlayer.IconUrl != null ) 
			{
				Debug.Log(localPlayer.IconUrl);
				StartCoroutine(localPlayer.LoadIcon());
			}
			
			UpdatePlayerState();
			StartCoroutine(ConnectionTest());
		}
		else if(success) 
		{
			localPlayer.User = new User(client.UserId, name);
			UpdatePlayerState();
		}
		else if(!success)
		{
			// With no local player, connected becomes false on the next update and ConnectionTest
			// ends.
			localPlayer = null;
			Debug.LogError("Login failed: "+error);
			if(onSystemError != null) onSystemError(error, null);
		}
	}
	
	/// <summary>
	/// Notices a non-host's lobby switching from not in game to in game, e.g. inGame false before
	/// ApplyRoomChanges and true after, and starts loading; the host started through StartGame
	/// already.
	/// </summary>
	void OnRoomVariablesUpdate(Room room, Hashtable changes) {
		MuseLobby l = lobbies[room.GetId()] as MuseLobby;
		if(l != null)
		{
			bool go = l.inGame;
			l.ApplyRoomChanges(room, changes);
			if(!IsGameHost && !go && l.inGame)
			{
				StartCoroutine(OnStartGame());
				lastGameStart = MuseEventClient.EstimatedServerTime;
			}
		}
	}
	
	void OnPublicRoomVarsUpdate(Room room, IDictionary variables) {
		if(lobbies.Contains(room.GetId()))
		{
			MuseLobby l = (MuseLobby)lobbies[room.GetId()];
			// The host skips its own current lobby, so the host's copy is not replaced by the
			// server's.
			if(l != currentLobby || localPlayer.playerNumber != 1)
			{
				l.SetRoomState(variables);
			}
		}
	}
	
	/// <summary>
	/// A lobby created locally by CreateLobby has no room yet; when the room with its channel name
	/// appears, the room is attached to that same object so currentLobby keeps its identity.
	/// </summary>
	void OnRoomAdded(Room room) {
		if(MuseLobby.IsLobby(room))
		{
			if(currentLobby != null && room.GetName() == currentLobby.channel)
			{
				currentLobby.room = room;
				lobbies[room.GetId()] = currentLobby;
			}
			else
				lobbies[room.GetId()] = new MuseLobby(room);
			UpdateLobbyArray();
		}
	}
	
	/// <summary>
	/// Rooms not in the table are ignored; losing the current lobby is reported as a system error.
	/// </summary>
	void OnRoomDeleted(Room room) {
		MuseLobby d = null;
		int roomId = room.GetId();
		if(lobbies.Contains(roomId))
		{
			
			d = lobbies[roomId] as MuseLobby;
			lobbies.Remove(roomId);
			UpdateLobbyArray();
		}
		// A room that was not a known lobby leaves d null and is not the current lobby.
		if(d != null && currentLobby == d)
		{
			Debug.LogError("Current lobby was deleted by the server!");
			if(onSystemError != null) onSystemError("Current lobby was deleted by the server.", null);
		}
	}
	
	/// <summary>
	/// Only users entering the current lobby are added, once each; with two players present the
	/// newcomer gets number 3.
	/// </summary>
	void OnUserEnter( int roomId, User user ) {
		Debug.Log(user.GetName() + " is here");
		
		if(currentLobby != null && currentLobby.RoomId == roomId && !players.ContainsKey(user.GetId()))
		{
			MusePlayer p = new MusePlayer(user);
			p.playerNumber = players.Count + 1;
			players.Add(user.GetId(), p);
			UpdatePlayerArray();
			Debug.Log(p);
			if(onPlayerJoin != null) onPlayerJoin(p);
		}
	}
	
	/// <summary>
	/// Closes the numbering gap: with players 1, 2 and 3, when 2 leaves, 3 becomes 2. A leaver with
	/// number -1 shifts nobody.
	/// </summary>
	void OnUserLeave( int roomId, int userId, string name ) {
		if(currentLobby != null && currentLobby.RoomId == roomId)
		{
			Debug.Log(name + " has left ");
			MusePlayer p = (MusePlayer)players[userId];
			players.Remove(userId);
			UpdatePlayerArray();
			for(int i = 0; i < playerArray.Length; ++i)
			{
				MusePlayer pp = playerArray[i];
				if(p != null && p.playerNumber > 0 && pp.playerNumber > p.playerNumber)
				{
					--pp.playerNumber;	
				}
			}
			// If the local player has become number 1, it now owns the lobby, renames it and
			// pushes the lobby state.
			if(IsGameHost)
			{
				currentLobby.ownerName = localPlayer.UserName;
				currentLobby.SetDefaultName();
				UpdateLobbyState();
			}
			if(p != null)
				if(onPlayerLeave != null) onPlayerLeave(p);
		}
	}
	
	/// <summary>
	/// The server's reason code is cast to KickReason; when the removed user is the local player,
	/// the local side leaves the lobby.
	/// </summary>
	void OnUserRemoved(int userId, int roomId, int reason) {
		if(currentLobby != null && currentLobby.RoomId == roomId)
		{
			MusePlayer.KickReason r = (MusePlayer.KickReason)reason;
			MusePlayer p = (MusePlayer)players[userId];
			if(p != null && onPlayerRejected != null)
				onPlayerRejected(p, r);
			if (userId == localPlayer.UserId)
			{
				Debug.Log("Kicked for "+r);
			  	LeaveLobby();	
			}
		
		}
	}
	
	/// <summary>
	/// Applies a known player's new variables and reloads the icon only when its URL changed.
	/// </summary>
	void OnUserUpdate(User u, Hashtable vars) {
		MusePlayer p = players[u.GetId()] as MusePlayer;
		if(p != null)
		{
			string v = p.IconUrl;
			p.SetUserState(u);
			if( p.IconUrl != v )
			{
				Debug.Log("loading remote player's icon " + p.IconUrl);
				StartCoroutine(p.LoadIcon());
			}
		}
	}
	
	public ObjectViewPool GetObjectViews(int roomId) {
		return client.Muse.GetObjects(roomId);
	}
	
	/// <summary>
	/// Stores the key and leaves any current lobby; MultiplayerUpdate then joins the lobby whose
	/// uniqueKey text matches.
	/// </summary>
	public void JoinGameByKey(string key) {
		joinKey = key;
		if(connected && IsInLobby)
		{
			LeaveLobby();	
		}
	}
	
	/// <summary>
	/// Every updateInterval it polls the client, recomputes connected, resolves a pending join key,
	/// runs the host's quick-start check, invokes onMultiplayerUpdate and, outside a game, requests
	/// game-list updates. Any exception stops the loop and is reported.
	/// </summary>
	public IEnumerator MultiplayerUpdate() {
		// Starts above 3 so the first connected pass requests the game list at once; afterwards it
		// grows by updateInterval and triggers again after it passes 3, about every 3 seconds at
		// 0.1.
		float httpInterval = 4.0f;

		while(itsAllOkay) {
			try
			{
				client.UpdateClient();
				connected = client.IsConnected() && localPlayer != null;
				if(connected)
				{
					if(!IsInLobby && joinKey != string.Empty)
					{
						// Works on a copy of the lobby values taken at this moment.
						MuseLobby[] l = new MuseLobby[lobbies.Count];
						lobbies.Values.CopyTo(l, 0);
						for(int i = 0; i < l.Length; ++i)
						{
							MuseLobby lobby = l[i];
							if(CanJoin(lobby) && lobby.uniqueKey.ToString() == joinKey)
							{
								JoinLobby(lobby);
								// Clearing the key stops later passes from trying the join again.
								joinKey = string.Empty;
							}
						}
					}
					if(IsGameHost)
					{
						QuickStartCheck();
					}
					if(onMultiplayerUpdate != null) onMultiplayerUpdate();
					if(game != null)
					{
						
					}
					else
					{
						if(httpInterval > 3.0f)
						{
							httpInterval = 0.0f;
							string[] listChange = GetRelevantGameNames(50);
							client.Muse.RequestGameListUpdate(listChange);
						}
					}
					httpInterval += updateInterval;
				}
			}
			catch(System.Exception e)
			{
				itsAllOkay = false;
				if(onSystemError != null) onSystemError(e.Message, e);
			}
			yield return new WaitForSeconds(updateInterval);
		}
	}
	
	void UpdateLobbyArray() {
		lobbyArray = new MuseLobby[lobbies.Count];
		lobbies.Values.CopyTo(lobbyArray, 0);
	}
	
	void UpdatePlayerArray() {
		playerArray = new MusePlayer[players.Count];
		players.Values.CopyTo(playerArray, 0);
	}
	
	/// <summary>
	/// Returns up to count channel names in the order given by LobbyRelevanceComparer.
	/// </summary>
	string[] GetRelevantGameNames(int count) {
		ArrayList l = new ArrayList();
		MuseLobby[] lobbies = GetOpenGamesByRelevance();
		for(int i = 0; i < lobbies.Length && l.Count < count; ++i)
		{
			l.Add(lobbies[i].channel);
		}
		return (string[])l.ToArray(typeof(string));
	}
	
	public void JoinQuickGame() {
		StartCoroutine(QuickJoinLoop());
	}
	
	public bool CanJoin(MuseLobby game) {
		return game != null && game.Open;
	}
	
	/// <summary>
	/// Every 0.25 seconds it takes the first quick, open lobby with free slots in lobbyArray order
	/// and joins it, then waits in one-second steps until FinishJoin sets accepted or the lobby is
	/// dropped. If none is found before quickGameSearchTime passes, it creates its own quick lobby.
	/// </summary>
	IEnumerator QuickJoinLoop() {
		if(lobbies != null && IsConnected)
		{
			// begin searching
			trying = true;
			accepted = false;
			timer = 0.0f;
			while(trying && !accepted)
			{
				MuseLobby bestGame = null;
				if(lobbies.Count > 0)
				{
					for(int i = 0; i < lobbyArray.Length; ++i)
					{
						MuseLobby lobby = lobbyArray[i];
						if(lobby.isQuick && lobby.Open && lobby.openSlots > 0)
						{
							bestGame = lobby;
							break;
						}
					}
				}
				if(bestGame != null)
				{
					timer = 0.0f;
					JoinLobby(bestGame);
					while(!accepted && currentLobby != null)
					{
						yield return new WaitForSeconds(1.0f);
					}
					trying = false;
				}
				else
				{
					if(timer > quickGameSearchTime)
					{
						CreateLobby(true);
						trying = false;
					}
				}
				timer += 0.25f;
				yield return new WaitForSeconds(0.25f);
			}
		}	
	}
	
	/// <summary>
	/// Destroys the player's icon before dropping the entry and rebuilding playerArray.
	/// </summary>
	void RemovePlayer(int id) {
		MusePlayer p = players[id] as MusePlayer;
		if(p != null)
		{
			if(p.icon != null)
				DestroyImmediate(p.icon);
			
			players.Remove(id);
			UpdatePlayerArray();
		}
	}
	
	/// <summary>
	/// Host only. The local number change to -1, the rejection event and the chat removal happen
	/// only when a rejection handler is set and the user is known; a -1 number hides the player
	/// from GetLobbyPlayers and makes AllReady false.
	/// </summary>
	public void KickUser(int userId, MusePlayer.KickReason reason) {
		if(currentLobby != null && currentLobby.room != null && IsGameHost)
		{
			client.RemoveUserFrom(userId, currentLobby.room.GetId(), (int)reason);
			if(onPlayerRejected != null && players.ContainsKey(userId))
			{
				MusePlayer player = players[userId] as MusePlayer;
				if(player != null) player.playerNumber = -1;
				onPlayerRejected(player, reason);
				ChatManager.RemoveUser(player.MuseUserId, currentLobby.uniqueKey);
			}
		}
	}

	/// <summary>
	/// Sends the local player's Fields to the current lobby's room; nothing is sent outside a
	/// lobby.
	/// </summary>
	public void UpdatePlayerState() {
		if(localPlayer != null && currentLobby != null)
		{
			Hashtable vars = localPlayer.Fields;
			client.UpdateUser(vars, currentLobby.RoomId);
		}
	}
	
	/// <summary>
	/// Only the host pushes lobby variables, and only once OnRoomAdded or a join has attached a
	/// room.
	/// </summary>
	public void UpdateLobbyState() {
		if ( currentLobby != null && IsGameHost) {
			if(currentLobby.room != null)
				client.UpdateRoom(currentLobby.room.GetId(), currentLobby.GetVariables());
			else
				Debug.LogWarning("Can't update null room");
		}
	}
	
	public void SendEvent(MuseEvent evt) {
		
		if(currentLobby != null && currentLobby.room != null)
			SendEvent(evt, currentLobby.room.GetId());
		else
		{
			Debug.LogError("Can't send " + evt + ", there is no lobby.");
	
		}
	}
	
	public void SendEvent(MuseEvent evt, int room) {
		client.SendEvent(evt, room);
	}
	
	/// <summary>
	/// The level comes from the integer Random.Range, whose upper bound is exclusive, so it is 0 to
	/// Length-1. The room object is attached later by OnRoomAdded through the channel name.
	/// </summary>
	public void CreateLobby(bool quick) {
		LeaveLobby();
		currentLobby = new MuseLobby(client.UserId, client.UserName, playersPerGame);
		currentLobby.isQuick = quick;
		if(quick)
		{
			currentLobby.level = Random.Range(0, availableLevels.Length);
			currentLobby.inGame = false;
		}
		else
		{
			currentLobby.inGame = false;	
		}
		client.JoinChannel(currentLobby.channel);
	}
	
	/// <summary>
	/// Leaving first clears the old lobby's players and countdown before the new one is set.
	/// </summary>
	public void JoinLobby(MuseLobby lobby) {
		LeaveLobby();
		client.JoinChannel(lobby.channel);
		currentLobby = lobby;
	}
	
	/// <summary>
	/// Adds the local player under its user id, marks it ready and sets accepted, which ends the
	/// wait in QuickJoinLoop.
	/// </summary>
	void FinishJoin() {
		if(onLobbyEnter != null) onLobbyEnter(currentLobby);
		players[localPlayer.UserId] = localPlayer;
		UpdatePlayerArray();
		localPlayer.Ready = true;
		UpdatePlayerState();
		accepted = true;
		ChatManager.JoinGameChat(currentLobby.uniqueKey);
	}
	
	public void LeaveLobby() {
		LeaveLobby(false);
	}
	
	/// <summary>
	/// With inQuit true the general chat is not rejoined. onLobbyExit runs after currentLobby is
	/// cleared, so handlers receive null.
	/// </summary>
	void LeaveLobby(bool inQuit) {
		if(currentLobby != null && client != null)
		{
			if(localPlayer != null)
				localPlayer.Started = false;
			client.LeaveChannel(currentLobby.channel);
			if(!inQuit)
				ChatManager.JoinChat();

			players.Clear ();
			UpdatePlayerArray();
			currentLobby = null;
			starting = false;
			if(onLobbyExit != null) onLobbyExit(currentLobby);
		}
		else if(localPlayer != null)
		{
			localPlayer.playerNumber = -1;
			players.Clear();
			currentLobby = null;
			starting = false;
		}
	}
	
	/// <summary>
	/// The order matters: inGame is pushed through UpdateLobbyState so other players see the change
	/// in OnRoomVariablesUpdate, then the scoring id is requested and loading begins.
	/// </summary>
	public void StartGame() {
		Debug.Log("StartGame " + players.Count);
		if(IsGameHost && players.Count >= minPlayersPerGame)
		{
			lastGameStart = MuseEventClient.EstimatedServerTime;
			currentLobby.inGame = true;
			currentLobby.UpdateNextLobby();
			UpdateLobbyState();
			RequestRoomId();
			StartCoroutine(OnStartGame());
		}
	}
	
	void RequestRoomId() {
		Debug.Log("Requesting room id");
		if(IsGameHost)
		{
			StartCoroutine(GetScoringId());
		}
	}
	
	IEnumerator GetScoringId() {
		
		
		// Captured before the request so a lobby change during the download does not get this id.
		MuseLobby lobby = currentLobby;
		WWW www = ScoreId.Request(
				localPlayer.MuseUserId, 
				GameSetting.GameId,
				availableLevels[currentLobby.level].levelNumber);
		Debug.Log("GetScoringId: " + www.url);
		yield return www;
		int id = ScoreId.Parse( www );
		// check to make sure the lobby hasn't changed before saving back the score id
		if(IsGameHost && currentLobby == lobby)
		{
			currentLobby.scoringId = id;
			UpdateLobbyState();
		}
	}
	
	/// <summary>
	/// Waits for the streamed level, marks it as present, then waits until every listed player has
	/// it. A player whose number drops to -1 while waiting stops waiting and leaves the lobby
	/// instead of loading.
	/// </summary>
	IEnumerator OnStartGame() {
		Debug.Log("OnStartGame");
		gameStarted = true;
		while(!Application.CanStreamedLevelBeLoaded(availableLevels[currentLobby.level].sceneName))
		{
			Debug.Log("Downloading level...");
			yield return new WaitForSeconds(0.25f);
		}
		localPlayer.HasLevel = true;
		UpdatePlayerState();
		Debug.Log("Waiting for downloads");
		
		bool wait = true;
		while(wait && localPlayer.playerNumber > 0)
		{
			wait = false;
			for(int i = 0; i < playerArray.Length; ++i)
			{
				MusePlayer player = playerArray[i];
				if(player != null)
				{
					wait |= !player.HasLevel;
				}
			}
			
			// The loop yields even when nobody is missing the level, so loading always waits at
			// least 0.25 seconds.
			yield return new WaitForSeconds(0.25f);
		}
		
		Debug.Log("Done waiting");
		if(localPlayer.playerNumber > 0)
		{
			client.LeaveChannel("Lobbies");
			Application.LoadLevel(availableLevels[currentLobby.level].sceneName);
		}
		else
		{
			LeaveLobby();	
		}
	}
	
	public void SwitchToGame(MuseMultiplayerGame g) {
		game = g;
	}
	
	public void SetReady(bool ready) {
		localPlayer.Ready = ready;
		UpdatePlayerState();
	}
	
	public void SetLevel(int index) {
		if(IsGameHost)
		{
			currentLobby.level = index;
			UpdateLobbyState();
		}
	}
	
	public MuseLobby[] GetLobbies() {
		return lobbyArray;
	}
	
	public MuseLobby[] GetPublicGames() {
		ArrayList l = new ArrayList();
		for(int i = 0; i < lobbyArray.Length; ++i)
		{
			MuseLobby lobby = lobbyArray[i];
			if(!lobby.isQuick && !lobby.isPrivate && IsValidLevel(lobby.level))
			{
				l.Add(lobby);
			}
		}
		return (MuseLobby[])l.ToArray(typeof(MuseLobby));
		
	}
	
	MuseLobby[] GetOpenGamesByRelevance() {
		ArrayList l = new ArrayList();
		for(int i = 0; i < lobbyArray.Length; ++i)
		{
			MuseLobby lobby = lobbyArray[i];
			if(!lobby.isPrivate && IsValidLevel(lobby.level) && lobby != currentLobby)
			{
				l.Add(lobby);
			}
		}
		l.Sort(new LobbyRelevanceComparer());
		return (MuseLobby[])l.ToArray(typeof(MuseLobby));
	}

	public MuseLobby[] GetOpenQuickGames() {
		ArrayList l = new ArrayList();
		for(int i = 0; i < lobbyArray.Length; ++i)
		{
			MuseLobby lobby = lobbyArray[i];
			if(lobby.isQuick && lobby.Open == true && IsValidLevel(lobby.level))
			{
				l.Add(lobby);
			}
		}
		return (MuseLobby[])l.ToArray(typeof(MuseLobby));
	}
	
	public MuseLobby[] GetQuickGames() {
		ArrayList l = new ArrayList();
		for(int i = 0; i < lobbyArray.Length; ++i)
		{
			MuseLobby lobby = lobbyArray[i];
			if(lobby.isQuick && IsValidLevel(lobby.level))
			{
				l.Add(lobby);
			}
		}
		return (MuseLobby[])l.ToArray(typeof(MuseLobby));
	}

	/// <summary>
	/// Only the upper bound is checked, so a negative index passes.
	/// </summary>
	public bool IsValidLevel(int levelNumber) {
		return levelNumber < availableLevels.Length;
	}
	
	/// <summary>
	/// Leaves out players numbered 0 or below, such as kicked ones, and sorts the rest with
	/// LobbyPlayerSorter.
	/// </summary>
	public MusePlayer[] GetLobbyPlayers() {
		ArrayList l = new ArrayList();
		for(int i = 0; i < playerArray.Length; ++i)
		{
			MusePlayer player = playerArray[i];
			if(player.playerNumber > 0)
			{
				l.Add(player);
			}
		}
		l.Sort(new LobbyPlayerSorter());
		return (MusePlayer[])l.ToArray(typeof(MusePlayer));
	}
	
	
	public void AcknowledgeStart() {
		Debug.Log("AcknowledgeStart");
		localPlayer.Started = true;
		UpdatePlayerState();
	}
	
	public void ExitMultiplayer() {
		OnApplicationQuit();
		Destroy(gameObject);
	}
	
	/// <summary>
	/// Detaches callbacks, destroys player icons, leaves the lobby without rejoining chat and
	/// disconnects.
	/// </summary>
	void OnApplicationQuit() {
		RemoveSmartFoxCallbacks();
		for(int i = 0; i < playerArray.Length; ++i)
		{
			MusePlayer player = playerArray[i];
			if(player != null)
				if(player.icon != null)
					DestroyImmediate(player.icon);
		}
		LeaveLobby(true);
		client.Disconnect();
	}
	
	/// <summary>
	/// Resets the local start flags; the host then picks the next level and clears begun. A
	/// non-quick lobby steps to the next enabled level with wrap-around: with three levels, at
	/// level 1 and level 2 disabled, it moves to 0. The client then joins the lobby's next lobby if
	/// one is set, or leaves.
	/// </summary>
	public void EndGame() {
		if(currentLobby != null && currentLobby.inGame)
		{
			gameStarted = false;
			localPlayer.Started = false;
			localPlayer.HasLevel = false;
			UpdatePlayerState();
			currentLobby.scoringId = -1;
			if(IsGameHost)
			{
				currentLobby.begun = false;
				if(currentLobby.isQuick)
				{
					currentLobby.level = Random.Range(0, availableLevels.Length);
				}
				else
				{
					do {
						++currentLobby.level;
						if(currentLobby.level >= availableLevels.Length)
							currentLobby.level = 0;
					} while(!availableLevels[currentLobby.level].enabled);
				}
				
				UpdateLobbyState();
			}
			client.JoinInitialChannel();
			if(currentLobby.nextLobby != 0)
			{
				MuseLobby l = currentLobby.NextLobby(playersPerGame);
				JoinLobby(l);
			}
			else
			{
				LeaveLobby();	
			}
		}
	}
	
	/// <summary>
	/// Run by the host every update. Starting by name lets StopCoroutine cancel the countdown when
	/// players drop below the minimum; TimedStart sets starting on its first step, before it first
	/// yields, so the next check does not start a second one.
	/// </summary>
	void QuickStartCheck() {
		if(IsInLobby && !currentLobby.inGame && !AnyInGame)
		{
			if(!starting && IsInLobby && currentLobby.isQuick && HasMinimumPlayers)
			{
				StartCoroutine("TimedStart", quickGameStartTime);
			}
			else if(starting && !HasMinimumPlayers)
			{
				StopCoroutine("TimedStart");
				starting = false;
				timer = 0.0f;
				currentLobby.timer = 0.0f;
				UpdateLobbyState();
			}
		}
		else
		{
			starting = false;
		}
	}
	
	/// <summary>
	/// Counts in 0.5-second steps and pushes the lobby timer each step, so 10 seconds takes 20
	/// steps; it starts the game only if the countdown was not cancelled and the lobby is not
	/// already in game.
	/// </summary>
	IEnumerator TimedStart(float seconds) {
		Debug.Log("Timed start in " + seconds);
		timer = 0.0f;
		starting = true;
		while(currentLobby != null && starting && timer < quickGameStartTime)
		{
			timer += 0.5f;
			currentLobby.timer = timer;
			UpdateLobbyState();
			yield return new WaitForSeconds(0.5f);
		}
		if(starting && currentLobby != null && !currentLobby.inGame)
		{
			StartGame();
			starting = false;
			timer = 0.0f;
		}
	}
}
