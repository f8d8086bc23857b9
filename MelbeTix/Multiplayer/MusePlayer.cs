using System.Collections;
using SmartFoxClientAPI.Data;
using UnityEngine;

namespace MelbeTix.Multiplayer
{
	/// <summary>
	/// A player of a lobby: the SmartFox user and the state the player publishes in its user variables.
	/// </summary>
	public class MusePlayer
	{
		public enum KickReason { Kicked, Timeout }

		public User User;
		public int playerNumber;
		public long MuseUserId = -1;
		public bool Ready;
		public bool Started;
		public bool HasLevel;
		public int Ping;
		public int Score;
		public string IconUrl;
		public UnityEngine.Object icon;

		public MusePlayer(User user)
		{
			SetUserState(user);
		}

		public int UserId { get { return User.GetId(); } }
		public string UserName { get { return User.GetName(); } }

		public Hashtable Fields
		{
			get
			{
				Hashtable vars = new Hashtable();
				vars["ready"] = Ready;
				vars["started"] = Started;
				vars["hasLevel"] = HasLevel;
				vars["ping"] = Ping;
				vars["score"] = Score;
				vars["iconUrl"] = IconUrl;
				vars["museUserId"] = MuseUserId;
				return vars;
			}
		}

		public void SetUserState(User user)
		{
			User = user;
			Hashtable vars = user.GetVariables();
			Ready = Vars.Bool(vars, "ready", Ready);
			Started = Vars.Bool(vars, "started", Started);
			HasLevel = Vars.Bool(vars, "hasLevel", HasLevel);
			Ping = Vars.Int(vars, "ping", Ping);
			Score = Vars.Int(vars, "score", Score);
			IconUrl = Vars.String(vars, "iconUrl", IconUrl);
			MuseUserId = Vars.Long(vars, "museUserId", MuseUserId);
		}

		/// <summary>
		/// Fetches the icon at IconUrl. The engine stand-in's WWW decodes no images, so the icon is a texture named after the URL.
		/// </summary>
		public IEnumerator LoadIcon()
		{
			WWW www = new WWW(IconUrl);
			yield return www;
			if (www.error != null)
			{
				Debug.LogWarning("Could not load the icon of " + UserName + ": " + www.error);
				yield break;
			}
			Texture2D texture = new Texture2D(2, 2);
			texture.name = IconUrl;
			icon = texture;
		}

		public override string ToString() { return "Player " + playerNumber + ": " + UserName; }
	}
}
