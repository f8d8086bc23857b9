// Stand-in for the game engine's Application (UnityEngine): platform and data path from settings, level loading, quit,
// and the web player's page calls, which are logged.
using System;

namespace UnityEngine
{
	public enum RuntimePlatform
	{
		OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, OSXWebPlayer = 3, OSXDashboardPlayer = 4, WindowsWebPlayer = 5,
		WindowsEditor = 7, IPhonePlayer = 8, XBOX360 = 10, PS3 = 9, Android = 11, LinuxPlayer = 13, FlashPlayer = 15
	}

	public static class Application
	{
		internal static bool quitting;

		/// Setting ENGINE_PLATFORM (a RuntimePlatform name); the desktop player by default.
		public static RuntimePlatform platform
		{
			get
			{
				string value = Environment.GetEnvironmentVariable("ENGINE_PLATFORM");
				return string.IsNullOrEmpty(value) ? RuntimePlatform.WindowsPlayer : (RuntimePlatform) Enum.Parse(typeof(RuntimePlatform), value);
			}
		}

		/// Setting ENGINE_DATA_PATH: the folder of the game's data files; the working directory by default.
		public static string dataPath
		{
			get { return Environment.GetEnvironmentVariable("ENGINE_DATA_PATH") ?? Environment.CurrentDirectory; }
		}

		/// Setting ENGINE_ABSOLUTE_URL: the page the web player runs in.
		public static string absoluteURL { get { return Environment.GetEnvironmentVariable("ENGINE_ABSOLUTE_URL") ?? ""; } }

		public static bool isEditor { get { return false; } }
		public static bool isPlaying { get { return true; } }
		public static bool runInBackground { get; set; }
		public static int targetFrameRate { get; set; } = -1;
		public static string loadedLevelName { get; internal set; } = "";

		/// Every level is in the build and nothing streams.
		public static bool CanStreamedLevelBeLoaded(string levelName) { return true; }
		public static float GetStreamProgressForLevel(string levelName) { return 1f; }

		public static void LoadLevel(string name) { Engine.LoadLevel(name, false); }
		public static AsyncOperation LoadLevelAsync(string name) { return Engine.LoadLevel(name, false); }
		public static void LoadLevelAdditive(string name) { Engine.LoadLevel(name, true); }

		public static void Quit() { quitting = true; }

		public static void OpenURL(string url) { Debug.Log("OpenURL: " + url); }
		public static void ExternalEval(string script) { Debug.Log("ExternalEval: " + script); }
		public static void ExternalCall(string functionName, params object[] args)
		{
			Debug.Log("ExternalCall: " + functionName + "(" + string.Join(", ", args) + ")");
		}
	}
}
