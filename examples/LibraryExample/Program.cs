// Example: logs in to the web backend named by basePath.txt in ENGINE_DATA_PATH, then makes each of the library's calls that
// no game file makes (scores, ranks, items, friends, telemetry, language) once and prints what its handler returns.
using System;
using System.Threading;
using MelbeTix;
using UnityEngine;

static class Program
{
	/// <summary>
	/// Polls every 10 ms until the request is done, then hands it to MuseResponse.Handle. There is
	/// no timeout, and each call below runs only after the previous one has finished.
	/// </summary>
	static MuseResponse Wait(WWW www)
	{
		while (!www.isDone) Thread.Sleep(10);
		return MuseResponse.Handle(www);
	}

	static void Main(string[] args)
	{
		// Each default applies on its own, so a single argument changes the user name and keeps
		// the default password.
		string user = args.Length > 0 ? args[0] : "alice", password = args.Length > 1 ? args[1] : "alice-pass";
		// Initialize is waited on before Login is sent. Here ?? replaces only a null variable, so
		// an empty one is passed as it stands, unlike the host's first scene, which falls back on
		// empty too.
		Wait(SolraLio.Initialize(Environment.GetEnvironmentVariable("MUSE_KEY") ?? "demo-key", Environment.GetEnvironmentVariable("MUSE_SECRET") ?? "demo-secret"));
		Console.WriteLine("login: " + SolraLio.LoginHandler(Wait(SolraLio.Login(user, password))) + " " + SolraLio.User);

		// The entry id returned by saving is what UpdateScore uses to change that same score from
		// 120 to 150.
		long entry = ScoresManager.SaveScoreHandler(Wait(ScoresManager.SaveScore(1, "story", 120)));
		Console.WriteLine("saved score entry: " + entry);
		ScoresManager.UpdateScore(entry, 150);
		ScoresManager.SetAchievement("FirstWin");
		// Nothing waits on UpdateScore and SetAchievement, so this pause comes before the top list
		// and rank are read.
		Thread.Sleep(200);
		foreach (MuseUser top in ScoresManager.GetTopUsersHandler(Wait(ScoresManager.GetTopUsers(1, "story", ScoresManager.TimeSpan.ALL_TIME, 10))))
			Console.WriteLine("top: " + top.Name + " " + top.Score);
		Console.WriteLine("rank: " + string.Join("/", ScoresManager.GetUserRankHandler(Wait(ScoresManager.GetUserRank(1, "story", ScoresManager.TimeSpan.ALL_TIME)))));

		Console.WriteLine("item 1 purchased: " + ItemsManager.IsPurchasedHandler(Wait(ItemsManager.IsPurchased(1))));
		foreach (MuseItem item in ItemsManager.GetGameItemsHandler(Wait(ItemsManager.GetGameItems())))
			Console.WriteLine("item: " + item.Name + ", purchased " + item.Purchased);

		foreach (MuseUser friend in SolraLio.GetFriendsHandler(Wait(SolraLio.GetFriends())))
			Console.WriteLine("friend: " + friend.Name);
		foreach (MuseUser follower in SolraLio.GetFollowersHandler(Wait(SolraLio.GetFollowers())))
			Console.WriteLine("follower: " + follower.Name);
		Console.WriteLine("is friend of 44: " + SolraLio.IsFriendHandler(Wait(SolraLio.IsFriend(44))));
		Console.WriteLine("make friend 44: " + SolraLio.MakeFriendHandler(Wait(SolraLio.MakeFriend(44))));

		// The response is kept, rather than passed straight to its handler, so that its Result can
		// be printed as the session.
		MuseResponse session = Wait(SolraLio.TrackGameStart("story", 1));
		SolraLio.TrackGameStartHandler(session);
		Console.WriteLine("game session: " + session.Result);
		SolraLio.TrackGameEnd();
		SolraLio.SetLanguage(CommonLanguage.French);
		// SetLanguage is not waited on either; the pause comes before UserSetting.Language is read
		// back.
		Thread.Sleep(200);
		Console.WriteLine("language: " + SolraLio.UserSetting.Language);
	}
}
