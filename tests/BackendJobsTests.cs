/*
 * Each test drives the MelbeTix library against a live web backend held by a Backend helper. Most
 * checks build a request, send it with Backend.Reply and pass the response to the matching
 * handler, whose result is asserted. Some jobs give no reply to check here: UpdateScore,
 * SetAchievement, SetLanguage and data saved by a component. These are checked through
 * Backend.Eventually, with conditions that log in again first so the value read comes from the
 * backend and not from memory. Static state such as log subscriptions, environment variables and
 * the web URL is undone before a test ends where the test changes it.
 */
using System.Collections;
using System.Linq;
using MelbeTix;
using UnityEngine;
using Xunit;

/// The MelbeTix library's jobs against the web backend stand-in (JOBS B1-B8, with the web page's hooks), and a request the backend refuses; the
/// start-up and login jobs (A1-A5) run through the first scene in LoginTests.
public class BackendJobsTests
{
	[Fact]
	public void RequestsSignedWithAnotherSecretAreRefusedAndStartUpWarnsWhy()
	{
		using (Backend backend = new Backend())
		{
			string warning = null;
			System.Action<LogType, string> seen = (type, text) => { if (type == LogType.Warning) warning = text; };
			Debug.LogWritten += seen;
			// Clearing the flag makes StepUntil below wait for this new config to finish starting
			// up, rather than returning at once on a flag left set by an earlier test.
			MuseConfig.Initialized = false;
			MuseConfig config = new GameObject("Muse").AddComponent<MuseConfig>();
			config.museKey = "demo-key";
			// The secret differs from the one the backend signs with, so start-up should log a
			// warning mentioning the signature, and every later request should be refused.
			config.museSecret = "not-the-secret";
			Backend.StepUntil(() => MuseConfig.Initialized);
			// The subscription is removed before the assertions, so a failing assertion does not
			// leave the handler attached to the shared log.
			Debug.LogWritten -= seen;
			Assert.Contains("signature", warning);
			// The refused login leaves no current user, which the next line checks.
			Assert.False(Backend.Reply(SolraLio.Login("alice", "alice-pass")).Success);
			Assert.Null(SolraLio.User);
		}
	}

	[Fact]
	public void UserDataSavedByTheGameIsSeenAtTheNextLogin()
	{
		using (Backend backend = new Backend())
		{
			backend.LogIn("alice", "alice-pass");
			// The flag is set by hand because no MuseConfig component is created in this test to
			// set it.
			MuseConfig.Initialized = true;
			new GameObject("Test").AddComponent<UserDataTest>();
			// One frame lets the new UserDataTest component run and send its save.
			Engine.Step(0.02f);
			// Each attempt logs in again, so the user data is reloaded from the backend and must
			// hold 100 under IntTest.
			Backend.Eventually(() => { backend.LogIn("alice", "alice-pass"); return SolraLio.UserData.GetInt("IntTest") == 100; });
		}
	}

	[Fact]
	public void ScoresAreSavedUpdatedRankedAndAchievementsKept()
	{
		using (Backend backend = new Backend())
		{
			backend.LogIn("bob", "bob-pass");
			// Bob's 50 is saved first, so Alice's 10 ranks second (rank 2) for board 1, "story",
			// all time.
			Assert.True(ScoresManager.SaveScoreHandler(Backend.Reply(ScoresManager.SaveScore(1, "story", 50))) > 0);
			backend.LogIn("alice", "alice-pass");
			long entry = ScoresManager.SaveScoreHandler(Backend.Reply(ScoresManager.SaveScore(1, "story", 10)));
			Assert.Equal(2, ScoresManager.GetUserRankHandler(Backend.Reply(ScoresManager.GetUserRank(1, "story", ScoresManager.TimeSpan.ALL_TIME)))[0]);

			// Raising Alice's entry from 10 to 90 puts her above Bob's 50, so the top list becomes
			// alice, bob.
			ScoresManager.UpdateScore(entry, 90);
			ScoresManager.SetAchievement("FirstWin");
			Backend.Eventually(() => ScoresManager.GetTopUsersHandler(Backend.Reply(ScoresManager.GetTopUsers(1, "story", ScoresManager.TimeSpan.ALL_TIME, 5)))
				.Select(u => u.Name).SequenceEqual(new[] { "alice", "bob" }));
			// The achievement is read from the achievement list loaded at a fresh login, so it
			// must have been stored by the backend.
			Backend.Eventually(() => { backend.LogIn("alice", "alice-pass"); return SolraLio.Achievements.Single(a => a.Name == "FirstWin").Achieved; });
		}
	}

	[Fact]
	public void ItemsAreUnpaidUnlessMarkedPaid()
	{
		using (Backend backend = new Backend())
		{
			backend.LogIn("alice", "alice-pass");
			Assert.False(SolraLio.Game.FullVersionPurchased);
			Assert.False(ItemsManager.IsPurchasedHandler(Backend.Reply(ItemsManager.IsPurchased(1))));
			// Only after the server marks item 1 paid for user 42 does IsPurchased report true. Of
			// the two items then listed, only the first reads as purchased.
			backend.Server.MarkPaid(42, 1);
			Assert.True(ItemsManager.IsPurchasedHandler(Backend.Reply(ItemsManager.IsPurchased(1))));
			ArrayList items = ItemsManager.GetGameItemsHandler(Backend.Reply(ItemsManager.GetGameItems()));
			Assert.Equal(new[] { true, false }, items.Cast<MuseItem>().Select(i => i.Purchased));
		}
	}

