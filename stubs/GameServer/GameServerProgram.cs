// Stand-in for the game server: the console program. Setting GAME_SERVER_PORT (9339 by default); it listens on 127.0.0.1.
using System;
using System.Threading;

static class GameServerProgram
{
	static void Main()
	{
		string port = Environment.GetEnvironmentVariable("GAME_SERVER_PORT");
		GameServer server = new GameServer(string.IsNullOrEmpty(port) ? 9339 : int.Parse(port));
		server.Start();
		Console.WriteLine("Game server listening on 127.0.0.1:" + server.Port);
		Thread.Sleep(Timeout.Infinite);
	}
}
