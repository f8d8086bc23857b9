/*
 * Links a scene's game session to the shared multiplayer client and its current lobby, and keeps a
 * copy of the lobby's player list in step with it. Awake registers the component as the client's
 * game, starts the remote object manager with the room's object views and subscribes to the
 * client's player events. Start acknowledges the start to the client, and the host then gives the
 * others a fixed time to acknowledge before kicking them. OnDisable undoes the registration and
 * the subscriptions, and the static lastGame backs the Current and InProgress accessors.
 */
using System.Collections;

using UnityEngine;

using MelbeTix.Multiplayer;
using MelbeTix.Multiplayer.Events;

[RequireComponent(typeof(MuseRemoteObjectManager))]
public class MuseMultiplayerGame : MonoBehaviour {
	/// <summary>
	/// Set by Awake only when a client exists, cleared by every OnDisable, and filled lazily by
	/// Current.
	/// </summary>
	static private MuseMultiplayerGame lastGame = null;
	
	private int							gameStartTime;
	
	private int							acknowledgedPlayers;
	/// <summary>
	/// Starts empty so the loops do nothing and AllAcknowledged is false before Awake runs; it is
	/// replaced whole from Client.GetLobbyPlayers on each join, leave or kick.
	/// </summary>
	private MusePlayer[]				players = new MusePlayer[0];

	private MuseRemoteObjectManager		rom;
	
	public float						ackTimeoutSeconds = 10.0f;
	
	/// <summary>
	/// When true, Start polls every 0.25 s until the lobby's scoringId is 0 or more; setting it
	/// false ends the wait early.
	/// </summary>
	public bool							waitForScoringId;

	public static bool IsNetworkGame {
		get {
			return MuseMultiplayerClient.Instance != null;
		}
	}
	
	public static bool InProgress {
		get {
			return IsNetworkGame && lastGame != null;
		}
	}
	
	/// <summary>
	/// Searches the scene only during a network game and only while no game is cached.
	/// </summary>
	public static MuseMultiplayerGame Current {
		get {
			if (IsNetworkGame && lastGame == null) {
				lastGame = FindObjectOfType(typeof(MuseMultiplayerGame)) as MuseMultiplayerGame;
			}
			return lastGame;
		}
	}
	
	public int GameStartTime {
		get {
			return gameStartTime;
		}	
	}
	
	public string GameChannel {
		get {
			if (Client == null || Client.Lobby == null) {
				return string.Empty;
			}
			return Client.Lobby.channel;
		}
	}
	
	/// <summary>
	/// Gives -1 when there is no client or lobby.
	/// </summary>
	public int GameRoom {
		get {
			if (Client == null || Client.Lobby == null) {
				return -1;
			}
			return Client.Lobby.RoomId;
		}
	}
	
	/// <summary>
	/// An empty list counts as not acknowledged; for example, 3 players with 2 started gives false.
	/// </summary>
	public bool AllAcknowledged {
		get {
			bool retVal = (players.Length > 0);
			foreach (MusePlayer player in players) {
				retVal &= player.Started;
			}
			return retVal;
		}
	}
	
	/// <summary>
	/// Counts as begun when there is no client, so local play never waits.
	/// </summary>
	public bool Begun {
		get {
			return (Client == null || (Client.IsInLobby && Client.Lobby.begun));
		}
	}
	
	public MusePlayer[] Players {
		get {
			return players;
		}
	}
	
	public MuseLobby Lobby {
		get {
			return Client.Lobby;
		}
	}
	
	public bool IsHost {
		get {
			return Client.IsGameHost;
		}
	}
	
	/// <summary>
	/// Sorts a copy so the players array is left in lobby order.
	/// </summary>
	public MusePlayer[] GetLeaderboard() {
		MusePlayer[] actualPlayers = new MusePlayer[players.Length];
		players.CopyTo(actualPlayers, 0);
		
		System.Array.Sort(actualPlayers, (IComparer)new ScorePlayerSorter());
		return actualPlayers;
	}
	
	public MusePlayer LocalPlayer {
		get {
			return MuseMultiplayerClient.Instance.Player;
		}
	}
	
	/// <summary>
	/// Linear search; gives null when no player has that id.
	/// </summary>
	public MusePlayer GetPlayerByUserId(int id) {
		for (int i = 0; i < players.Length; i++) {
			MusePlayer player = players[i];
			if (player.UserId == id) {
				return player;
			}
		}
		return null;
	}
	
	private MuseMultiplayerClient Client {
		get {
			return MuseMultiplayerClient.Instance;
		}
	}
	
