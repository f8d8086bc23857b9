using System.Collections;
using MelbeTix.Multiplayer.Events;
using SmartFoxClientAPI;

namespace MelbeTix.Multiplayer
{
	/// <summary>
	/// The game's link to the multiplayer server. Connect logs in once connected (a failed connection is reported as a failed
	/// login) and then joins the lobby-list channel. Channels are rooms by name: joining one that does not exist creates it.
	/// The caller calls UpdateClient each frame; the SmartFox events are raised from there.
	/// </summary>
	public class SmartFoxGameClient
	{
		public const string InitialChannel = "Lobbies";

		public int maxUsers = 8;
		public int serverPort = 9339;

		readonly SmartFoxClient fox = new SmartFoxClient();
		readonly MuseEventClient muse;
		string loginName;
		string zone;

		public SmartFoxGameClient()
		{
			muse = new MuseEventClient(fox);
		}

		public SmartFoxClient Fox { get { return fox; } }
		public MuseEventClient Muse { get { return muse; } }
		public int UserId { get { return fox.myUserId; } }
		public string UserName { get { return fox.myUserName; } }

		public void Connect(string ip, string name, string zone)
		{
			loginName = name;
			this.zone = zone;
			SFSEvent.onConnection += OnConnection;
			SFSEvent.onLogin += OnLogin;
			SFSEvent.onCreateRoomError += OnCreateRoomError;
			muse.Attach();
			fox.Connect(ip, serverPort);
		}

		public void Disconnect()
		{
			SFSEvent.onConnection -= OnConnection;
			SFSEvent.onLogin -= OnLogin;
			SFSEvent.onCreateRoomError -= OnCreateRoomError;
			muse.Detach();
			fox.Disconnect();
		}

		public void UpdateClient() { fox.ProcessEventQueue(); }
		public bool IsConnected() { return fox.IsConnected(); }
		public void PingServer() { fox.RoundTripBench(); }

		void OnConnection(bool success, string error)
		{
			if (success)
				fox.Login(zone, loginName, "");
			else if (SFSEvent.onLogin != null)
				SFSEvent.onLogin(false, loginName, "Cannot reach the multiplayer server: " + error);
		}

		void OnLogin(bool success, string name, string error)
		{
			if (!success) return;
			MuseEventClient.LocalUserId = fox.myUserId;
			JoinInitialChannel();
			fox.RoundTripBench();
		}

		/// <summary>
		/// Someone else created the channel first: join it.
		/// </summary>
		void OnCreateRoomError(string name, string error) { fox.JoinRoom(name); }

		public void JoinChannel(string channel) { JoinChannel(channel, maxUsers); }

		/// <summary>
		/// The lobby-list channel, which everyone not playing stays in; it has no user limit.
		/// </summary>
		public void JoinInitialChannel() { JoinChannel(InitialChannel, 0); }

		void JoinChannel(string channel, int max)
		{
			if (fox.GetRoomByName(channel) != null)
			{
				fox.JoinRoom(channel);
				return;
			}
			Hashtable room = new Hashtable();
			room["name"] = channel;
			room["maxUsers"] = max;
			fox.CreateRoom(room);
		}

		public void LeaveChannel(string channel) { fox.LeaveRoom(channel); }
		public void UpdateUser(Hashtable vars, int roomId) { fox.SetUserVariables(vars, roomId); }
		public void UpdateRoom(int roomId, Hashtable vars) { fox.SetRoomVariables(vars, roomId); }
		public void RemoveUserFrom(int userId, int roomId, int reason) { fox.RemoveUser(userId, roomId, reason); }
		public void SendEvent(MuseEvent evt, int roomId) { muse.Send(evt, roomId); }
	}
}
