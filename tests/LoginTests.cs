/*
 * Each test builds the Host's first scene and steps the engine, then reads the result back from
 * what the GUI drew in the last frame, the log, the loaded level and the user objects. FreshStart
 * resets the login window's first-Awake flag and the configuration flag before every build. Scene
 * can set an environment variable, but only while Build runs. SteamScene sets the Steam flag
 * before the scene activates. Play applies typed input lines and then runs one frame, so all lines
 * given to one call land in the same frame.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using MelbeTix;
using MelbeTix.Steam;
using UnityEngine;
using Xunit;

/// The start (JOBS A1-A9): the Host's first scene, its login window, LoginManager, the local user and Steam, driven
/// through the Host's input and read back from what the GUI drew and the log.
public class LoginTests
{
	/// <summary>
	/// The refusal label of the serial screens. Drew compares the whole drawn text, so the "[Label]
	/// " prefix is part of the match.
	/// </summary>
	const string Refused = "[Label] Serial numbers cannot be checked or activated here.";

	/// A fresh start of the game process: the window's first Awake of the session, configuration not yet done.
	static void FreshStart()
	{
		// The field is private and static, so it is set through reflection with a null target.
		// Being static, it outlives one test, so each start puts it back to true.
		typeof(MuseLoginWindow).GetField("initialAwake", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, true);
		MuseConfig.Initialized = false;
	}

	static GameObject Scene(string settingOn = null, bool activate = true)
	{
		FreshStart();
		// The variable is set to "1" only around Build and cleared in the finally even if Build
		// throws, so it cannot leak into later tests. With settingOn null, the environment is not
		// touched.
		if (settingOn != null)
			Environment.SetEnvironmentVariable(settingOn, "1");
		try { return Host.FirstScene.Build(activate); }
		finally { if (settingOn != null) Environment.SetEnvironmentVariable(settingOn, null); }
	}

	static GameObject SteamScene()
	{
		// Built inactive so that isSteam is already set when activation runs the components'
		// Awake.
		GameObject scene = Scene(null, false);
		scene.GetComponent<DistributionConfig>().isSteam = true;
		scene.SetActive(true);
		return scene;
	}

	/// <summary>
	/// An exact match on each drawn item's text: "[Label] Welcome, alice" does not match "[Label]
	/// Welcome, alice (offline)".
	/// </summary>
	static bool Drew(string item) { return GUIState.LastFrame.Any(d => d.ToString() == item); }

	/// The player's typed lines, all for the next frame, which then runs.
	static void Play(params string[] lines)
	{
		// The assert fails on any line Apply rejects, and its wait output is ignored. One 0.02 s
		// step then runs the frame that sees all the lines together.
		foreach (string line in lines)
			Assert.True(Host.PlayerInput.Apply(line, out float wait));
		Engine.Step(0.02f);
	}

	/// <summary>
	/// The whole session runs as one script through Program.Run: a wrong password, then the right
	/// one, each followed by a one-second wait. The printed frames are then searched, with drawn
	/// items indented by two spaces.
	/// </summary>
	[Fact]
	public void TheHostLogsThePlayerInThroughTheWindowAfterAWrongPassword()
	{
		using (new Backend())
		{
			FreshStart();
			StringWriter output = new StringWriter();
			Host.Program.Run(new StringReader("wait 2\ntype 0 alice\ntype 1 nope\nclick Login\nwait 1\ntype 1 alice-pass\nclick Login\nwait 1\n"), output);
			string printed = output.ToString();
			Assert.Contains("  [Label] Wrong user name or password.", printed);
			// The trailing newline pins the end of the line, so an offline welcome would not
			// satisfy this check.
			Assert.Contains("  [Label] Welcome, alice\n", printed);
			Assert.Contains("Level loaded: StartMenu", printed);
		}
	}

	[Fact]
	public void ASavedSessionLogsTheUserInAtStartUpAndLoadsTheirPhoto()
	{
		// The backend stand-in's own data names no photo server: here a listener serves the users' photos.
		using (FormCapture photos = new FormCapture { Reply = "not a png" })
		{
			// A uniquely named temp copy of the bundled data. The "N" format gives the Guid as 32
			// digits without hyphens, so runs never share a file.
			string data = Path.Combine(Path.GetTempPath(), "backend-" + Guid.NewGuid().ToString("N") + ".json");
			// Points the copy's photo base URL at the listener, so alice's photo is requested from
			// the listener as "/alice.png".
			File.WriteAllText(data, File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "backend-data.json")).Replace("http://127.0.0.1/images/", photos.BasePath));
			Engine.Reset();
			using (WebBackend.BackendServer server = WebBackend.BackendServer.Start(0, data))
			{
				// The URL takes server.Port as read after Start, because Start was given port 0.
				Support.UseBasePath("http://127.0.0.1:" + server.Port + "/");
				SolraLio.Initialize("demo-key", "demo-secret");
				Assert.True(SolraLio.LoginHandler(Backend.Reply(SolraLio.Login("alice", "alice-pass"))));
				// Clears the user that the backend login left behind before the scene is built.
				SolraLio.NullUser();

				Scene();
				Backend.StepUntil(() => Application.loadedLevelName == "StartMenu" && LocalMuseUser.Data.Photo != null);
				Assert.True(Drew("[Label] Welcome, alice"));
				// Single also checks that the listener received exactly one request.
				Assert.Equal("/alice.png", photos.Requests.Single().Key);
				MuseUserData user = Assert.IsType<MuseUserData>(UserData.LocalUser);
				Assert.Equal("alice", user.PersonaName);
				Assert.Equal(42UL, user.RawUser.UserId);
				Assert.Equal("bob", ((MuseUser) user.Friends[0]).Name);
			}
		}
	}

	[Fact]
	public void WithTheBackendDownTheSavedReplyLogsTheUserInOffline()
	{
		using (Backend backend = new Backend())
		{
			// The reply saved by a successful login stays after the server stops. The scene then
			// shows the offline welcome, loads the start menu and sets CannotConnect.
			backend.LogIn("alice", "alice-pass");
			backend.Server.Stop();
			SolraLio.NullUser();
			Scene();
			Backend.StepUntil(() => Drew("[Label] Welcome, alice (offline)"));
			Assert.Equal("StartMenu", Application.loadedLevelName);
			Assert.True(LoginManager.CannotConnect);
		}
	}

	[Fact]
	public void EnterWithAnEmptyFieldDoesNotLogIn()
	{
		using (new Backend())
		{
			Scene();
			// Waiting for the disabled Login button first makes sure the window is drawing before
			// any input. With only the user name typed, Return starts no login, sets no status and
			// leaves the button disabled.
			Backend.StepUntil(() => Drew("[Button] Login (disabled)"));
			Play("type 0 alice");
			Play("key Return");
			Assert.False(LoginManager.LoggingIn);
			Assert.Equal("", LoginManager.StatusMessage);
			Assert.True(Drew("[Button] Login (disabled)"));
		}
	}

	[Fact]
	public void LoggingOutReopensTheWindowAndTheDemoPlaysAsGuest()
	{
		using (Backend backend = new Backend())
		{
			backend.LogIn("alice", "alice-pass");
			SolraLio.NullUser();
			int levelsLoaded = 0;
			Scene("HOST_STANDALONE_DEMO");
			// LevelBuilder is replaced after Scene returns, so the first scene's own build is not
			// counted. The two counted loads all come after this point.
			Engine.LevelBuilder = level => levelsLoaded++;
			Backend.StepUntil(() => Drew("[Label] Welcome, alice"));

			Play("click MuseLogoutWidget");
			Backend.StepUntil(() => Drew("[Button] Play Demo"));
			Assert.Null(SolraLio.User);
			Assert.Equal(0UL, UserData.LocalUser.RawUser.UserId);
			Assert.Empty(((MuseUserData) UserData.LocalUser).Friends);

			Play("click Play Demo");
			Backend.StepUntil(() => Drew("[Label] Welcome, Guest"));
			Assert.Equal(2, levelsLoaded);
		}
	}

	[Fact]
	public void SerialActivationAndTheReminderShowTheLicenceStandInsRefusal()
	{
		using (new Backend())
		{
			Scene("HOST_SERIAL_REGISTRATION");
			Backend.StepUntil(() => Drew("[Button] I forgot this"));
			Play("type 0 AAAA-BBBB");
			// The doubled backslash puts a literal backslash and n into the typed line.
			Play("click I already have a\\n SolraLio account");
			Play("type 0 alice", "type 1 alice-pass", "click Finish");
			Backend.StepUntil(() => Drew(Refused));
			// The serial typed earlier is kept in PlayerPrefs even though activation is refused.
			// Finishing with valid credentials leaves no user logged in.
			Assert.Equal("AAAA-BBBB", PlayerPrefs.GetString("SerialCode"));
			Assert.Null(SolraLio.User);

			Play("click Back");
			Play("click I forgot this");
			Play("type 0 alice@example.com", "click Send Reminder");
			// The reminder request is in flight right after the click, before its refusal is
			// drawn.
			Assert.True(LoginManager.LoggingIn);
			Backend.StepUntil(() => Drew(Refused));
		}
	}

	[Fact]
	public void WithoutNetworkTheLoginIsSkippedAndTheNextLevelLoadsUnderTheLoadingBar()
	{
		using (new Backend())
		{
			// A full version by default takes the same branch of DistributionLogin.
			GameObject scene = Scene(null, false);
			// Set while the scene is inactive, as SteamScene does, so activation already sees the
			// network turned off.
			scene.GetComponent<DistributionConfig>().networkEnabled = false;
			GameObject loading = new GameObject("Loading", typeof(GUITexture));
			// Parented before activation, so the loading bar becomes active together with the
			// scene.
			loading.transform.parent = scene.transform;
			MuseLoadingScreen bar = loading.AddComponent<MuseLoadingScreen>();
			scene.SetActive(true);
			Engine.Step(0.1f);
			Assert.Equal(258f, bar.bar.pixelInset.width);
			Backend.StepUntil(() => Application.loadedLevelName == "StartMenu");
			Assert.False(MuseLoginWindow.Instance.enabled);
			Assert.False(LoginManager.Instance.enabled);
			// An empty last frame means that neither disabled component drew anything.
			Assert.Empty(GUIState.LastFrame);
		}
	}

	[Fact]
	public void TheSteamReleaseQuitsWhenTheSteamStandInRefusesToStart()
	{
		using (new Backend())
		{
			// Signing out makes Steam's start-up fail. Errors are collected from the log for the
			// single step, and the handler is removed right after so later logging adds nothing to
			// this list.
			SteamAPI.SignOutForTest();
			List<string> errors = new List<string>();
			Action<LogType, string> seen = (type, text) => { if (type == LogType.Error) errors.Add(text); };
			Debug.LogWritten += seen;
			SteamScene();
			Engine.Step(0.02f);
			Debug.LogWritten -= seen;
			Assert.Contains("Steam failed to initialize. Cause: Steam is not running", errors);
			Assert.True(Engine.QuitRequested);
			Assert.False(MuseLoginWindow.Instance.enabled);
			// An empty level name means that no level was loaded before the quit request.
			Assert.Equal("", Application.loadedLevelName);
		}
	}

	[Fact]
	public void TheSteamLocalUserFollowsPersonaChangesWithOneEventPerRealChange()
	{
		using (new Backend())
		{
			// Signed in for this test only. The finally signs out even when an assert fails, so
			// later tests start signed out.
			SteamAPI.SignInForTest(76561197960287930UL, "Sam");
			try
			{
				SteamScene();
				Backend.StepUntil(() => Application.loadedLevelName == "StartMenu");
				SteamUserData user = Assert.IsType<SteamUserData>(UserData.LocalUser);
				// The raw user key pairs the Steam universe key with the signed-in id.
				Assert.Equal(new UserKey(UserKey.STEAM_UNIVERSE_KEY, 76561197960287930UL), user.RawUser);

				List<string> names = new List<string>();
				// Subscribed only after the start menu has loaded. The same change is then made
				// twice, each followed by a step. Asserting the whole list shows that the repeat
				// raised no second "Samantha".
				user.PersonaLoaded += ev => names.Add(ev.User.PersonaName);
				SteamAPI.ChangePersonaForTest("Samantha", true);
				Engine.Step(0.02f);
				SteamAPI.ChangePersonaForTest("Samantha", true);
				Engine.Step(0.02f);
				Assert.Equal(new[] { "Sam", "Samantha" }, names);
			}
			finally { SteamAPI.SignOutForTest(); }
		}
	}

	[Fact]
	public void TheAvatarResolverReadsTheProfileAndReportsAMissingSize()
	{
		const ulong id = 76561197960287930UL;
		using (FormCapture community = new FormCapture())
		{
			community.Reply = "<?xml version=\"1.0\"?><profile><steamID64>" + id + "</steamID64><avatarIcon>http://a/icon.jpg</avatarIcon>"
				+ "<avatarMedium>http://a/medium.jpg</avatarMedium></profile>";
			// The community address is placed in the environment before Engine.Reset and before
			// the resolver exists, and is cleared in the finally.
			Environment.SetEnvironmentVariable("STEAM_COMMUNITY_URL", community.BasePath);
			try
			{
				Engine.Reset();
				SteamXMLResolver resolver = new GameObject("Steam").AddComponent<SteamXMLResolverBehaviour>().Resolver;
				string url = null;
				Exception error = null;
				resolver.AvatarResolved += ev => url = ev.Url;
				resolver.ErrorEncountered += ev => error = ev.Cause;
				// The profile carries an icon and a medium avatar but no full one. The Medium
				// request therefore resolves to its URL, the Full request ends in a
				// SteamResolverException, and StepUntil waits for both.
				resolver.ResolveAvatar(id, SteamAvatarImageSizes.Medium);
				resolver.ResolveAvatar(id, SteamAvatarImageSizes.Full);
				Backend.StepUntil(() => url != null && error != null);
				Assert.Equal("http://a/medium.jpg", url);
				Assert.IsType<SteamResolverException>(error);
				// The first request goes to the id's profile path, built from the id's decimal
				// digits.
				Assert.Equal("/profiles/" + id + "/", community.Requests[0].Key);
			}
			finally { Environment.SetEnvironmentVariable("STEAM_COMMUNITY_URL", null); }
		}
	}
}
