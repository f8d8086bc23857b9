// Stand-in of the game's web backend: the console host, reading its settings from the environment and serving until Ctrl+C or SIGTERM.
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;

namespace WebBackend
{
	static class Program
	{
		static string Setting(string name)
		{
			string value = Environment.GetEnvironmentVariable(name);
			return string.IsNullOrEmpty(value) ? null : value;
		}

		static void Main()
		{
			int port = int.Parse(Setting("WEB_BACKEND_PORT") ?? "8080");
			string data = Setting("WEB_BACKEND_DATA") ?? Path.Combine(AppContext.BaseDirectory, "backend-data.json");
			int gamePort = int.Parse(Setting("GAME_SERVER_PORT") ?? "9339");
			using (BackendServer server = BackendServer.Start(port, data, Setting("MUSE_KEY"), Setting("MUSE_SECRET"), Setting("GAME_SERVER_HOST"), gamePort))
			using (ManualResetEventSlim done = new ManualResetEventSlim())
			using (PosixSignalRegistration term = PosixSignalRegistration.Create(PosixSignal.SIGTERM, c => { c.Cancel = true; done.Set(); }))
			{
				Console.CancelKeyPress += (s, e) => { e.Cancel = true; done.Set(); };
				Console.WriteLine("Web backend listening on http://127.0.0.1:" + server.Port + "/ (data " + data + ")");
				done.Wait();
			}
		}
	}
}
