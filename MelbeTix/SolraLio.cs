/*
 * Holds the client's global session in static fields and drives startup. Initialize sends the init
 * request, and InitializeHandler, also reached through LoginHandler and OfflineLogin, fills the
 * user, friends, language, game, items, achievements, user data and session secret. Standalone
 * builds keep the user id and secret in PlayerPrefs and send them with the next Initialize. When
 * offline login is allowed, the whole result is stored encrypted so OfflineLogin can replay it
 * through the same handler. Other methods send friend, serial-code, language and session-tracking
 * requests, and each friend request needs a user and returns null otherwise.
 */
using UnityEngine;
using System.Collections;
using System.Globalization;
using System;
using System.Threading;
using Jayrock;
using Jayrock.Json;
using Jayrock.Json.Conversion;
using System.IO;

namespace MelbeTix
{
	
	public class SolraLio
	{
		private static string basePath;
		private static string apiKey;
		private static string secret;
		private static Achievement[] achievements;
		
		/// <summary>
		/// PlayerPrefs keys that keep the user id and secret between runs.
		/// </summary>
		private static string MUSEUSER_ID = "muse_user_id";
		private static string MUSEUSER_SECRET = "muse_user_secret";
		
		/// <summary>
		/// PlayerPrefs key for the encrypted copy of the last init or login result.
		/// </summary>
		private static string SAVED_GAME_INFO = "saved_game_info";
		
		/// <summary>
		/// Both flags default to true and are read by Initialize and InitializeHandler, so set them
		/// before those calls.
		/// </summary>
		private static bool saveSession = true;
		private static bool allowOfflineLogin = true;
		private static MuseUser user = null;
		private static Game game = null;
		private static SystemSetting systemSetting = new SystemSetting();
		private static UserSetting userSetting = new UserSetting();
		
		private static UserData userData = null;
		
		/// <summary>
		/// Holds the id stored by TrackGameStartHandler. A value of 0 means no session is open, and
		/// TrackGameEnd checks for it.
		/// </summary>
		private static int currentGameSessionId = 0;
		
		public static MuseUser User
		{
			get { return user; }
		}
		
		public static Game Game
		{
			get { return game; }
		}
		
		public static SystemSetting SystemSetting
		{
			get { return systemSetting; }
		}
		
		public static UserSetting UserSetting
		{
			get { return userSetting; }
		}
		
		public static Achievement[] Achievements
		{
			get { return achievements; }
		}
		
		public static UserData UserData
		{
			get { return userData; }
		}
		
		public static string BasePath
		{
			get {return basePath;}
		}
		
		public static string ApiKey
		{
			get {return apiKey;}
		}
		
		public static string Secret
		{
			get {return secret;}
		}
		
		
		public static bool SaveSession 
		{
			get { return saveSession; }
			set { saveSession = value; }
		}
		
		private static string specifiedWebUrl = null;
		
		public static string SpecifiedWebUrl
		{
			get { return specifiedWebUrl; }
			set { specifiedWebUrl = value; }
		}
		
		
		public static bool AllowOfflineLogin
		{
			get { return allowOfflineLogin; }
			set { allowOfflineLogin = value; }
		}
		
		/// <summary>
		/// Null until a handled result carries sessionSecret, and only InitializeHandler sets it.
		/// </summary>
		private static string sessionSecret = null;
		
