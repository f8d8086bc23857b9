// Stand-in for the game server: its state, the users (a connection, and once logged in id, name, zone, variables) and the rooms.
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Text.Json.Nodes;

public sealed class ServerUser
{
	public int Id { get; internal set; }
	public string Name { get; internal set; }
	public string Zone { get; internal set; }
	public JsonObject Variables { get; } = new JsonObject();
	internal TcpClient socket;
	internal StreamWriter writer;
}

public sealed class ServerRoom
{
	public int Id { get; internal set; }
	public string Name { get; internal set; }
	public string Zone { get; internal set; }
	/// 0: no limit.
	public int MaxUsers { get; internal set; }
	public JsonObject Variables { get; } = new JsonObject();
	/// In the order they joined; the first is the room's owner.
	public List<ServerUser> Users { get; } = new List<ServerUser>();
}
