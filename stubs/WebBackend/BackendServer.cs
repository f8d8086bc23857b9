// Stand-in of the game's web backend: answers the client library's signed form POSTs (one path per action) from in-memory state.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using System.Threading;

namespace WebBackend
{
	public sealed class BackendServer : IDisposable
	{
		class User
		{
			public long Id;
			public string Name, Password, Secret, IconUrl;
			public int Language;
			public JsonObject Data;
			public HashSet<long> Friends = new HashSet<long>(), Followers = new HashSet<long>();
		}

		class Score
		{
			public long Id, UserId;
			public int Level;
			public string Mode;
			public double Value;
			public DateTime Time;
		}

		class Fail : Exception
		{
			public readonly string Code;
			public Fail(string code, string message) : base(message) { Code = code; }
		}

		delegate JsonNode Handler(Dictionary<string, string> f, User u);

		static readonly CultureInfo Inv = CultureInfo.InvariantCulture;
		static readonly string[] FixedFields = { "_api_key", "_session_secret", "_user_id", "_user_secret", "_sig" };

		readonly HttpListener listener = new HttpListener();
		readonly Thread loop;
		readonly object gate = new object();
		readonly Dictionary<string, Handler> actions;
		readonly string apiKey, secret, serverHost, socialNetwork, gameUrl;
		readonly int serverPort;
		readonly JsonObject game;
		readonly JsonArray achievements, items;
		readonly Dictionary<long, User> users = new Dictionary<long, User>();
		readonly Dictionary<string, long> sessions = new Dictionary<string, long>();    // session secret -> user id (0: nobody)
		readonly List<Score> scores = new List<Score>();
		readonly HashSet<(long, long)> achieved = new HashSet<(long, long)>(), paid = new HashSet<(long, long)>();
		readonly Dictionary<string, HashSet<long>> channels = new Dictionary<string, HashSet<long>>();
		readonly Dictionary<int, long> gameSessions = new Dictionary<int, long>();      // open game session id -> user id
		long lastScoreId;
		int lastGameSessionId;
		int lastScoringId;

		public int Port { get; }

		public static BackendServer Start(int port, string dataFile)
		{
			return Start(port, dataFile, null, null, null, 0);
		}

		// Null or 0 settings take the data file's api key/secret and the loopback game server 127.0.0.1:9339.
		internal static BackendServer Start(int port, string dataFile, string apiKey, string secret, string gameServerHost, int gameServerPort)
		{
			if (port == 0)
			{
				TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
				probe.Start();
				port = ((IPEndPoint)probe.LocalEndpoint).Port;
				probe.Stop();
			}
			return new BackendServer(port, JsonNode.Parse(File.ReadAllText(dataFile)).AsObject(), apiKey, secret, gameServerHost ?? "127.0.0.1", gameServerPort > 0 ? gameServerPort : 9339);
		}