		public static string SessionSecret
		{
			get { return sessionSecret; }
		}
		
		
		/// <summary>
		/// A URL set through SetGameUrl wins over the game's own. The method returns null when
		/// neither is present.
		/// </summary>
		public static string getGameUrl()
		{
			if (specifiedWebUrl != null)
			{
				return specifiedWebUrl;
			}
			else if (game != null)
			{
				return game.WebUrl;
			}
			return null;
		}

		
		public static WWW Initialize(string _apiKey, string _secret)
		{
			apiKey = _apiKey;
			secret = _secret;
			Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");    // match Flash client
			
			if (Application.platform == RuntimePlatform.OSXWebPlayer || Application.platform == RuntimePlatform.WindowsWebPlayer)
			{
				// The base path is the page URL up to the userlib/ segment, so a/b/userlib/c
				// becomes a/b/. A URL without that segment leaves basePath unchanged.
				int p = Application.absoluteURL.IndexOf("userlib/");
				if (p >= 0)
				{
					basePath = Application.absoluteURL.Substring(0, p).Trim();
					Debug.Log("web player, load basepath from url = " + basePath);
				}
			}
			else
			{
				try
				{
					// Standalone builds read the first line of basePath.txt in the data folder. A
					// missing file is only logged, and basePath keeps its previous value.
					StreamReader reader = new StreamReader(Application.dataPath + "/basePath.txt");
					basePath = reader.ReadLine();
					Debug.Log("standalone, load basepath from file = " + basePath);
				}
				catch (Exception e)
				{
					Debug.Log(e);
				}
			}
			
			
			MuseRequest req = new MuseRequest("systemSetting/initSolraLio.do");
			if (Application.platform == RuntimePlatform.OSXWebPlayer || Application.platform == RuntimePlatform.WindowsWebPlayer)
			{
				req.AddField("webPlayer", "true");
			}
			else
			{
				// Saved credentials are sent only when session saving is on and both keys exist.
				// Web player builds send a webPlayer flag instead.
				if (saveSession && PlayerPrefs.HasKey(MUSEUSER_ID) && PlayerPrefs.HasKey(MUSEUSER_SECRET))
				{
					req.AddField("userId", PlayerPrefs.GetString(MUSEUSER_ID));
					req.AddField("userSecret", PlayerPrefs.GetString(MUSEUSER_SECRET));
				}
			}
			return req.Send();
		}
		
		public static bool InitializeHandler(MuseResponse response)
		{
			try {
				if (response.Success) 
				{
					if (allowOfflineLogin) 
					{
						// The raw result is stored encrypted before parsing, so OfflineLogin can
						// later feed the same text back through this method.
						PlayerPrefs.SetString(SAVED_GAME_INFO, AES.Encrypt(response.Result));
					}
					
					// Every key in the result is optional, and an absent key leaves the matching
					// static field as it was.
					IDictionary results = response.getResultAsDictionary();
						
					if (results["setting"] != null) 
					{
						systemSetting = SystemSetting.Parse(results["setting"].ToString());
					}
					
					if (results["user"] != null) 
					{
						
						// A fresh user object replaces any previous one before friends are
						// appended to its list.
						user = (MuseUser) JsonConvert.Import(typeof(MuseUser), results["user"].ToString());
						if (saveSession) 
						{
							// Overwrites the saved id and secret with this user's values, which
							// the next standalone Initialize sends.
							PlayerPrefs.SetString(MUSEUSER_ID, user.Id.ToString());
							PlayerPrefs.SetString(MUSEUSER_SECRET, user.Secret);
						}
					
						if (results["friends"] != null) 
						{
							JsonArray dataResults = (JsonArray) JsonConvert.Import(results["friends"].ToString());
							foreach (object result in dataResults)
							{
								MuseUser friend = (MuseUser) JsonConvert.Import(typeof(MuseUser), result.ToString());
								user.Friends.Add(friend);
							}
						}
						
						if (results["language"] != null) 
						{
							// Only codes defined in CommonLanguage are applied. A value outside
							// 0–255 makes ToByte throw, and the handler then returns false.
							byte language = System.Convert.ToByte(results["language"]);
							if (Enum.IsDefined (typeof (CommonLanguage), language))
							{
								userSetting.Language = (CommonLanguage) language;
							}
						}
					}
						
					if (results["game"] != null)
					{
						game = (Game) JsonConvert.Import(typeof(Game), results["game"].ToString());
						// A game entry needs a gameUrl key; otherwise ToString on null throws and
						// the handler returns false.
						game.WebUrl = results["gameUrl"].ToString();
						if (results["achievements"] != null)
						{
							achievements = Achievement.ParseAchievements(results["achievements"].ToString());
						}
						if (results["items"] != null)
						{
							JsonArray dataResults = (JsonArray) JsonConvert.Import(results["items"].ToString());
							// The array is sized from the item count and filled in order,
							// replacing any earlier items.
							game.Items = new MuseItem[dataResults.Count];
							int i = 0;
							foreach (object result in dataResults)
							{
								game.Items[i++] = (MuseItem) JsonConvert.Import(typeof(MuseItem), result.ToString());
							}
						}
						if (results["purchasedFullVersion"] != null)
						{
							game.FullVersionPurchased = bool.Parse(results["purchasedFullVersion"].ToString());
						}
					}
					if (results["userData"] != null)
					{
						userData = new UserData((IDictionary) JsonConvert.Import(results["userData"].ToString()));
					}
					if (results["sessionSecret"] != null)
					{
						sessionSecret = results["sessionSecret"].ToString();
					}
					// Returns true whenever success was set, even if the result carried none of
					// these keys.
					return true;
				}
				else
				{
					Debug.LogError("Initialization failed because: " + response.ErrorMessage);
				}
			}
			catch (Exception e) 
			{
				// Any exception is logged and gives false, including one from a null response.
				Debug.LogError("Parsing error: " + e.Message);
			}
			return false;
		}
		
