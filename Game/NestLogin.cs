using MelbeTix;
using MelbeTix.Multiplayer;
using SmartFoxClientAPI;
using UnityEngine;

/// <summary>
/// The nest scene's start. Signs the MelbeTix user in to the game server named by the MelbeTix settings, on the multiplayer
/// client's connection when there is one (the SmartFox events are shared by every connection) or else on one of its own,
/// which it then services each frame. Once signed in it starts the nest systems and asks for the texts, the item catalogue,
/// the store, the inventory, the energy timer and the missions, in that order since each later reply reads the catalogue,
/// and lets NestMenu ask for the nest.
/// </summary>
public class NestLogin : MonoBehaviour
{
	public string zone = "Nest";

	private bool ownConnection;
	private bool started;

	void Start()
	{
		MuseSingleton<AccountSystem>.Instance.Initialize();
		if (!MuseSingleton<AccountSystem>.Instance.IsInitialized)
			return;

		MuseMultiplayerClient multiplayer = MuseMultiplayerClient.Instance;
		if (multiplayer != null && multiplayer.Client != null)
		{
			SmartFox.Connection = multiplayer.Client.Fox;
			return;
		}

		MultiplayerServer server = SolraLio.SystemSetting.Servers[0];
		SmartFox.Connection = new SmartFoxClient();
		ownConnection = true;
		SFSEvent.onConnection += OnConnection;
		SFSEvent.onLogin += OnLogin;
		SmartFox.Connection.Connect(server.Ip, server.Port);
	}

	private void OnConnection(bool success, string error)
	{
		if (success)
			SmartFox.Connection.Login(zone, SolraLio.User.Name, string.Empty);
		else
			MuseLog.LogError("[Error] Unable to reach the game server: " + error);
	}

	private void OnLogin(bool success, string name, string error)
	{
		if (!success)
			MuseLog.LogError("[Error] The game server refused " + name + ": " + error);
	}

	void Update()
	{
		if (ownConnection)
			SmartFox.Connection.ProcessEventQueue();

		if (!started && SmartFox.isLogin)
		{
			started = true;
			StartSystems();
		}
	}

	private void StartSystems()
	{
		QuerySystem query = MuseSingleton<QuerySystem>.Instance;
		InventorySystem inventory = MuseSingleton<InventorySystem>.Instance;
		query.Initialize();
		inventory.Initialize();
		MuseSingleton<NestSystem>.Instance.Initialize();
		MuseSingleton<MissionSystem>.Instance.Initialize();
		MuseSingleton<CollectibleSystem>.Instance.Initialize();
		if (NestLoadingPage.Instance != null)
			NestLoadingPage.Instance.IsShow = true;

		query.GetAllTexts();
		// The catalogue is kept for the whole run (building it twice throws), so only the first start asks for it.
		if (!query.IsBuildItemMap)
			query.GetAllItems();
		query.GetStoreItems();
		inventory.GetUserItems();
		query.GetNextEnergyTime();
		MuseSingleton<MissionSystem>.Instance.GetMissions();
		NestSystem.ableToSendMessage = true;
	}

	void OnDestroy()
	{
		if (!ownConnection)
			return;
		SFSEvent.onConnection -= OnConnection;
		SFSEvent.onLogin -= OnLogin;
		SmartFox.Connection.Disconnect();
	}
}