		BackendServer(int port, JsonObject data, string apiKey, string secret, string serverHost, int serverPort)
		{
			JsonObject g = data["game"].AsObject();
			this.apiKey = apiKey ?? (string)g["apiKey"] ?? "demo-key";
			this.secret = secret ?? (string)g["secret"] ?? "demo-secret";
			this.serverHost = serverHost;
			this.serverPort = serverPort;
			socialNetwork = (string)data["socialNetwork"] ?? "Muse";
			gameUrl = (string)g["gameUrl"];
			game = new JsonObject { ["id"] = g["id"]?.DeepClone(), ["name"] = g["name"]?.DeepClone(), ["title"] = g["title"]?.DeepClone(),
				["channelId"] = g["channelId"]?.DeepClone(), ["standaloneVersion"] = g["standaloneVersion"]?.DeepClone() };
			achievements = data["achievements"]?.AsArray() ?? new JsonArray();
			items = data["items"]?.AsArray() ?? new JsonArray();
			foreach (JsonNode n in data["users"]?.AsArray() ?? new JsonArray())
			{
				User u = new User { Id = (long)n["id"], Name = (string)n["name"], Password = (string)n["password"], Secret = (string)n["secret"],
					IconUrl = (string)n["iconUrl"] ?? "", Language = (int?)n["language"] ?? 0, Data = n["userData"]?.DeepClone().AsObject() ?? new JsonObject() };
				foreach (JsonNode id in n["friends"]?.AsArray() ?? new JsonArray()) u.Friends.Add((long)id);
				foreach (JsonNode id in n["followers"]?.AsArray() ?? new JsonArray()) u.Followers.Add((long)id);
				users[u.Id] = u;
			}

			actions = new Dictionary<string, Handler>
			{
				["systemSetting/initSolraLio.do"] = Init,
				["systemSetting/login.do"] = Login,
				["systemSetting/activateSerialNumber.do"] = Licence,
				["systemSetting/resendSerialNumber.do"] = Licence,
				["game/saveScore.do"] = SaveScore,
				["game/updateScore.do"] = UpdateScore,
				["game/setAchievement.do"] = SetAchievement,
				["game/getTopUsers.do"] = GetTopUsers,
				["game/getUserRank.do"] = GetUserRank,
				["game/updateUserData.do"] = UpdateUserData,
				["friend/getFriends.do"] = (f, u) => UserList(Need(u).Friends),
				["friend/getFollowers.do"] = (f, u) => UserList(Need(u).Followers),
				["friend/isFriend.do"] = (f, u) => Need(u).Friends.Contains(Long(f, "targetUserId")),
				["friend/makeFriend.do"] = MakeFriend,
				["chat/joinGameChat.do"] = JoinGameChat,
				["chat/joinChannel.do"] = JoinChannel,
				["chat/removeUser.do"] = RemoveUser,
				["game/createScoreId.do"] = (f, u) => ++lastScoringId,
				["log/createGameSession.do"] = CreateGameSession,
				["log/endGameSession.do"] = EndGameSession,
				["user/setLanguage.do"] = SetLanguage,
				["inventory/isPurchased.do"] = IsPurchased,
				["inventory/getGameItems.do"] = (f, u) => ItemList(u),
			};

			Port = port;
			listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
			listener.Start();
			loop = new Thread(Loop) { IsBackground = true, Name = "WebBackend" };
			loop.Start();
		}

		// Billing stand-in: nothing is paid unless marked here.
		public void MarkPaid(long userId, long itemId)
		{
			lock (gate) paid.Add((userId, itemId));
		}

		public void Stop()
		{
			if (!listener.IsListening)
				return;
			listener.Stop();
			listener.Close();
			loop.Join();
		}

		public void Dispose()
		{
			Stop();
		}

		void Loop()
		{
			while (true)
			{
				HttpListenerContext ctx;
				try { ctx = listener.GetContext(); }
				catch (Exception) { return; }    // the listener was stopped
				try { Serve(ctx); }
				catch (Exception e) { Reply(ctx, 500, Envelope(false, "INTERNAL_ERROR", e.Message, null)); }
			}
		}

		void Serve(HttpListenerContext ctx)
		{
			string action = ctx.Request.Url.AbsolutePath.TrimStart('/');
			if (!actions.TryGetValue(action, out Handler handler))
			{
				Reply(ctx, 404, Envelope(false, "UNKNOWN_ACTION", "No such action: " + action, null));
				return;
			}
			if (ctx.Request.HttpMethod != "POST")
			{
				Reply(ctx, 405, Envelope(false, "POST_REQUIRED", "Actions are sent as POST requests.", null));
				return;
			}
			Dictionary<string, string> f = ReadForm(ctx.Request);
			JsonObject reply;
			try
			{
				lock (gate)
				{
					if (Get(f, "_api_key") != apiKey)
						throw new Fail("INVALID_API_KEY", "Unknown api key.");
					if (Get(f, "_sig") != Sign(action, f, secret))
						throw new Fail("INVALID_SIGNATURE", "The request signature does not match.");
					bool starts = action == "systemSetting/initSolraLio.do" || action == "systemSetting/login.do";
					reply = Envelope(true, "0", null, handler(f, starts ? null : Caller(f)));
				}
			}
			catch (Fail e)
			{
				reply = Envelope(false, e.Code, e.Message, null);
			}
			Reply(ctx, 200, reply);
		}

		static JsonObject Envelope(bool success, string code, string message, JsonNode result)
		{
			JsonObject o = new JsonObject { ["success"] = success, ["errorCode"] = code };
			if (message != null) o["errorMessage"] = message;
			if (success) o["result"] = result;
			return o;
		}

		static void Reply(HttpListenerContext ctx, int status, JsonObject body)
		{
			byte[] bytes = Encoding.UTF8.GetBytes(body.ToJsonString());
			ctx.Response.StatusCode = status;
			ctx.Response.ContentType = "application/json; charset=utf-8";
			ctx.Response.ContentLength64 = bytes.Length;
			ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
			ctx.Response.Close();
		}