		public static WWW Login(string userName, string password) 
		{
			MuseRequest req = new MuseRequest("systemSetting/login.do");
			req.AddField("userName", userName);
			req.AddField("password", password);
			return req.Send();
		}
		
		public static bool LoginHandler(MuseResponse response)
		{
			// Login results share the init result shape, so the same handler stores them,
			// including the encrypted offline copy.
			return SolraLio.InitializeHandler(response);
		}
		
		public static bool OfflineLogin()
		{
			if (SolraLio.allowOfflineLogin)
			{
				string value = PlayerPrefs.GetString(SAVED_GAME_INFO);
				if (value != null)
				{
					// A saved value that cannot be decrypted makes Decrypt return null, and
					// offline login then returns false.
					string content = AES.Decrypt (value);
					if (content != null)
					{
						// Load from saved data
						MuseResponse response = new MuseResponse();
						// A built successful response carrying the decrypted text lets the normal
						// handler rebuild state. The handler also saves the same result again.
						response.Success = true;
						response.Result = content;
						return SolraLio.LoginHandler(response);
					}
				}
			}
			return false;
		}
		
		public static void NullUser()
		{
			if (user != null)
			{
				// Only the in-memory user is cleared. Saved PlayerPrefs credentials stay, so the
				// next standalone Initialize still sends them.
				SolraLio.user = null;
			}
		}
		
		public static WWW TrackGameStart(string mode, int level)
		{
			MuseRequest req = new MuseRequest("log/createGameSession.do");
			// This reads Game.Title, so a game must be loaded. The level is sent only when it is
			// positive.
			req.AddField("gameName", Game.Title);
			req.AddField("mode", mode);
			if (level > 0)
			{
				req.AddField("level", level);
			}
			req.AddField("cpuCount", SystemInfo.processorCount);
			req.AddField("cpuName", SystemInfo.processorType);
			req.AddField("memory", SystemInfo.systemMemorySize);
			req.AddField("gpuDeviceVersion", SystemInfo.graphicsDeviceVersion);
			req.AddField("gpuName", SystemInfo.graphicsDeviceName);
			req.AddField("gpuShaderLevel", SystemInfo.graphicsShaderLevel);
			// The booleans are sent as their ToString text, True or False.
			req.AddField("supportsImageFx", SystemInfo.supportsImageEffects.ToString());
			req.AddField("supportsShadows", SystemInfo.supportsShadows.ToString());

			return req.Send();
		}
		
		public static void TrackGameStartHandler(MuseResponse response)
		{
			if (response.Success)
			{
				// The result must be an integer string, and it becomes the id that TrackGameEnd
				// sends.
				currentGameSessionId = response.GetResultAsInteger();
			}
		}
		
		public static void TrackGameEnd()
		{
			if (currentGameSessionId > 0)
			{
				MuseRequest req = new MuseRequest("log/endGameSession.do");
				req.AddField("id", currentGameSessionId);
				// The WWW is not returned and the id is reset at once, so each started session
				// gets at most one end request.
				req.Send();
				currentGameSessionId = 0;
			}
		}
		
