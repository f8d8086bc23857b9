using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Xunit;

// The library and the engine stand-in keep static state (SolraLio, Time, the scene), so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// A loopback HTTP listener that records the requests it gets and answers each with a fixed reply.
sealed class FormCapture : IDisposable
{
	readonly HttpListener listener = new HttpListener();
	public readonly List<KeyValuePair<string, string>> Requests = new List<KeyValuePair<string, string>>();
	public string Reply = "{\"success\":true,\"errorCode\":\"0\"}";
	public readonly string BasePath;

	public FormCapture()
	{
		BasePath = "http://127.0.0.1:" + Support.FreePort() + "/";
		listener.Prefixes.Add(BasePath);
		listener.Start();
		new Thread(Serve) { IsBackground = true }.Start();
	}

	void Serve()
	{
		try
		{
			while (true)
			{
				HttpListenerContext c = listener.GetContext();
				string body = new StreamReader(c.Request.InputStream).ReadToEnd();
				lock (Requests) Requests.Add(new KeyValuePair<string, string>(c.Request.Url.AbsolutePath, body));
				byte[] reply = Encoding.UTF8.GetBytes(Reply);
				c.Response.OutputStream.Write(reply, 0, reply.Length);
				c.Response.Close();
			}
		}
		catch (Exception) { }
	}

	public void Dispose() { listener.Stop(); }
}

static class Support
{
	/// Each test run keeps its PlayerPrefs in a file of its own, so that runs side by side don't share them.
	[System.Runtime.CompilerServices.ModuleInitializer]
	internal static void OwnPrefsFile()
	{
		Environment.SetEnvironmentVariable("ENGINE_PREFS_FILE", Path.Combine(Path.GetTempPath(), "tests-prefs-" + Guid.NewGuid().ToString("N") + ".json"));
	}

	public static int FreePort()
	{
		TcpListener l = new TcpListener(IPAddress.Loopback, 0);
		l.Start();
		int port = ((IPEndPoint) l.LocalEndpoint).Port;
		l.Stop();
		return port;
	}

	/// Points the engine stand-in's data path at a fresh folder whose basePath.txt names the backend, and its
	/// PlayerPrefs at a fresh file.
	public static string UseBasePath(string basePath)
	{
		string dir = Path.Combine(Path.GetTempPath(), "tests-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(dir);
		File.WriteAllText(Path.Combine(dir, "basePath.txt"), basePath + "\n");
		Environment.SetEnvironmentVariable("ENGINE_DATA_PATH", dir);
		Environment.SetEnvironmentVariable("ENGINE_PREFS_FILE", Path.Combine(dir, "prefs.json"));
		UnityEngine.PlayerPrefs.DeleteAll();
		return dir;
	}

	public static Dictionary<string, string> Form(string body)
	{
		Dictionary<string, string> form = new Dictionary<string, string>();
		foreach (string pair in body.Split('&'))
		{
			string[] kv = pair.Split(new[] { '=' }, 2);
			form[WebUtility.UrlDecode(kv[0])] = WebUtility.UrlDecode(kv[1]);
		}
		return form;
	}
}

/// The web backend stand-in on a free loopback port, with the library pointed at it.
sealed class Backend : IDisposable
{
	public readonly WebBackend.BackendServer Server;

	public Backend()
	{
		UnityEngine.Engine.Reset();
		Server = WebBackend.BackendServer.Start(0, Path.Combine(AppContext.BaseDirectory, "backend-data.json"));
		Support.UseBasePath("http://127.0.0.1:" + Server.Port + "/");
		MelbeTix.SolraLio.NullUser();
		MelbeTix.SolraLio.Initialize("demo-key", "demo-secret");
	}

	/// Waits for a request the library sent and reads its reply as the library does.
	public static MelbeTix.MuseResponse Reply(UnityEngine.WWW www)
	{
		SpinWait.SpinUntil(() => www.isDone, 10000);
		return MelbeTix.MuseResponse.Handle(www);
	}

	public void LogIn(string name, string password)
	{
		Assert.True(MelbeTix.SolraLio.LoginHandler(Reply(MelbeTix.SolraLio.Login(name, password))));
	}

	/// Waits until what a fire-and-forget request did is seen (the library does not wait for those replies).
	public static void Eventually(Func<bool> seen)
	{
		Assert.True(SpinWait.SpinUntil(() => { Thread.Sleep(20); return seen(); }, 10000));
	}

	/// Runs frames of the engine stand-in until the condition holds.
	public static void StepUntil(Func<bool> done)
	{
		for (int i = 0; i < 2000 && !done(); i++)
		{
			UnityEngine.Engine.Step(0.02f);
			Thread.Sleep(2);
		}
		Assert.True(done());
	}

	public void Dispose() { Server.Dispose(); }
}