		// Text fields of an url-encoded or multipart body; binary parts (those with a file name) are neither signed nor read.
		static Dictionary<string, string> ReadForm(HttpListenerRequest r)
		{
			MemoryStream body = new MemoryStream();
			r.InputStream.CopyTo(body);
			Dictionary<string, string> f = new Dictionary<string, string>(StringComparer.Ordinal);
			string type = r.ContentType ?? "";
			int b = type.IndexOf("boundary=", StringComparison.OrdinalIgnoreCase);
			if (type.StartsWith("multipart/form-data", StringComparison.OrdinalIgnoreCase) && b >= 0)
			{
				string boundary = type.Substring(b + 9).Split(';')[0].Trim().Trim('"');
				foreach (string part in Encoding.Latin1.GetString(body.ToArray()).Split("--" + boundary))
				{
					int end = part.IndexOf("\r\n\r\n");
					if (end < 0) continue;
					string head = part.Substring(0, end);
					Match name = Regex.Match(head, "(?<!file)name=\"([^\"]*)\"", RegexOptions.IgnoreCase);
					if (!name.Success || head.Contains("filename=", StringComparison.OrdinalIgnoreCase)) continue;
					string value = part.Substring(end + 4);
					if (value.EndsWith("\r\n")) value = value.Substring(0, value.Length - 2);
					f[Utf8(name.Groups[1].Value)] = Utf8(value);
				}
			}
			else
			{
				foreach (string pair in Encoding.ASCII.GetString(body.ToArray()).Split('&', StringSplitOptions.RemoveEmptyEntries))
				{
					int eq = pair.IndexOf('=');
					f[WebUtility.UrlDecode(eq < 0 ? pair : pair.Substring(0, eq))] = eq < 0 ? "" : WebUtility.UrlDecode(pair.Substring(eq + 1));
				}
			}
			return f;
		}

		static string Utf8(string latin1)
		{
			return Encoding.UTF8.GetString(Encoding.Latin1.GetBytes(latin1));
		}

		// The client's signature: Base64(MD5(action + key+value of every field but _sig in ordinal order + secret)), URL-safe, padding dropped.
		static string Sign(string action, Dictionary<string, string> f, string secret)
		{
			StringBuilder s = new StringBuilder(action);
			foreach (string key in f.Keys.Where(k => k != "_sig").OrderBy(k => k, StringComparer.Ordinal))
				s.Append(key).Append(f[key]);
			s.Append(secret);
			return Convert.ToBase64String(MD5.HashData(Encoding.UTF8.GetBytes(s.ToString()))).Replace('+', '-').Replace('/', '_').Replace('=', ' ').Trim();
		}

		// The signed-in user of a request (null for a guest); a wrong user secret or an unknown session is refused.
		User Caller(Dictionary<string, string> f)
		{
			User u = null;
			if (f.ContainsKey("_user_id"))
			{
				if (!users.TryGetValue(Long(f, "_user_id"), out u) || u.Secret != Get(f, "_user_secret"))
					throw new Fail("INVALID_USER", "Unknown user or wrong user secret.");
			}
			string session = Get(f, "_session_secret");
			if (session != null && (!sessions.TryGetValue(session, out long owner) || (u != null && owner != u.Id)))
				throw new Fail("INVALID_SESSION", "Unknown session.");
			return u;
		}

		static string Get(Dictionary<string, string> f, string key)
		{
			return f.TryGetValue(key, out string v) ? v : null;
		}

		static string Field(Dictionary<string, string> f, string key)
		{
			return Get(f, key) ?? throw new Fail("MISSING_FIELD", "Field '" + key + "' is required.");
		}

		static long Long(Dictionary<string, string> f, string key)
		{
			return long.TryParse(Field(f, key), NumberStyles.Integer, Inv, out long v) ? v : throw new Fail("INVALID_FIELD", "Field '" + key + "' is not a whole number.");
		}

		static double Number(Dictionary<string, string> f, string key)
		{
			return double.TryParse(Field(f, key), NumberStyles.Float, Inv, out double v) ? v : throw new Fail("INVALID_FIELD", "Field '" + key + "' is not a number.");
		}

		static User Need(User u)
		{
			return u ?? throw new Fail("NOT_LOGGED_IN", "This action needs a signed-in user.");
		}

		User Find(long id)
		{
			return users.TryGetValue(id, out User u) ? u : throw new Fail("UNKNOWN_USER", "No user with id " + id + ".");
		}

		static JsonObject Public(User u)
		{
			return new JsonObject { ["id"] = u.Id, ["name"] = u.Name, ["iconUrl"] = u.IconUrl };
		}

