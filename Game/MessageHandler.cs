using LitJson;

/// <summary>
/// The reply to one "&lt;system&gt;.&lt;action&gt;" request of the game server's "MuseEvents" extension.
/// </summary>
public delegate void MessageHandler(string action, bool success, JsonData data, string error);
