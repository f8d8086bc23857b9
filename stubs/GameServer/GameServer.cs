// Stand-in for the game server (a SmartFox server): zones, logins, rooms with their variables, users' variables, removing a
// user, ping, objects sent to a room and extension requests routed by name. One JSON object a line over TCP; state in memory.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;

/// An extension's handler: the reply to send back to the user (null: none).
public delegate JsonNode ExtensionHandler(GameServer server, ServerUser user, string command, JsonNode parameters);

public sealed class GameServer : IDisposable
{
	readonly TcpListener listener;
	readonly object gate = new object();
	readonly List<ServerUser> sessions = new List<ServerUser>();
	readonly List<ServerRoom> rooms = new List<ServerRoom>();
	readonly Stopwatch clock = Stopwatch.StartNew();
	int lastUserId, lastRoomId;

	/// Extensions by name; register handlers before clients call them.
	public readonly Dictionary<string, ExtensionHandler> Extensions = new Dictionary<string, ExtensionHandler>();

	/// Port 0 takes a free one.
	public GameServer(int port) { listener = new TcpListener(IPAddress.Loopback, port); }

	public int Port { get { return ((IPEndPoint) listener.LocalEndpoint).Port; } }

	public void Start()
	{
		// The stub listens on the loopback address only, so only clients on this machine can
		// connect; a real SmartFoxServer binds the address set in its configuration.
		listener.Start();
		new Thread(Accept) { IsBackground = true }.Start();
	}

	public void Dispose()
	{
		listener.Stop();
		lock (gate)
			foreach (ServerUser s in sessions.ToArray()) s.socket.Close();
	}

	/// Sends a message to a user (e.g. an extension pushing to someone other than the caller).
	public void Send(ServerUser user, JsonObject msg)
	{
		lock (gate)
		{
			try { user.writer.WriteLine(msg.ToJsonString()); }
			catch (Exception e) when (e is IOException || e is ObjectDisposedException) { }
		}
	}

	void Accept()
	{
		try
		{
			while (true)
			{
				TcpClient c = listener.AcceptTcpClient();
				new Thread(() => Serve(c)) { IsBackground = true }.Start();
			}
		}
		catch (Exception e) when (e is SocketException || e is ObjectDisposedException) { }
	}

	void Serve(TcpClient c)
	{
		ServerUser session = new ServerUser { socket = c, writer = new StreamWriter(c.GetStream(), new UTF8Encoding(false)) { AutoFlush = true } };
		lock (gate) sessions.Add(session);
		try
		{
			StreamReader reader = new StreamReader(c.GetStream(), Encoding.UTF8);
			string line;
			// Each message here is one line of JSON. SmartFoxServer's own protocol sends XML
			// messages, each ended by a zero byte, so this framing differs from the real server's.
			while ((line = reader.ReadLine()) != null)
				lock (gate) Handle(session, JsonNode.Parse(line).AsObject());
		}
		catch (Exception e) when (e is IOException || e is ObjectDisposedException || e is System.Text.Json.JsonException) { }
		lock (gate)
		{
			foreach (ServerRoom r in rooms.Where(r => r.Users.Contains(session)).ToList()) Leave(session, r);
			sessions.Remove(session);
		}
		c.Close();
	}

	void Handle(ServerUser u, JsonObject m)
	{
		string t = (string) m["t"];
		if (t == "ping") { Send(u, new JsonObject { ["t"] = "pong", ["time"] = (int) clock.ElapsedMilliseconds }); return; }
		if (t == "login") { Login(u, (string) m["zone"], (string) m["name"]); return; }
		if (u.Name == null) return;
		ServerRoom room = m["room"] is JsonValue ? rooms.Find(r => r.Id == (int) m["room"] && r.Zone == u.Zone) : null;
		bool member = room != null && room.Users.Contains(u);
		switch (t)
		{
			case "create": Create(u, (string) m["name"], (int) m["max"], m["vars"].AsObject()); break;
			case "join": Join(u, (string) m["name"]); break;
			case "leave":
				ServerRoom left = Find(u.Zone, (string) m["name"]);
				if (left != null && left.Users.Contains(u)) Leave(u, left);
				break;
			case "roomVars":
				if (!member) break;
				Merge(room.Variables, m["vars"].AsObject());
				ToRoom(room, u, new JsonObject { ["t"] = "roomVars", ["room"] = room.Id, ["vars"] = m["vars"].DeepClone() });
				break;
			case "userVars":
				Merge(u.Variables, m["vars"].AsObject());
				if (member) ToRoom(room, u, new JsonObject { ["t"] = "userVars", ["user"] = u.Id, ["vars"] = m["vars"].DeepClone() });
				break;
			case "getRoomVars":
				JsonArray found = new JsonArray();
				foreach (JsonNode name in m["names"].AsArray())
				{
					ServerRoom r = Find(u.Zone, (string) name);
					if (r != null) found.Add(new JsonObject { ["id"] = r.Id, ["vars"] = r.Variables.DeepClone() });
				}
				Send(u, new JsonObject { ["t"] = "publicRoomVars", ["rooms"] = found });
				break;
			case "remove": Remove(u, room, (int) m["user"], (int) m["reason"]); break;
			case "object":
				if (member) ToRoom(room, u, new JsonObject { ["t"] = "object", ["from"] = new JsonObject { ["id"] = u.Id, ["name"] = u.Name }, ["obj"] = m["obj"].DeepClone() });
				break;
			case "xt":
				string ext = (string) m["ext"], cmd = (string) m["cmd"];
				JsonNode reply = Extensions.TryGetValue(ext, out ExtensionHandler handler)
					? handler(this, u, cmd, m["params"])
					: new JsonObject { ["_cmd"] = cmd, ["error"] = "Unknown extension: " + ext };
				if (reply != null) Send(u, new JsonObject { ["t"] = "xt", ["type"] = "json", ["data"] = reply });
				break;
		}
	}

