// Stand-in for the game engine's Screen (UnityEngine): the window's size (settings ENGINE_SCREEN_WIDTH / ENGINE_SCREEN_HEIGHT,
// 1024x768 by default) and the cursor's visibility.
using System;

namespace UnityEngine
{
	public static class Screen
	{
		public static int width { get { return Setting("ENGINE_SCREEN_WIDTH", 1024); } }
		public static int height { get { return Setting("ENGINE_SCREEN_HEIGHT", 768); } }
		public static bool showCursor { get; set; } = true;

		static int Setting(string name, int fallback)
		{
			return int.TryParse(Environment.GetEnvironmentVariable(name), out int v) && v > 0 ? v : fallback;
		}
	}
}
