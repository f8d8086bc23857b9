using System;
using UnityEngine;

namespace Host
{
	/// The first scene's objects, as the engine would load them from the scene file: one object holding the
	/// configuration, the distribution's login path, the login window, the local user and Steam.
	public static class FirstScene
	{
		/// Settings: MUSE_KEY, MUSE_SECRET, MUSE_NEXT_LEVEL, HOST_SERIAL_REGISTRATION, HOST_STANDALONE_DEMO, HOST_USER_DATA_TEST.
		/// The object is built inactive so that every component exists before the first Awake, as in a loaded scene;
		/// activate=false leaves it so (a test changes its configuration first).
		public static GameObject Build(bool activate = true)
		{
			GameObject go = new GameObject("Muse");
			go.SetActive(false);

			MuseConfig config = go.AddComponent<MuseConfig>();
			config.museKey = Setting("MUSE_KEY", "demo-key");
			config.museSecret = Setting("MUSE_SECRET", "demo-secret");
			config.nextLevelName = Setting("MUSE_NEXT_LEVEL", "StartMenu");

			// The login stays in force: network on, no full version by default, not Steam.
			DistributionConfig distribution = go.AddComponent<DistributionConfig>();
			distribution.networkEnabled = true;
			distribution.defaultFullVersion = false;
			distribution.isSteam = false;
			distribution.enableSerialRegistration = On("HOST_SERIAL_REGISTRATION");
			distribution.enableStandaloneDemo = On("HOST_STANDALONE_DEMO");

			// Awake runs in this order: LoginManager sets its Instance before DistributionLogin uses it, and
			// DistributionLogin configures the window before the window's Awake reads its settings.
			go.AddComponent<LoginManager>();
			go.AddComponent<DistributionLogin>();
			go.AddComponent<MuseLoginWindow>();
			go.AddComponent<LocalMuseUser>();
			go.AddComponent<SteamBehaviour>();
			if (On("HOST_USER_DATA_TEST"))
				go.AddComponent<UserDataTest>();

			if (activate)
				go.SetActive(true);
			return go;
		}

		static string Setting(string name, string fallback)
		{
			string value = Environment.GetEnvironmentVariable(name);
			return string.IsNullOrEmpty(value) ? fallback : value;
		}

		static bool On(string name)
		{
			string value = Setting(name, "0");
			return value == "1" || value.Equals("true", StringComparison.OrdinalIgnoreCase);
		}
	}
}
