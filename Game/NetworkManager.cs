using System.Collections.Generic;
using LitJson;
using SmartFoxClientAPI;

/// <summary>
/// Hands each reply of the game server's "MuseEvents" extension to the handler registered for its system and action. A reply
/// is {"_cmd":"&lt;system&gt;.&lt;action&gt;", "success":bool, "data":…, "error":string}.
/// </summary>
public class NetworkManager
{
	private Dictionary<string, MessageHandler> handlers = new Dictionary<string, MessageHandler>();

	public NetworkManager()
	{
		SFSEvent.onExtensionResponse += OnExtensionResponse;
	}

	public void RegisterCallback(string system, string action, MessageHandler handler)
	{
		handlers[system + "." + action] = handler;
	}

	private void OnExtensionResponse(object data, string type)
	{
		if (type != "json")
			return;

		JsonData reply = JsonMapper.ToObject((string)data);
		if (!reply.IsObject || !reply.Contains("_cmd"))
			return;

		string command = (string)reply["_cmd"];
		MessageHandler handler;
		if (!handlers.TryGetValue(command, out handler))
		{
			MuseLog.LogWarning("[Warn] No handler for the server's reply to " + command);
			return;
		}

		bool success = reply.Contains("success") && (bool)reply["success"];
		string error = reply.Contains("error") && reply["error"] != null ? reply["error"].ToString() : string.Empty;
		handler(command.Substring(command.IndexOf('.') + 1), success, reply.Contains("data") ? reply["data"] : null, error);
	}
}
