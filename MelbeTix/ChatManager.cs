/*
 * Builds chat requests for joining a game or lobby chat, joining a group channel owned by a user,
 * and removing a user. Each returns the WWW from Send for the caller to wait on. Channel id and
 * title come from SolraLio.Game, so a game must already be loaded. Enter presses are forwarded to
 * the hosting page's chat script.
 */
using UnityEngine;

namespace MelbeTix
{
	public class ChatManager
	{

		public static WWW JoinChat() 
		{
			return JoinGameChat(-1);
		}
		
		public static WWW JoinGameChat(int lobbyKey) 
		{
			// Any key below 1 is sent as 0, including the -1 that JoinChat passes. For example, -1
			// becomes 0 and 5 stays 5.
			int lobbyKeyFinal = lobbyKey;
			if (lobbyKeyFinal < 1) 
			{
				lobbyKeyFinal = 0;
			}
			MuseRequest req = new MuseRequest("chat/joinGameChat.do");
			req.AddField("lobbyKey", lobbyKeyFinal);
			req.AddField("channelId", SolraLio.Game.ChannelId);
			req.AddField("app", SolraLio.Game.Title);
			return req.Send();
		}
		
		public static WWW JoinChannel(long ownerId, long loginedUserId) 
		{
			// An owner id of zero or less falls back to the game chat with lobby key 0.
			if (ownerId > 0)
			{
				MuseRequest req = new MuseRequest("chat/joinChannel.do");
				req.AddField("ownerId", ownerId.ToString());
				req.AddField("member", loginedUserId.ToString());
				req.AddField("app", SolraLio.Game.Title);
				req.AddField("type", "Group");
				return req.Send();
			}
			else
			{
				return ChatManager.JoinGameChat(0);
			}
		}
		
		public static WWW RemoveUser (long userId, int lobbyKey)
		{
			MuseRequest req = new MuseRequest("chat/removeUser.do");
			req.AddField("userId", userId.ToString());
			req.AddField("lobbyKey", lobbyKey);
			req.AddField("socialNetwork", SolraLio.SystemSetting.SocialNetwork);
			
			return req.Send();
		}
		
		
		/// <summary>
		/// When Enter is pressed, this will make the flash chat client focus on the input box, and ready for typing
		/// </summary>
		public static void FocusInputBoxIfEnter() 
		{
			if (Event.current.type == EventType.KeyDown && 
				Event.current.keyCode == KeyCode.Return) 
			{
				Application.ExternalCall("mesa.chat.Client.focusInputBox");
				// Use marks the event as consumed, so other GUI code in this pass does not also
				// act on Enter.
				Event.current.Use();
			}		
		}
		
		
	}
}
