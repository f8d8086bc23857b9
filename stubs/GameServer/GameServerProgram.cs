// Stand-in for the game server: the console program. Settings GAME_SERVER_PORT (9339 by default; it listens on 127.0.0.1) and
// GAME_SERVER_NEST_DATA (the nest's data file, nest-data.json beside it by default).
using System;
using System.IO;
using System.Threading;

static class GameServerProgram
{
	static void Main()
	{
		string port = Environment.GetEnvironmentVariable("GAME_SERVER_PORT");
		GameServer server = new GameServer(string.IsNullOrEmpty(port) ? 9339 : int.Parse(port));
		string nestData = Environment.GetEnvironmentVariable("GAME_SERVER_NEST_DATA");
		MuseEvents.Register(server, string.IsNullOrEmpty(nestData) ? Path.Combine(AppContext.BaseDirectory, "nest-data.json") : nestData);
		server.Start();
		Console.WriteLine("Game server listening on 127.0.0.1:" + server.Port);
		Thread.Sleep(Timeout.Infinite);
	}
}
