using System.Collections;
using SmartFoxClientAPI.Data;
using UnityEngine;

namespace MelbeTix.Multiplayer
{
	/// <summary>
	/// A game lobby: a room named "Lobby-<uniqueKey>" whose variables (set by its host) hold the lobby's state.
	/// </summary>
	public class MuseLobby
	{
		const string ChannelPrefix = "Lobby-";

		public Room room;
		public string channel;
		public int uniqueKey;
		public string name;
		public string ownerName;
		public int level;
		public bool isQuick;
		public bool isPrivate;
		public bool inGame;
		public bool begun;
		public float timer;
		public int scoringId = -1;
		public int nextLobby;
		int maxPlayers;

		public MuseLobby(Room room)
		{
			this.room = room;
			channel = room.GetName();
			uniqueKey = int.Parse(channel.Substring(ChannelPrefix.Length));
			maxPlayers = room.GetMaxUsers();
			SetRoomState(room.GetVariables());
		}

		/// <summary>
		/// A new lobby owned by the user, under a fresh key.
		/// </summary>
		public MuseLobby(int userId, string userName, int maxPlayers) : this(NewKey(), maxPlayers)
		{
			ownerName = userName;
			SetDefaultName();
		}

		MuseLobby(int key, int maxPlayers)
		{
			uniqueKey = key;
			channel = ChannelPrefix + key;
			this.maxPlayers = maxPlayers;
		}

		static int NewKey() { return Random.Range(100000, 1000000); }

		public static bool IsLobby(Room room) { return room.GetName().StartsWith(ChannelPrefix); }

		public int RoomId { get { return room != null ? room.GetId() : -1; } }

		public int openSlots { get { return room != null ? room.GetMaxUsers() - room.GetUserCount() : maxPlayers; } }

		/// <summary>
		/// Joinable: not playing and not full.
		/// </summary>
		public bool Open { get { return !inGame && openSlots > 0; } }

		public void SetDefaultName() { name = ownerName + "'s game"; }

		public Hashtable GetVariables()
		{
			Hashtable vars = new Hashtable();
			vars["name"] = name;
			vars["ownerName"] = ownerName;
			vars["level"] = level;
			vars["isQuick"] = isQuick;
			vars["isPrivate"] = isPrivate;
			vars["inGame"] = inGame;
			vars["begun"] = begun;
			vars["timer"] = timer;
			vars["scoringId"] = scoringId;
			vars["nextLobby"] = nextLobby;
			return vars;
		}

		public void ApplyRoomChanges(Room room, Hashtable changes)
		{
			this.room = room;
			SetRoomState(changes);
		}

		public void SetRoomState(IDictionary vars)
		{
			name = Vars.String(vars, "name", name);
			ownerName = Vars.String(vars, "ownerName", ownerName);
			level = Vars.Int(vars, "level", level);
			isQuick = Vars.Bool(vars, "isQuick", isQuick);
			isPrivate = Vars.Bool(vars, "isPrivate", isPrivate);
			inGame = Vars.Bool(vars, "inGame", inGame);
			begun = Vars.Bool(vars, "begun", begun);
			timer = Vars.Float(vars, "timer", timer);
			scoringId = Vars.Int(vars, "scoringId", scoringId);
			nextLobby = Vars.Int(vars, "nextLobby", nextLobby);
		}

		/// <summary>
		/// Picks the key of the lobby the players move on to after this match.
		/// </summary>
		public void UpdateNextLobby() { nextLobby = NewKey(); }

		/// <summary>
		/// The follow-up lobby, with this one's kind and level; whoever gets there first creates it and hosts it.
		/// </summary>
		public MuseLobby NextLobby(int maxPlayers)
		{
			MuseLobby next = new MuseLobby(nextLobby, maxPlayers);
			next.ownerName = ownerName;
			next.SetDefaultName();
			next.level = level;
			next.isQuick = isQuick;
			next.isPrivate = isPrivate;
			return next;
		}
	}
}
