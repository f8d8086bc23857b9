// Stand-in for the Steam client's API (MelbeTix.Steam): start-up fails unless a test signed a local account in; persona changes
// queued by the test reach the SteamUserBehaviour objects through RunCallbacks.
using System.Collections.Generic;
using MelbeTix.Steam.User;

namespace MelbeTix.Steam
{
	public static class SteamAPI
	{
		static ulong accountId;
		static string personaName;
		static readonly Queue<PersonaChangeEvent> pending = new Queue<PersonaChangeEvent>();

		public static bool Initialized { get; private set; }
		public static string ErrorMessage { get; private set; } = "";
		public static ulong LocalAccountIDLong { get { return Initialized ? accountId : 0; } }
		public static string LocalPersonaName { get { return Initialized ? personaName : null; } }

		/// Steam's start-up also checks the licence: without a running client and a signed-in account it throws.
		public static void Initialize()
		{
			if (accountId == 0)
			{
				Initialized = false;
				ErrorMessage = "Steam is not running";
				throw new SteamException(ErrorMessage);
			}
			Initialized = true;
			ErrorMessage = "";
		}

		public static void RunCallbacks()
		{
			while (Initialized && pending.Count > 0)
			{
				PersonaChangeEvent ev = pending.Dequeue();
				foreach (SteamUserBehaviour b in UnityEngine.Object.FindObjectsOfType(typeof(SteamUserBehaviour)))
					b.PersonaChanged(ev);
			}
		}

		public static void ShutDown()
		{
			Initialized = false;
			pending.Clear();
		}

		// The tests' side (nothing else calls these; no setting signs an account in).

		/// A running Steam client with this account signed in.
		public static void SignInForTest(ulong accountIdLong, string name)
		{
			accountId = accountIdLong;
			personaName = name;
		}

		public static void SignOutForTest()
		{
			ShutDown();
			accountId = 0;
			personaName = null;
		}

		/// The signed-in user changes their persona; the next RunCallbacks reports it.
		public static void ChangePersonaForTest(string name, bool avatarChanged)
		{
			personaName = name;
			pending.Enqueue(new PersonaChangeEvent(accountId, avatarChanged));
		}
	}
}
