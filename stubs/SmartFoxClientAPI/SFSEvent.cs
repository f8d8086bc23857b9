// Stand-in for the SmartFox client API's SFSEvent (SmartFoxClientAPI): the static events; SmartFoxClient.ProcessEventQueue raises them on the caller's thread.
using System;
using System.Collections;
using SmartFoxClientAPI.Data;

namespace SmartFoxClientAPI
{
	public static class SFSEvent
	{
		public static Action<bool, string> onConnection;               // success, error
		public static Action onConnectionLost;
		public static Action<bool, string, string> onLogin;            // success, name, error
		public static Action<Hashtable> onRoomListUpdate;              // room id -> Room
		public static Action<Room> onJoinRoom, onRoomAdded, onRoomDeleted;
		public static Action<string, string> onJoinRoomError, onCreateRoomError;   // room name, error
		public static Action<Room, Hashtable> onRoomVariablesUpdate;   // a room one is in: the changed variables
		public static Action<Room, Hashtable> onPublicRoomVariables;   // a room asked for with GetRoomVariables: all its variables
		public static Action<int, User> onUserEnterRoom;               // room id, user
		public static Action<int, int, string> onUserLeaveRoom;        // room id, user id, user name
		public static Action<User, Hashtable> onUserVariablesUpdate;   // user, the changed variables
		public static Action<int, int, int> onUserRemoved;             // user id, room id, reason
		public static Action<Hashtable, User> onObjectReceived;        // object, sender
		public static Action<int, int> onRoundTripResponse;            // round trip in ms, the server's clock in ms
		public static Action<object, string> onExtensionResponse;      // the reply (JSON text for "json"), its type
		public static Action<string> onDebugMessage;
	}
}