		public static WWW ActivateSerialCode (string code, string userName, string password)
		{
			MuseRequest req = new MuseRequest("systemSetting/activateSerialNumber.do");
			req.AddField("serialCode", code);
			req.AddField("userName", userName);
			req.AddField("password", password);
			req.AddField("macAddress", Utils.GetMacAddress());
			return req.Send();
		}
		
		/// <summary>
		/// Uses the same endpoint as the other overload but sends two password fields instead of
		/// one.
		/// </summary>
		public static WWW ActivateSerialCode (string code, string userName, string password1, string password2)
		{
			MuseRequest req = new MuseRequest("systemSetting/activateSerialNumber.do");
			req.AddField("serialCode", code);
			req.AddField("userName", userName);
			req.AddField("password1", password1);
			req.AddField("password2", password2);
			req.AddField("macAddress", Utils.GetMacAddress());
			return req.Send();
		}
		
		public static WWW ResendSerialNumber (string email)
		{
			MuseRequest req = new MuseRequest("systemSetting/resendSerialNumber.do");
			req.AddField("email", email);
			return req.Send();
		}
		
		public static WWW GetFriends() 
		{
			if (SolraLio.User != null) 
			{
				MuseRequest req = new MuseRequest("friend/getFriends.do");
				return req.Send();
			}
			return null;
		}
		
		
		public static ArrayList GetFriendsHandler(MuseResponse response)
		{
			if (response != null && response.Success)
			{
				ArrayList list = new ArrayList();
				JsonArray dataResults = (JsonArray) response.getResultAsArray();
				// GetFollowersHandler reuses this method. Each element must be a JSON object,
				// elements that do not import as MuseUser are skipped, and null signals failure.
				foreach (JsonObject result in dataResults)
				{
					MuseUser user = JsonConvert.Import(typeof(MuseUser), result.ToString()) as MuseUser;
					if (user != null)
					{
						list.Add(user);
					}
				}
				return list;	
			}
			return null;
		}
		
		public static WWW GetFollowers() 
		{
			if (SolraLio.User != null) 
			{
				MuseRequest req = new MuseRequest("friend/getFollowers.do");
				return req.Send();
			}
			return null;
		}		
		
		/// <summary>
		/// Followers arrive in the same shape as friends, so they are parsed as MuseUser lists.
		/// </summary>
		public static ArrayList GetFollowersHandler(MuseResponse response)
		{
			return GetFriendsHandler(response);
		}
		
		public static WWW IsFriend(long targetUserId) 
		{
			if (SolraLio.User != null) 
			{
				MuseRequest req = new MuseRequest("friend/isFriend.do");
				req.AddField("targetUserId", targetUserId.ToString());
				WWW www = req.Send();
				return www;
			}
			return null;
		}
		
		public static bool IsFriendHandler(MuseResponse response) 
		{
			/*
				SUCCESS: {success: true, result: "true"}
			*/
			return (response != null && response.Success && response.GetResultAsBoolean());
		}
		

		
		public static WWW MakeFriend(long targetUserId) 
		{
			if (SolraLio.User != null) 
			{
				MuseRequest req = new MuseRequest("friend/makeFriend.do");
				req.AddField("targetUserId", targetUserId.ToString());
				return req.Send();
			}
			return null;
		}
		
		public static bool MakeFriendHandler(MuseResponse response)
		{
			if (response != null && response.Success) 
			{
				return true;
			}
			return false;
		}
		
		public static void SetLanguage(CommonLanguage language)
		{
			if (SolraLio.User != null)
			{
				// The local language changes before the request is sent, and the WWW is not
				// returned, so a failed request leaves the new local setting in place.
				SolraLio.userSetting.Language = language;
				MuseRequest req = new MuseRequest("user/setLanguage.do");
				req.AddField("language", (int) language);
				req.Send();
			}
			else
			{
				Debug.Log("SolraLio.User is null.  Action aborted.");
			}
		}
		
	}
}
