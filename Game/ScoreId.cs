using UnityEngine;

using MelbeTix;

/// <summary>
///	The scoring id of a multiplayer match, made by the web backend for the host; scores of the match are saved under it.
/// </summary>
public class ScoreId {
	
	public static WWW Request(long museUserId, int gameId, int levelNumber) {
		MuseRequest req = new MuseRequest("game/createScoreId.do");
		req.AddField("userId", museUserId.ToString());
		req.AddField("gameId", gameId);
		req.AddField("level", levelNumber);
		return req.Send();
	}
	
	/// <summary>
	/// The id from the reply's result, or -1 when the request or the backend failed.
	/// </summary>
	public static int Parse(WWW www) {
		MuseResponse response = MuseResponse.Handle(www);
		if (response == null || !response.Success) {
			return -1;
		}
		return response.GetResultAsInteger();
	}
}
