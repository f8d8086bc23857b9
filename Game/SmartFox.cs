using SmartFoxClientAPI;

/// <summary>
/// The game server connection the nest systems send their requests on; set by whoever opens it.
/// </summary>
public class SmartFox {
	public static SmartFoxClient Connection;
	
	public static bool initialized {
		get { return Connection != null && Connection.IsConnected(); }
	}
	
	public static bool isLogin {
		get { return initialized && Connection.myUserId >= 0; }
	}
}