	/// <summary>
	/// Without a client the manager is still set up, with no views, so remote objects can run
	/// locally.
	/// </summary>
	void Awake() {
		if (Client) {
			rom = (MuseRemoteObjectManager) GetComponent(typeof(MuseRemoteObjectManager));
			rom.Init(Client.GetObjectViews(GameRoom));
		
			gameStartTime = Client.lastGameStart;
			Client.SwitchToGame( this );
			lastGame = this;
		
			gameStartTime = Client.lastGameStart;
	
			//	add listeners for player		
			Client.onPlayerJoin				+= OnPlayerJoin;
			Client.onPlayerLeave			+= OnPlayerLeave;
			Client.onPlayerRejected			+= OnPlayerRejected;
			Client.onMultiplayerUpdate		+= MultiplayerUpdate;
		
			//	copy player list to real array.
			players							= Client.GetLobbyPlayers();
		} else {
			rom = (MuseRemoteObjectManager) GetComponent(typeof(MuseRemoteObjectManager));
			rom.Init(null);			
		}
	}
	
	IEnumerator Start() {
		if (Client) {
			if (waitForScoringId) {
				yield return StartCoroutine(WaitForScoringId());
			}
			
			//	Extra wait in editor to give TCP time to connect
			if(Application.isEditor) {
				yield return new WaitForSeconds(3.0f);
			}
			// In the editor this runs 3 s later than in a build.
			Client.AcknowledgeStart();
			
			if (Client.IsGameHost) {
				StartCoroutine(AcknowledgementTimeout(ackTimeoutSeconds));
			}
		}
	}
	
	/// <summary>
	/// Unity reports a destroyed component as false, and the client's events can still reach this
	/// handler after it is destroyed.
	/// </summary>
	void MultiplayerUpdate() {
		if (!this) {
			return;
		}

		// Counting stops once the lobby has begun: when all have acknowledged, the host sets begun
		// and pushes the lobby state.
		if (!Client.Lobby.begun) {
			acknowledgedPlayers = 0;
			foreach (MusePlayer player in players) {
				if (player.Started) {
					acknowledgedPlayers++;
				}
			}
			
			if (AllAcknowledged && Client.IsGameHost) {
				Client.Lobby.begun = true;
				Client.UpdateLobbyState();
			}
		}
	}

	/// <summary>
	/// After the delay, every player who has not started, other than the local one, is kicked with
	/// a timeout reason.
	/// </summary>
	IEnumerator AcknowledgementTimeout(float time) {
		yield return new WaitForSeconds(time);

		foreach (MusePlayer player in players) {
			if (!player.Started && player != LocalPlayer) {
				Client.KickUser(player.UserId, MusePlayer.KickReason.Timeout);
			}
		}		
	}
	
	IEnumerator WaitForScoringId() {
		while(Client.Lobby.scoringId < 0 && waitForScoringId) {
			yield return new WaitForSeconds(0.25f);
		}
		Debug.Log("Received room id from lobby owner: "+Client.Lobby.scoringId);
	}
	
	void OnPlayerJoin( MusePlayer arg ) {
		if (!this) {
			return;
		}
		
		players = Client.GetLobbyPlayers();
	}
	
	void OnPlayerRejected( MusePlayer arg, MusePlayer.KickReason reason ) {
		if (!this) {
			Debug.LogWarning("OnPlayerRejected: Game destroyed");
			return;
		}
		
		Debug.Log("OnPlayerRejected");
		// A kick of the local player ends the game and leaves the lobby; anyone else's kick only
		// refreshes the list.
		if (arg == LocalPlayer) {
			//	leave the game
			LeaveGame();
		} else {
			if (arg != null) {
				Debug.Log(arg.UserName + " has been kicked.");
				players = Client.GetLobbyPlayers();
			}
		}
	}
	
	void OnPlayerLeave( MusePlayer arg ) {
		if (!this) {
			Debug.LogWarning("OnPlayerLeave: Game destroyed");
			return;
		}
		
		if (arg != null) {
			Debug.Log(arg.UserName + " has disconnected");
			players = Client.GetLobbyPlayers();
		} else {
			Debug.LogWarning("null player left - whut?");
		}
	}
	
	public void UpdatePlayerState() {
		//	tell the client to send the player data
		Client.UpdatePlayerState();		
	}
	
	public void SendEvent( MuseEvent evt, int channel ) {
		Client.SendEvent(evt, channel);
	}
	
	/// <summary>
	/// Drops the event when there is no lobby, unlike the channel overload.
	/// </summary>
	public void SendEvent( MuseEvent evt ) {
		if (Client.Lobby != null) {
			Client.SendEvent(evt);
		}
	}

	/// <summary>
	/// Unsubscribes only while a game is registered and the client is still in the lobby; lastGame
	/// is cleared in every case.
	/// </summary>
	void OnDisable() {
		if (Client != null && lastGame != null && Client.IsInLobby) {
			Client.EndGame();
			Client.SwitchToGame(null);
			Client.onPlayerLeave		-= OnPlayerLeave;
			Client.onPlayerJoin			-= OnPlayerJoin;
			Client.onPlayerRejected		-= OnPlayerRejected;
			Client.onMultiplayerUpdate	-= MultiplayerUpdate;
		}
		
		lastGame = null;
	}
	
	/// <summary>
	/// The game must be ended before LeaveLobby, since OnDisable does nothing once the client is
	/// out of the lobby.
	/// </summary>
	public void LeaveGame() {
		OnDisable();		
		if (Client != null) {
			Client.LeaveLobby();
		}
	}	
}
