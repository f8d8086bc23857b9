namespace MelbeTix.GameConfig
{
	/// <summary>
	/// All members are static, and each setter is private, so values can change only from inside
	/// this class.
	/// </summary>
	public class GameSetting
	{
		// ID for this game, used to call the server
		private static int gameId = 5;
		public static int GameId
		{
			get { return gameId; }
			private set { gameId = value; }
		}

		// secret key used for auth
		private static string secret = "YOUR_SECRET_HERE";
		public static string Secret
		{
			get { return secret; }
			private set { secret = value; }
		}

		// Chat channel to use in the game
		private static int chatChannelId = 6;
		public static int ChatChannelId
		{
			get { return chatChannelId; }
			private set { chatChannelId = value; }
		}

		// Name of the application name
		private static string appName = "Guns Of Icarus";
		public static string AppName
		{
			get { return appName; }
			private set { appName = value; }
		}

		// Category names of the records
		private static string[] categoryNames = { "" };
		/// <summary>
		/// The getter hands out the stored array itself, so a change a caller makes to an element
		/// is seen by every later reader.
		/// </summary>
		public static string[] CategoryNames
		{
			get { return categoryNames; }
			private set { categoryNames = value; }
		}

		// end game item to grant on completion
		private static int fullVersionItemId = 332;
		public static int FullVersionItemId
		{
			get { return fullVersionItemId; }
			private set { fullVersionItemId = value; }
		}
        
		/// <summary>
		/// The backing field sits below this property; static field initializers still run before
		/// any property access.
		/// </summary>
		public static float VersionNumber
		{
			get { return versionNumber; }
			private set { versionNumber = value; }
		}
		private static float versionNumber = 1.0f;
	}
}
