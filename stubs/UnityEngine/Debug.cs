// Stand-in for the game engine's Debug (UnityEngine): log lines to stdout, warnings and errors marked, with a hook for the host and tests.
using System;

namespace UnityEngine
{
	public enum LogType { Error = 0, Warning = 2, Log = 3, Exception = 4 }

	public static class Debug
	{
		public static event Action<LogType, string> LogWritten;

		public static void Log(object message) { Write(LogType.Log, message); }
		public static void LogWarning(object message) { Write(LogType.Warning, message); }
		public static void LogError(object message) { Write(LogType.Error, message); }
		public static void LogException(Exception exception) { Write(LogType.Exception, exception); }

		static void Write(LogType type, object message)
		{
			string text = message == null ? "Null" : message.ToString();
			string prefix = type == LogType.Log ? "" : type == LogType.Warning ? "WARNING: " : type == LogType.Error ? "ERROR: " : "EXCEPTION: ";
			Console.WriteLine(prefix + text);
			LogWritten?.Invoke(type, text);
		}
	}
}
