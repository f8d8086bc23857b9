using System.Collections;
using System.Collections.Generic;
using MelbeTix;
using UnityEngine;

/// <summary>
/// The signed-in MelbeTix user and the neighbours the nest bar shows: the user first (the way home), then the friends, with
/// their pictures. The nest shown is viewingNeighborId's; it is the user's own when that equals selfId.
/// </summary>
public class AccountSystem : SystemBase<AccountSystem>
{
	public class Neighbor
	{
		public string name;
		public string picUrl;
	}

	public int selfId = -1;
	public int viewingNeighborId = -1;
	public Dictionary<int, Neighbor> AllNeighbors = new Dictionary<int, Neighbor>();
	public bool neighborLoaded;
	public Dictionary<int, Texture2D> NeighborPicTexMap = new Dictionary<int, Texture2D>();
	public Dictionary<int, bool> NeighborPicLoadedMap = new Dictionary<int, bool>();
	public bool readyToLoadNeighborPic;

	/// <summary>
	/// Reads whoever is signed in now, so a later start of the nest picks up another user; back in the user's own nest.
	/// </summary>
	public override void Initialize()
	{
		MuseUser user = SolraLio.User;
		if (user == null)
		{
			MuseLog.LogError("[Error] AccountSystem: nobody is signed in.");
			return;
		}

		AllNeighbors.Clear();
		NeighborPicTexMap.Clear();
		NeighborPicLoadedMap.Clear();
		selfId = viewingNeighborId = (int)user.Id;
		AddNeighbor(user);
		foreach (MuseUser friend in user.Friends)
		{
			AddNeighbor(friend);
		}
		neighborLoaded = true;
		readyToLoadNeighborPic = true;
		isInitialize = true;
	}

	private void AddNeighbor(MuseUser user)
	{
		Neighbor neighbor = new Neighbor();
		neighbor.name = user.Name;
		neighbor.picUrl = user.IconUrl;
		AllNeighbors[(int)user.Id] = neighbor;
		NeighborPicLoadedMap[(int)user.Id] = false;
	}

	/// <summary>
	/// Downloads a neighbour's picture; a failed download leaves no picture (the bar shows its no-image one).
	/// </summary>
	public IEnumerator LoadNeighborPics(int id)
	{
		WWW www = new WWW(AllNeighbors[id].picUrl);
		yield return www;
		if (string.IsNullOrEmpty(www.error))
		{
			NeighborPicTexMap[id] = www.texture;
		}
		else
		{
			MuseLog.LogWarning("[Warn] Unable to load the picture of neighbour " + id + ": " + www.error);
		}
		NeighborPicLoadedMap[id] = true;
	}
}