	[Fact]
	public void FriendsAndFollowersAreKept()
	{
		using (Backend backend = new Backend())
		{
			backend.LogIn("carol", "carol-pass");
			// User 43 is not a friend until MakeFriend succeeds. After that, the friends list
			// holds alice and bob.
			Assert.False(SolraLio.IsFriendHandler(Backend.Reply(SolraLio.IsFriend(43))));
			Assert.True(SolraLio.MakeFriendHandler(Backend.Reply(SolraLio.MakeFriend(43))));
			Assert.True(SolraLio.IsFriendHandler(Backend.Reply(SolraLio.IsFriend(43))));
			Assert.Equal(new[] { "alice", "bob" }, SolraLio.GetFriendsHandler(Backend.Reply(SolraLio.GetFriends())).Cast<MuseUser>().Select(u => u.Name));
			backend.LogIn("bob", "bob-pass");
			// Logged in as Bob, the follower list includes carol, so carol's friendship is visible
			// from the other user's side.
			Assert.Contains("carol", SolraLio.GetFollowersHandler(Backend.Reply(SolraLio.GetFollowers())).Cast<MuseUser>().Select(u => u.Name));
		}
	}

	[Fact]
	public void ChatJoinsChannelsAndRemovesUsers()
	{
		using (Backend backend = new Backend())
		{
			backend.LogIn("alice", "alice-pass");
			Assert.True(Backend.Reply(ChatManager.JoinGameChat(7)).Success);
			Assert.True(Backend.Reply(ChatManager.JoinChannel(42, 42)).Success);
			Assert.True(Backend.Reply(ChatManager.RemoveUser(42, 7)).Success);
		}
	}

	[Fact]
	public void GameSessionsAreCountedAndLanguageKept()
	{
		using (Backend backend = new Backend())
		{
			backend.LogIn("alice", "alice-pass");
			MuseResponse started = Backend.Reply(SolraLio.TrackGameStart("story", 2));
			SolraLio.TrackGameStartHandler(started);
			// The backend answers a started session with a positive number.
			Assert.True(started.GetResultAsInteger() > 0);
			SolraLio.TrackGameEnd();
			SolraLio.SetLanguage(CommonLanguage.Japanese);
			Backend.Eventually(() =>
			{
				// The language is reset to English in memory before each login, so reading
				// Japanese afterwards proves the backend stored the choice.
				SolraLio.UserSetting.Language = CommonLanguage.English;
				backend.LogIn("alice", "alice-pass");
				return SolraLio.UserSetting.Language == CommonLanguage.Japanese;
			});
		}
	}

	[Fact]
	public void OnTheWebPlayerThePageNamesTheBackendAndTheGameUrl()
	{
		using (Backend backend = new Backend())
		{
			// The default base path points at port 1, where nothing is expected to listen. This is
			// so the library must reach the backend through the page address set below.
			Support.UseBasePath("http://127.0.0.1:1/");
			System.Collections.Generic.List<string> logged = new System.Collections.Generic.List<string>();
			System.Action<LogType, string> seen = (type, text) => logged.Add(text);
			Debug.LogWritten += seen;
			// These variables make the engine report a web player running from a page on the
			// backend, which switches the library to its page hooks (ExternalEval calls).
			System.Environment.SetEnvironmentVariable("ENGINE_PLATFORM", "WindowsWebPlayer");
			System.Environment.SetEnvironmentVariable("ENGINE_ABSOLUTE_URL", "http://127.0.0.1:" + backend.Server.Port + "/userlib/game.html");
			try
			{
				MuseConfig.Initialized = false;
				MuseConfig config = new GameObject("Muse").AddComponent<MuseConfig>();
				config.museKey = "demo-key";
				config.museSecret = "demo-secret";
				Backend.StepUntil(() => MuseConfig.Initialized);
				Assert.Contains("ExternalEval: initializeGame(\"Muse\")", logged);
				Assert.Equal("Game", SolraLio.Game.Title);
				// SendMessage stands for the page calling back into the Muse object with the
				// game's URL.
				config.SendMessage("SetGameUrl", "http://127.0.0.1/page");
				Assert.Equal("http://127.0.0.1/page", SolraLio.getGameUrl());
				ItemsManager.PurchaseFullVersion();
				Assert.Contains("ExternalEval: purchaseFullVersion()", logged);
			}
			finally
			{
				// The cleanup undoes the web-player settings and the stored web URL, so later
				// tests run as a plain player against their own backend.
				Debug.LogWritten -= seen;
				System.Environment.SetEnvironmentVariable("ENGINE_PLATFORM", null);
				System.Environment.SetEnvironmentVariable("ENGINE_ABSOLUTE_URL", null);
				SolraLio.SpecifiedWebUrl = null;
			}
		}
	}
}
