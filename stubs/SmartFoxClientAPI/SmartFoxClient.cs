// Stand-in for the SmartFox client API's SmartFoxClient (SmartFoxClientAPI): talks to stubs/GameServer over TCP, one JSON
// object a line. What the socket receives is queued; ProcessEventQueue handles it and raises SFSEvent on the caller's thread.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using SmartFoxClientAPI.Data;

namespace SmartFoxClientAPI
{
	public class SmartFoxClient
	{
		public bool debug;
		public int myUserId = -1;
		public string myUserName = "";

		readonly ConcurrentQueue<JsonObject> queue = new ConcurrentQueue<JsonObject>();
		readonly Hashtable rooms = new Hashtable();
		readonly Dictionary<int, User> users = new Dictionary<int, User>();
		readonly Stopwatch roundTrip = new Stopwatch();
		TcpClient socket;
		StreamWriter writer;
		bool connected, closing;

		public bool IsConnected() { return connected; }

		/// Connects in the background; SFSEvent.onConnection tells the result.
		public void Connect(string ipAddress, int port)
		{
			TcpClient s = socket = new TcpClient();
			closing = false;
			Task.Run(() =>
			{
				try { s.Connect(ipAddress, port); }
				catch (Exception e)
				{
					queue.Enqueue(new JsonObject { ["t"] = "connection", ["ok"] = false, ["error"] = e.Message });
					return;
				}
				queue.Enqueue(new JsonObject { ["t"] = "connection", ["ok"] = true });
				try
				{
					StreamReader reader = new StreamReader(s.GetStream(), Encoding.UTF8);
					string line;
					while ((line = reader.ReadLine()) != null) queue.Enqueue(JsonNode.Parse(line).AsObject());
				}
				catch (Exception) { }
				if (!closing) queue.Enqueue(new JsonObject { ["t"] = "lost" });
			});
		}

		public void Disconnect()
		{
			closing = true;
			socket?.Close();
			Clear();
		}

		void Clear()
		{
			connected = false;
			writer = null;
			myUserId = -1;
			myUserName = "";
			rooms.Clear();
			users.Clear();
		}

		public void Login(string zone, string name, string password)
		{
			Send(new JsonObject { ["t"] = "login", ["zone"] = zone, ["name"] = name, ["pass"] = password });
		}

		/// Rooms of the zone by id.
		public Hashtable GetAllRooms() { return rooms; }
		public Room GetRoom(int id) { return (Room) rooms[id]; }

		public Room GetRoomByName(string name)
		{
			foreach (Room r in rooms.Values)
				if (r.GetName() == name) return r;
			return null;
		}

		/// Creates a room and joins it. Keys: "name", "maxUsers" (0 or absent: no limit), "vars" (a Hashtable).
		public void CreateRoom(Hashtable roomObj)
		{
			Send(new JsonObject { ["t"] = "create", ["name"] = (string) roomObj["name"], ["max"] = Convert.ToInt32(roomObj["maxUsers"] ?? 0), ["vars"] = Json.ToNode(roomObj["vars"] ?? new Hashtable()) });
		}

		/// Joins a room by name, staying in the rooms one is in.
		public void JoinRoom(string name) { Send(new JsonObject { ["t"] = "join", ["name"] = name }); }

		public void LeaveRoom(string name)
		{
			GetRoomByName(name)?.users.Clear();
			Send(new JsonObject { ["t"] = "leave", ["name"] = name });
		}

		/// Sets variables of a room one is in; its other users get onRoomVariablesUpdate. A null value removes a variable.
		public void SetRoomVariables(Hashtable vars, int roomId)
		{
			if (rooms[roomId] is Room r) Json.Merge(r.variables, vars);
			Send(new JsonObject { ["t"] = "roomVars", ["room"] = roomId, ["vars"] = Json.ToNode(vars) });
		}

		/// Sets one's own variables; the other users of that room get onUserVariablesUpdate.
		public void SetUserVariables(Hashtable vars, int roomId)
		{
			if (users.TryGetValue(myUserId, out User me)) Json.Merge(me.variables, vars);
			Send(new JsonObject { ["t"] = "userVars", ["room"] = roomId, ["vars"] = Json.ToNode(vars) });
		}

		/// Asks for the variables of rooms one need not be in; each known one comes back through onPublicRoomVariables.
		public void GetRoomVariables(string[] roomNames)
		{
			Send(new JsonObject { ["t"] = "getRoomVars", ["names"] = Json.ToNode(roomNames) });
		}

		/// Removes a user from a room (the room's owner, its earliest member, may); everyone there gets onUserRemoved.
		public void RemoveUser(int userId, int roomId, int reason)
		{
			Send(new JsonObject { ["t"] = "remove", ["user"] = userId, ["room"] = roomId, ["reason"] = reason });
		}

		/// Sends an object to the other users of a room (onObjectReceived).
		public void SendObject(Hashtable obj, int roomId)
		{
			Send(new JsonObject { ["t"] = "object", ["room"] = roomId, ["obj"] = Json.ToNode(obj) });
		}

		/// A request to a server extension; its reply comes through onExtensionResponse.
		public void SendXtMessage(string xtName, string cmd, ICollection paramObj, string type)
		{
			Send(new JsonObject { ["t"] = "xt", ["ext"] = xtName, ["cmd"] = cmd, ["params"] = Json.ToNode(paramObj ?? new Hashtable()), ["type"] = type });
		}

		/// Pings the server; onRoundTripResponse gives the round trip and the server's clock.
		public void RoundTripBench()
		{
			roundTrip.Restart();
			Send(new JsonObject { ["t"] = "ping" });
		}