		JsonArray UserList(IEnumerable<long> ids)
		{
			return new JsonArray(ids.Where(users.ContainsKey).OrderBy(id => id).Select(id => (JsonNode)Public(users[id])).ToArray());
		}

		JsonArray ItemList(User u)
		{
			return new JsonArray(items.Select(i => (JsonNode)new JsonObject { ["id"] = i["id"].DeepClone(), ["name"] = i["name"]?.DeepClone(),
				["description"] = i["description"]?.DeepClone(), ["purchased"] = u != null && paid.Contains((u.Id, (long)i["id"])) }).ToArray());
		}

		// The start-up result shared by init and login: setting, game, and the user's own state when one is known.
		JsonObject Welcome(User u)
		{
			JsonObject r = new JsonObject
			{
				["setting"] = new JsonObject { ["socialNetwork"] = socialNetwork,
					["servers"] = new JsonArray(new JsonObject { ["name"] = "Local", ["ip"] = serverHost, ["port"] = serverPort }) },
				["game"] = game.DeepClone(),
				["gameUrl"] = gameUrl,
				["achievements"] = new JsonArray(achievements.Select(a => (JsonNode)new JsonObject { ["id"] = a["id"].DeepClone(), ["name"] = a["name"]?.DeepClone(),
					["difficulty"] = a["difficulty"]?.DeepClone(), ["achieved"] = u != null && achieved.Contains((u.Id, (long)a["id"])) }).ToArray()),
				["items"] = ItemList(u),
				["purchasedFullVersion"] = false,
			};
			if (u != null)
			{
				r["user"] = new JsonObject { ["id"] = u.Id, ["name"] = u.Name, ["secret"] = u.Secret, ["iconUrl"] = u.IconUrl };
				r["friends"] = UserList(u.Friends);
				if (u.Language > 0) r["language"] = u.Language;
				r["userData"] = u.Data.DeepClone();
			}
			string session = Convert.ToHexString(RandomNumberGenerator.GetBytes(16)).ToLowerInvariant();
			sessions[session] = u == null ? 0 : u.Id;
			r["sessionSecret"] = session;
			return r;
		}

		JsonNode Init(Dictionary<string, string> f, User none)
		{
			User u = null;
			if (long.TryParse(Get(f, "userId"), NumberStyles.Integer, Inv, out long id) && users.TryGetValue(id, out User saved) && saved.Secret == Get(f, "userSecret"))
				u = saved;
			return Welcome(u);
		}

		JsonNode Login(Dictionary<string, string> f, User none)
		{
			string name = Field(f, "userName"), password = Field(f, "password");
			User u = users.Values.FirstOrDefault(x => string.Equals(x.Name, name, StringComparison.OrdinalIgnoreCase) && x.Password == password);
			return Welcome(u ?? throw new Fail("LOGIN_FAILED", "Wrong user name or password."));
		}

		JsonNode Licence(Dictionary<string, string> f, User u)
		{
			throw new Fail("SERIAL_UNAVAILABLE", "Serial numbers cannot be checked or activated here.");
		}

		JsonNode SaveScore(Dictionary<string, string> f, User u)
		{
			Score s = new Score { Id = ++lastScoreId, UserId = Need(u).Id, Level = f.ContainsKey("level") ? (int)Long(f, "level") : 0,
				Mode = Get(f, "mode"), Value = Number(f, "score"), Time = DateTime.UtcNow };
			scores.Add(s);
			return s.Id;
		}

		JsonNode UpdateScore(Dictionary<string, string> f, User u)
		{
			long id = (long)Number(f, "gamerId");    // the client sends the score entry id as a float
			Score s = scores.FirstOrDefault(x => x.Id == id && x.UserId == Need(u).Id) ?? throw new Fail("UNKNOWN_SCORE", "No score entry " + id + " of this user.");
			s.Value = Number(f, "score");
			return true;
		}

		JsonNode SetAchievement(Dictionary<string, string> f, User u)
		{
			string name = Field(f, "achievementName");
			JsonNode a = achievements.FirstOrDefault(x => (string)x["name"] == name) ?? throw new Fail("UNKNOWN_ACHIEVEMENT", "No achievement named " + name + ".");
			achieved.Add((Need(u).Id, (long)a["id"]));
			return true;
		}