	void Login(ServerUser u, string zone, string name)
	{
		string error = u.Name != null ? "Already logged in as " + u.Name
			: string.IsNullOrEmpty(name) ? "A user name is required"
			: sessions.Exists(s => s.Zone == zone && s.Name == name) ? "The name " + name + " is already in use"
			: null;
		if (error != null)
		{
			Send(u, new JsonObject { ["t"] = "login", ["ok"] = false, ["name"] = name, ["error"] = error });
			return;
		}
		u.Id = ++lastUserId;
		u.Name = name;
		u.Zone = zone;
		Send(u, new JsonObject { ["t"] = "login", ["ok"] = true, ["id"] = u.Id, ["name"] = name });
		Send(u, new JsonObject { ["t"] = "roomList", ["rooms"] = new JsonArray(rooms.Where(r => r.Zone == zone).Select(Info).ToArray()) });
	}

	void Create(ServerUser u, string name, int max, JsonObject vars)
	{
		if (Find(u.Zone, name) != null)
		{
			Send(u, new JsonObject { ["t"] = "createError", ["name"] = name, ["error"] = "A room named " + name + " already exists" });
			return;
		}
		ServerRoom room = new ServerRoom { Id = ++lastRoomId, Name = name, Zone = u.Zone, MaxUsers = max };
		Merge(room.Variables, vars);
		rooms.Add(room);
		ToZone(u.Zone, new JsonObject { ["t"] = "roomAdded", ["room"] = Info(room) });
		Join(u, name);
	}

	void Join(ServerUser u, string name)
	{
		ServerRoom room = Find(u.Zone, name);
		string error = room == null ? "There is no room named " + name
			: room.Users.Contains(u) ? "Already in " + name
			: room.MaxUsers > 0 && room.Users.Count >= room.MaxUsers ? name + " is full"
			: null;
		if (error != null)
		{
			Send(u, new JsonObject { ["t"] = "joinError", ["name"] = name, ["error"] = error });
			return;
		}
		ToRoom(room, null, new JsonObject { ["t"] = "userEnter", ["room"] = room.Id, ["user"] = UserInfo(u) });
		room.Users.Add(u);
		JsonObject info = Info(room);
		info["userList"] = new JsonArray(room.Users.Select(UserInfo).ToArray());
		Send(u, new JsonObject { ["t"] = "joinOk", ["room"] = info });
		ToZone(u.Zone, new JsonObject { ["t"] = "uCount", ["room"] = room.Id, ["users"] = room.Users.Count });
	}

	void Leave(ServerUser u, ServerRoom room)
	{
		room.Users.Remove(u);
		ToRoom(room, null, new JsonObject { ["t"] = "userLeave", ["room"] = room.Id, ["user"] = u.Id, ["name"] = u.Name });
		if (room.Users.Count == 0)
		{
			rooms.Remove(room);
			ToZone(room.Zone, new JsonObject { ["t"] = "roomDeleted", ["room"] = room.Id });
		}
		else
			ToZone(room.Zone, new JsonObject { ["t"] = "uCount", ["room"] = room.Id, ["users"] = room.Users.Count });
	}

	/// Only the room's owner (its earliest member) may remove another member; everyone in the room hears why, then the
	/// user leaves it.
	void Remove(ServerUser by, ServerRoom room, int userId, int reason)
	{
		ServerUser target = room?.Users.Find(x => x.Id == userId);
		if (target == null || target == by || room.Users[0] != by) return;
		ToRoom(room, null, new JsonObject { ["t"] = "removed", ["room"] = room.Id, ["user"] = userId, ["reason"] = reason });
		Leave(target, room);
	}

	ServerRoom Find(string zone, string name) { return rooms.Find(r => r.Zone == zone && r.Name == name); }

	static JsonObject Info(ServerRoom r)
	{
		return new JsonObject { ["id"] = r.Id, ["name"] = r.Name, ["max"] = r.MaxUsers, ["users"] = r.Users.Count, ["vars"] = r.Variables.DeepClone() };
	}

	static JsonNode UserInfo(ServerUser u)
	{
		return new JsonObject { ["id"] = u.Id, ["name"] = u.Name, ["vars"] = u.Variables.DeepClone() };
	}

	static void Merge(JsonObject into, JsonObject changes)
	{
		foreach (var pair in changes.ToList())
			if (pair.Value == null) into.Remove(pair.Key); else into[pair.Key] = pair.Value.DeepClone();
	}

	void ToRoom(ServerRoom room, ServerUser except, JsonObject msg)
	{
		foreach (ServerUser x in room.Users)
			if (x != except) Send(x, msg);
	}

	void ToZone(string zone, JsonObject msg)
	{
		foreach (ServerUser x in sessions)
			if (x.Name != null && x.Zone == zone) Send(x, msg);
	}
}
