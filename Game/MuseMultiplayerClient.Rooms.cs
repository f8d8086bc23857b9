using System.Collections;

using SmartFoxClientAPI.Data;

using MelbeTix.Multiplayer;

public partial class MuseMultiplayerClient
{
	/// <summary>
	/// Joining the current lobby's room completes the join: the players already there are numbered in the order they
	/// joined, the local player comes last, and a player who finds the room empty is its host and publishes the lobby.
	/// Other rooms (the lobby list) need nothing.
	/// </summary>
	void OnJoinLobby(Room room) {
		if(currentLobby == null || localPlayer == null || room.GetName() != currentLobby.channel)
			return;
		currentLobby.room = room;
		lobbies[room.GetId()] = currentLobby;
		UpdateLobbyArray();
		players.Clear();
		foreach(User user in room.GetUserList())
		{
			if(user.GetId() == localPlayer.UserId)
				continue;
			MusePlayer p = new MusePlayer(user);
			p.playerNumber = players.Count + 1;
			players[user.GetId()] = p;
		}
		localPlayer.playerNumber = players.Count + 1;
		if(IsGameHost)
		{
			currentLobby.ownerName = localPlayer.UserName;
			currentLobby.SetDefaultName();
			UpdateLobbyState();
		}
		else
		{
			currentLobby.SetRoomState(room.GetVariables());
		}
		FinishJoin();
	}
	
	/// <summary>
	/// The server's whole room list (sent after login): the lobbies among them replace the known ones.
	/// </summary>
	void OnRoomListUpdate(Hashtable roomList) {
		lobbies.Clear();
		foreach(Room room in roomList.Values)
		{
			OnRoomAdded(room);
		}
		UpdateLobbyArray();
	}
}