		// Each user's best score for the level and mode the client sends (higher is better), over all time or the last week.
		Dictionary<long, double> Best(Dictionary<string, string> f)
		{
			int level = f.ContainsKey("level") ? (int)Long(f, "level") : 0;
			string mode = Get(f, "mode"), span = Get(f, "timeSpan") ?? "ALL_TIME";
			if (span != "ALL_TIME" && span != "WEEKLY")
				throw new Fail("INVALID_FIELD", "timeSpan must be ALL_TIME or WEEKLY.");
			DateTime since = span == "WEEKLY" ? DateTime.UtcNow.AddDays(-7) : DateTime.MinValue;
			return scores.Where(s => s.Level == level && s.Mode == mode && s.Time >= since).GroupBy(s => s.UserId).ToDictionary(g => g.Key, g => g.Max(s => s.Value));
		}

		JsonNode GetTopUsers(Dictionary<string, string> f, User u)
		{
			Dictionary<long, double> best = Best(f);
			int records = f.ContainsKey("records") ? (int)Long(f, "records") : 10;
			return new JsonArray(best.OrderByDescending(e => e.Value).ThenBy(e => e.Key).Take(Math.Max(records, 0)).Select(e => (JsonNode)new JsonObject
				{ ["user"] = Public(users[e.Key]), ["score"] = e.Value, ["rank"] = 1 + best.Values.Count(v => v > e.Value) }).ToArray());
		}

		JsonNode GetUserRank(Dictionary<string, string> f, User u)
		{
			Dictionary<long, double> best = Best(f);
			int rank = best.TryGetValue(Need(u).Id, out double mine) ? 1 + best.Values.Count(v => v > mine) : 0;
			return new JsonArray(rank, best.Count);
		}

		JsonNode UpdateUserData(Dictionary<string, string> f, User u)
		{
			Need(u);
			foreach (KeyValuePair<string, string> e in f)
				if (!FixedFields.Contains(e.Key))
					u.Data[e.Key] = e.Value;
			return true;
		}

		JsonNode MakeFriend(Dictionary<string, string> f, User u)
		{
			User target = Find(Long(f, "targetUserId"));
			if (target == Need(u))
				throw new Fail("INVALID_FIELD", "A user cannot befriend themselves.");
			u.Friends.Add(target.Id);
			target.Followers.Add(u.Id);
			return true;
		}

		HashSet<long> Channel(string name)
		{
			if (!channels.TryGetValue(name, out HashSet<long> members))
				channels[name] = members = new HashSet<long>();
			return members;
		}

		JsonNode JoinGameChat(Dictionary<string, string> f, User u)
		{
			if (Long(f, "channelId") != (long)game["channelId"])
				throw new Fail("UNKNOWN_CHANNEL", "No chat channel " + f["channelId"] + " for this game.");
			HashSet<long> members = Channel("lobby:" + Long(f, "lobbyKey"));
			members.Add(Need(u).Id);
			return new JsonArray(members.OrderBy(id => id).Select(id => (JsonNode)id).ToArray());
		}

		JsonNode JoinChannel(Dictionary<string, string> f, User u)
		{
			Need(u);
			HashSet<long> members = Channel("group:" + Find(Long(f, "ownerId")).Id);
			members.Add(Find(Long(f, "member")).Id);
			return new JsonArray(members.OrderBy(id => id).Select(id => (JsonNode)id).ToArray());
		}

		JsonNode RemoveUser(Dictionary<string, string> f, User u)
		{
			Need(u);
			return Channel("lobby:" + Long(f, "lobbyKey")).Remove(Long(f, "userId"));
		}

		JsonNode CreateGameSession(Dictionary<string, string> f, User u)
		{
			gameSessions[++lastGameSessionId] = u == null ? 0 : u.Id;
			return lastGameSessionId;
		}

		JsonNode EndGameSession(Dictionary<string, string> f, User u)
		{
			long id = Long(f, "id");
			if (id > int.MaxValue || !gameSessions.TryGetValue((int)id, out long owner) || owner != (u == null ? 0 : u.Id))
				throw new Fail("UNKNOWN_SESSION", "No open game session " + id + ".");
			gameSessions.Remove((int)id);
			return true;
		}

		JsonNode SetLanguage(Dictionary<string, string> f, User u)
		{
			long language = Long(f, "language");
			if (language < 1 || language > 10)
				throw new Fail("INVALID_FIELD", "language must be 1 to 10.");
			Need(u).Language = (int)language;
			return true;
		}

		JsonNode IsPurchased(Dictionary<string, string> f, User u)
		{
			long item = Long(f, "itemId");
			if (!items.Any(i => (long)i["id"] == item))
				throw new Fail("UNKNOWN_ITEM", "No item " + item + ".");
			return u != null && paid.Contains((u.Id, item));
		}
	}
}