		void Send(JsonObject msg)
		{
			string line = msg.ToJsonString();
			if (debug) SFSEvent.onDebugMessage?.Invoke("[Sent]: " + line);
			if (writer == null) return;
			try { writer.WriteLine(line); }
			catch (Exception e) when (e is IOException || e is ObjectDisposedException) { }
		}

		/// Handles what arrived since the last call, raising the events on this thread.
		public void ProcessEventQueue()
		{
			while (queue.TryDequeue(out JsonObject m)) Handle(m);
		}

		void Handle(JsonObject m)
		{
			if (debug) SFSEvent.onDebugMessage?.Invoke("[Received]: " + m.ToJsonString());
			Room room = m["room"] is JsonValue ? GetRoom((int) m["room"]) : null;
			if (m["room"] is JsonValue && room == null) return;
			switch ((string) m["t"])
			{
				case "connection":
					connected = (bool) m["ok"];
					if (connected) writer = new StreamWriter(socket.GetStream(), new UTF8Encoding(false)) { AutoFlush = true };
					SFSEvent.onConnection?.Invoke(connected, (string) m["error"]);
					break;
				case "lost":
					Clear();
					SFSEvent.onConnectionLost?.Invoke();
					break;
				case "login":
					if ((bool) m["ok"])
					{
						myUserId = (int) m["id"];
						myUserName = (string) m["name"];
						users[myUserId] = new User(myUserId, myUserName);
					}
					SFSEvent.onLogin?.Invoke((bool) m["ok"], (string) m["name"], (string) m["error"]);
					break;
				case "roomList":
					rooms.Clear();
					foreach (JsonNode info in m["rooms"].AsArray()) Add(info.AsObject());
					SFSEvent.onRoomListUpdate?.Invoke(rooms);
					break;
				case "roomAdded":
					SFSEvent.onRoomAdded?.Invoke(Add(m["room"].AsObject()));
					break;
				case "roomDeleted":
					rooms.Remove(room.GetId());
					SFSEvent.onRoomDeleted?.Invoke(room);
					break;
				case "uCount":
					room.userCount = (int) m["users"];
					break;
				case "joinOk":
					room = Add(m["room"].AsObject());
					room.users.Clear();
					foreach (JsonNode u in m["room"]["userList"].AsArray()) room.users.Add(UserOf(u.AsObject()));
					SFSEvent.onJoinRoom?.Invoke(room);
					break;
				case "joinError":
					SFSEvent.onJoinRoomError?.Invoke((string) m["name"], (string) m["error"]);
					break;
				case "createError":
					SFSEvent.onCreateRoomError?.Invoke((string) m["name"], (string) m["error"]);
					break;
				case "userEnter":
					User entered = UserOf(m["user"].AsObject());
					room.users.Add(entered);
					SFSEvent.onUserEnterRoom?.Invoke(room.GetId(), entered);
					break;
				case "userLeave":
					room.users.RemoveAll(u => u.GetId() == (int) m["user"]);
					SFSEvent.onUserLeaveRoom?.Invoke(room.GetId(), (int) m["user"], (string) m["name"]);
					break;
				case "roomVars":
					Hashtable roomChanges = Json.ToTable(m["vars"].AsObject());
					Json.Merge(room.variables, roomChanges);
					SFSEvent.onRoomVariablesUpdate?.Invoke(room, roomChanges);
					break;
				case "publicRoomVars":
					foreach (JsonNode info in m["rooms"].AsArray())
					{
						Room r = GetRoom((int) info["id"]);
						if (r == null) continue;
						r.variables.Clear();
						Json.Merge(r.variables, Json.ToTable(info["vars"].AsObject()));
						SFSEvent.onPublicRoomVariables?.Invoke(r, r.variables);
					}
					break;
				case "userVars":
					if (!users.TryGetValue((int) m["user"], out User changed)) break;
					Hashtable userChanges = Json.ToTable(m["vars"].AsObject());
					Json.Merge(changed.variables, userChanges);
					SFSEvent.onUserVariablesUpdate?.Invoke(changed, userChanges);
					break;
				case "removed":
					SFSEvent.onUserRemoved?.Invoke((int) m["user"], (int) m["room"], (int) m["reason"]);
					break;
				case "object":
					SFSEvent.onObjectReceived?.Invoke(Json.ToTable(m["obj"].AsObject()), UserOf(m["from"].AsObject()));
					break;
				case "pong":
					SFSEvent.onRoundTripResponse?.Invoke((int) roundTrip.ElapsedMilliseconds, (int) m["time"]);
					break;
				case "xt":
					SFSEvent.onExtensionResponse?.Invoke(m["data"]?.ToJsonString(), (string) m["type"]);
					break;
			}
		}

		Room Add(JsonObject info)
		{
			int id = (int) info["id"];
			Room room = GetRoom(id) ?? new Room(id, (string) info["name"], (int) info["max"]);
			room.userCount = (int) info["users"];
			room.variables.Clear();
			Json.Merge(room.variables, Json.ToTable(info["vars"].AsObject()));
			rooms[id] = room;
			return room;
		}

		/// One User object a user id, shared by the rooms; the variables sent along replace what was known.
		User UserOf(JsonObject info)
		{
			int id = (int) info["id"];
			if (!users.TryGetValue(id, out User user)) users[id] = user = new User(id, (string) info["name"]);
			if (info["vars"] is JsonObject vars)
			{
				user.variables.Clear();
				Json.Merge(user.variables, Json.ToTable(vars));
			}
			return user;
		}
	}
}
