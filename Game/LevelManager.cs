/*
 * Scene-wide controller for a running level. Other components register checkpoints, essence blobs,
 * deadfalls and exits through static methods that reach the instance. Start spawns the players at
 * the entrance or, on a resumed game, at the saved checkpoint, then starts music and the level
 * timer. During play it tracks the active player for the camera, brackets FMV sequences, respawns
 * players behind a fade, and on completion records results in PrefsDB before showing the summary
 * or loading the next level.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent (typeof(MusePhysicsManager))]
public class LevelManager : ManagedCode {
	
	public float creavureDamageRefractoryTime = 5f;
	
	/// <summary>
	/// Set in Awake and cleared in OnDisable, so a later scene finds its own manager.
	/// </summary>
	static LevelManager instance;
	
	public Difficulty difficultyOverride;
	public CreavuresLevel level;
	public uint dynamicObjectSeed;
	public DynamicObjectSet[] dynamicObjectSets;
	public GameObject playerPrefab;
	public bool isNest;
	
	List<Checkpoint> checkpoints = new List<Checkpoint> ();
	List<EssenceBlob> essenceBlobs = new List<EssenceBlob> ();
	List<Deadfall> deadfalls = new List<Deadfall> ();
	List<LevelExit> exits = new List<LevelExit> ();
	List<InterPlayer> players = new List<InterPlayer> ();
	
	Checkpoint lastCheckpointReached;
		
	public static IList<InterPlayer> GetPlayers ()
	{
		return Instance.players;
	}
	
	public static void RegisterCheckpoint (Checkpoint c)
	{
		Instance.AddCheckpoint (c);
	}
	
	public static void RegisterEssenceBlob (EssenceBlob b)
	{
		Instance.AddEssenceBlob (b);
	}
	
	public static void RegisterDeadfall (Deadfall d)
	{
		Instance.AddDeadfall (d);
	}
	
	public static void RegisterExit (LevelExit e)
	{
		Instance.AddExit (e);
	}
	
	public event RespawnDelegate Respawned;
	
	/// <summary>
	/// The tag lookup lets components registering in their own Awake succeed before this Awake has
	/// set instance; with no tagged object it returns null and the static Register calls throw.
	/// </summary>
	public static LevelManager Instance {
		get {
			if (instance == null) {
				GameObject go = GameObject.FindGameObjectWithTag ("LevelManager");
				if (go != null) {
					instance = go.GetComponent<LevelManager> ();
					if (instance == null) {
						Debug.LogError ("Could not resolve LevelManager Instance.");
					}
				}
			}
			return instance;
		}
	}
	
	public string testData = string.Empty;
	
	/// <summary>
	/// Static, so it survives a scene load; Start reads it to choose the spawn point and then
	/// clears it.
	/// </summary>
	public static bool GameResumed { get; set; }
	/// <summary>
	/// Keeps one checkpoint selected: all registered ones are cleared before c is selected and
	/// saved in GameState.
	/// </summary>
	private static void SetLastCheckpoint (Checkpoint c)
	{
		foreach (Checkpoint check in Instance.checkpoints) {
			check.SetSelected (false);
		}
		c.SetSelected (true);
		if (GameState.Current != null) {
			GameState.Current.SetCheckpoint (c);
		}
	}
	
	public void RespawnCharacters ()
	{
		RespawnCharacters (true);
	}
	
	public void RespawnCharacters (bool animate)
	{
		RespawnCharacters (animate, null);
	}
	
	public void RespawnCharacters (bool animate, InterPlayer died)
	{
		StartCoroutine (RespawnBothCreavures (animate, died));
	}
	
	public static CreavuresLevel CurrentLevel {
		get {
			return Instance.level;
		}
	}
	
	int activePlayerIdx = 0;
	int lastSwitchFrame = -1;
	
	public InterPlayer ActivePlayer {
		get {
			// Null before any player is spawned or when the index is out of range.
			return activePlayerIdx < players.Count ? players [activePlayerIdx] : null;
		}
	}
	
	public InterPlayer InactivePlayer {
		get {
			return GetOtherPlayer (ActivePlayer);
		}
	}
	
	public InterPlayer GetOtherPlayer (InterPlayer player)
	{
		// Relies on PlayerNumber matching the list index: with two players 0 gives 1 and 1 gives
		// 0, while with one player the result is the player itself, returned as null. An empty
		// list makes the modulo divide by zero.
		int other = ((player.PlayerNumber) + 1) % players.Count;
		InterPlayer value = players [other];
		return (value == player) ? null : value;
	}
	
	Difficulty currentDifficulty;
	public Difficulty CurrentDifficulty {
		get {
			return currentDifficulty;
		}
	}
	
	public void SetPlayer (int idx)
	{
		activePlayerIdx = idx;	
		
		// The camera follows the new active player; the active and inactive notifications are sent
		// only when a second player exists.
		if (ActivePlayer != null) {
			CameraControl.Main.Target = ActivePlayer.CameraTarget;
		}
		InterPlayer other = InactivePlayer;
		if (other != null) {
			other.BecameInactive ();
			ActivePlayer.BecameActive ();
		}
	}
	
	public void SwitchPlayer ()
	{
		// Allows one switch per frame, so two switch requests in the same frame change the player
		// once; with two players the index toggles 0, 1, 0.
		if (lastSwitchFrame != Time.frameCount) {
			lastSwitchFrame = Time.frameCount;
			SetPlayer ((activePlayerIdx + 1) % players.Count);
		}
	}
	
	public LevelEntrance Entrance {
		get { return LevelEntrance.Instance; }
	}
	
	bool fmvRunning = false;
	FMVBehaviour runningFmv;
	
	public void TerminateFMV ()
	{
		if (fmvRunning) {
			runningFmv.EndFMV ();
		}
	}
	
	public void FMVStart (FMVBehaviour fmv)
	{
		fmvRunning = true;
		runningFmv = fmv;
		for (int i = 0, n = players.Count; i < n; i++) {
			InterPlayer p = players [i];
			p.CurrentControl.BeginScriptedSequence ();
		}
	}
	
	public void FMVEnded (FMVBehaviour fmv)
	{
		for (int i = 0, n = players.Count; i < n; i++) {
			InterPlayer p = players [i];
			p.CurrentControl.EndScriptedSequence ();
		}
		fmvRunning = false;
		runningFmv = null;
	}
	
	public void NextLevel ()
	{
		if (level.nextLevel != null) {
			StartCoroutine (NextLevelInner ());
		} else {
			MuseLog.LogError ("level.nextLevel is null!!");
		}
	}
	
	public void LevelComplete ()
	{
		LevelComplete (0);
	}
	
	public void LevelComplete (float waitTime)
	{
		StartCoroutine (LevelCompleteInner (waitTime));
	}
	
	IEnumerator LevelCompleteInner (float waitTime)
	{
		if (waitTime > 0) {
			yield return new WaitForSeconds (waitTime);
		}
		// Elapsed play time is measured from startTime set in Start, and the previous bests are
		// read before any write so the summary can compare against them.
		LevelCompleteTime = Time.time - startTime;
		PrevBestLevelCompleteTime = PrefsDB.GetLevelPlayTime (CurrentDifficulty, CurrentLevel);
		PrevBestEssencesCollected = PrefsDB.GetCollectedLevelEssences (CurrentDifficulty, CurrentLevel);
		PrevBestMotesCollected = PrefsDB.GetCollectedLevelMotes (CurrentDifficulty, CurrentLevel);
		// Only levels with a summary screen store the new time and counts and pause into the
		// summary; others go straight to NextLevel.
		if (CurrentLevel.showsLevelSummaryScreenOnFinish) {
			PrefsDB.SetLevelPlayTime (CurrentDifficulty, CurrentLevel, LevelCompleteTime);
			PrefsDB.SetCollectedLevelEssences (CurrentDifficulty, CurrentLevel, EssenceAndMoteCounter.Instance.CollectedEssence);
			PrefsDB.SetCollectedLevelMotes (CurrentDifficulty, CurrentLevel, EssenceAndMoteCounter.Instance.CollectedMotes);
			PauseMenu.Instance.Pause (true);
		} else {
			NextLevel ();
		}
	}
	
	float totalTime = 0;
	float prevBestTotalTime = 0;
	int prevBestEssencesCollected = 0;
	int prevBestMotesCollected = 0;
	float startTime;
	bool twoPlayerScene = false;
	
	public float LevelCompleteTime {
		get { return totalTime; }
		set { totalTime = value; }
	}
	
	public float PrevBestLevelCompleteTime {
		get { return prevBestTotalTime; }
		set { prevBestTotalTime = value; }
	}
	
	public int PrevBestEssencesCollected {
		get { return prevBestEssencesCollected; }
		set { prevBestEssencesCollected = value; }
	}
	
	public int PrevBestMotesCollected {
		get { return prevBestMotesCollected; }
		set { prevBestMotesCollected = value; }
	}
	
	public bool FmvRunning { get { return fmvRunning; } }
	
	bool respawning = false;
	
	public bool Respawning { get { return respawning; } }
	
	IEnumerator NextLevelInner ()
	{
		
		MuseLog.Log ("Transitioning to: " + level.nextLevel.sceneName);
		
		// unlock next level
		PrefsDB.SetLevelUnlocked (level.nextLevel, true);
		
		// stop all music
		MusicManager.Stop ();
		yield return 0;
		
		LoadingMenu.TransitionToLoadMenu (level.nextLevel.sceneName);
	}
	
	protected override void Awake ()
	{
		base.Awake ();
		Application.targetFrameRate = 60;
		
		InterObject.FlushInteractiveCache ();
		
		// reset difficulty based on the current settings
		instance = this;
		
		currentDifficulty = PrefsDB.GameDifficulty;
	}
	
	protected override void Start ()
	{
		base.Start ();
		
		// A fresh start saves the entrance id as the last checkpoint; a resumed game keeps the
		// saved one.
		if (!GameResumed && LevelEntrance.Instance) {
			PrefsDB.LastCheckpoint = LevelEntrance.Instance.checkpointId;
		}
		
		// Nest scenes and scenes without an entrance spawn no players, leaving the player list
		// empty.
		if (!isNest && LevelEntrance.Instance) {
			InstantiatePlayer ();
			SetPlayer (0);
		}
		GameResumed = false;
		MusicManager.Play (0);
		PrefsDB.LastLevel = CurrentLevel.sceneName;
		
		startTime = Time.time;
		if (VisualizationLog.Instance != null) {
			VisualizationLog.Instance.BeginSession (level.name + "_" + currentDifficulty);
		}
	}
	
	protected void OnDisable ()
	{
		instance = null;
		// The current save game is serialized and written to the log whenever the manager is
		// disabled.
		if (GameState.Current != null) {
			MuseLog.Log (GameState.Current.ToSaveGame ());
		}
	}
	
	public bool TwoPlayerScene { get { return twoPlayerScene; } }
	
	#region Startup
	protected override void OnDrawGizmos ()
	{
		base.OnDrawGizmos ();
		Gizmos.color = Color.green;
		Gizmos.DrawLine (Vector3.forward * -1000, Vector3.forward * 1000);
	}
	
	private void InstantiatePlayer ()
	{
		Checkpoint entrance = Entrance;
		// On resume the registered checkpoint whose id matches the saved one replaces the
		// entrance; if several match the last registered wins, and if none match the entrance is
		// kept.
		if (GameResumed) {
			foreach (Checkpoint c in checkpoints) {
				if (c.checkpointId == PrefsDB.LastCheckpoint) {
					entrance = c;
				}
			}
		}
		
		if (entrance == null) {
			return;
		}
		
		Creavure[] creavures = PrefsDB.GetUsableCreavures ();
		// Two-player play needs a non-tutorial level and at least two usable creavures; the list
		// must hold at least one, since the fallback reads creavures[0].
		twoPlayerScene = !CurrentLevel.Tutorial && creavures.Length > 1;
		Creavure creavure1 = level.defaultPlayerOne;
		Creavure creavure2 = level.defaultPlayerTwo;
		
		bool oneFound = false, twoFound = false;
		for (int i = 0; i < creavures.Length; i++) {
			if (creavures [i] == creavure1) {
				oneFound = true;
			}
			if (twoPlayerScene && creavures [i] == creavure2) {
				twoFound = true;
			}
		}
		
		// Defaults missing from the usable list fall back by position: with usable [Bitey, Zappy]
		// and defaults Bitey and Pokey, player one is Bitey and player two falls back to Zappy.
		if (oneFound == false) {
			creavure1 = creavures [0];
		}
		
		if (twoPlayerScene && twoFound == false) {
			creavure2 = creavures [1];
		}
		
		GameObject obj = (GameObject)Instantiate (playerPrefab, Entrance.transform.position, Quaternion.identity);
		CameraTarget ct = obj.GetComponentInChildren<CameraTarget> ();
		CameraControl.Main.Target = ct;
		
		InterPlayer playerZero = obj.GetComponentInChildren<InterPlayer> ();
		
		playerZero.CurrentCreavure = creavure1;
		playerZero.SetLastCheckpoint (entrance);
		lastCheckpointReached = entrance;
		playerZero.PlayerNumber = 0;
		playerZero.CurrentControl.Respawn ();
		players.Add (playerZero);

		// Detaching first keeps the player and camera target alive as scene roots while the
		// wrapping prefab root is destroyed.
		obj.transform.DetachChildren ();
		Destroy (obj);

		if (twoPlayerScene) {
			obj = (GameObject)Instantiate (playerPrefab, Entrance.transform.position, Quaternion.identity);

			InterPlayer playerOne = obj.GetComponentInChildren<InterPlayer> ();
			playerOne.CurrentCreavure = creavure2;
			playerOne.SetLastCheckpoint (entrance);

			playerOne.PlayerNumber = 1;
			playerOne.CurrentControl.Respawn ();

			players.Add (playerOne);
			
			obj.transform.DetachChildren ();
			Destroy (obj);
		}
	}
	
	/// <summary>
	/// Spawns one player per listed creavure, numbered in list order, and each spawn retargets the
	/// camera so the last one ends up followed. It stops at the first failure with a message,
	/// keeping players already added; an empty list returns true with no players.
	/// </summary>
	public bool InstantiatePlayer (List<Creavure> in_creavures, out string errMsg)
	{
		errMsg = string.Empty;
		if (Entrance == null) {
			errMsg = "The \"Entrance\" is null.";
			return false;
		}
		int playerNumber = 0;
		foreach (Creavure current in in_creavures) {
			GameObject gameObject = (GameObject)Instantiate (playerPrefab, Entrance.transform.position, Quaternion.identity);
			if (gameObject == null) {
				errMsg = "Unable to instantiate " + current.ToString ();
				return false;
			}
			CameraTarget cameraTarget = gameObject.GetComponentInChildren<CameraTarget> ();
			CameraControl.Main.Target = cameraTarget;
			InterPlayer comp = gameObject.GetComponentInChildren<InterPlayer> ();
			if (comp == null) {
				errMsg = "Unable to get the InterPlayer in " + gameObject.name;
				return false;
			}
			comp.CurrentCreavure = current;
			comp.SetLastCheckpoint (Entrance);
			comp.PlayerNumber = playerNumber;
			comp.CurrentControl.Respawn ();
			players.Add (comp);
			gameObject.transform.DetachChildren ();
			Destroy (gameObject);
			playerNumber++;
		}
		return true;
	}
	#endregion
	
	#region Collections
	
	void AddCheckpoint (Checkpoint c)
	{
		checkpoints.Add (c);
	}
	
	void AddEssenceBlob (EssenceBlob b)
	{
		essenceBlobs.Add (b);
	}
	
	void AddDeadfall (Deadfall d)
	{
		deadfalls.Add (d);
	}
	
	void AddExit (LevelExit e)
	{
		exits.Add (e);
	}
	#endregion
	
	public void OnQuitApplication ()
	{
		if (SmartFox.initialized) {
			SmartFox.Connection.Disconnect ();
		}
	}
	
	IEnumerator RespawnBothCreavures (bool animate, InterPlayer died)
	{
		// A respawn requested while one is in progress is dropped rather than queued.
		if (respawning) {
			yield break;
		}
		respawning = true;
		foreach (InterPlayer player in GetPlayers ()) {
			// With died given, only players sharing its checkpoint respawn; two players at the
			// same checkpoint go back together, while one at another checkpoint stays put.
			if (died == null || player.checkpoint == died.checkpoint) {
				player.Respawn (animate);
			}
		}
		// The fade to black runs 0.9 seconds and the 1.4-second wait covers it, so Respawned
		// listeners run on a black screen; without animation the event fires in the same frame.
		if (animate) {
			FullscreenFade.Instance.FadeTo (Color.black, 0.9f);
			yield return new WaitForSeconds (1.4f);
		}
		if (Instance.Respawned != null) {
			Instance.Respawned ();
		}
		if (animate) {
			FullscreenFade.Instance.FadeFrom (Color.black, 0.9f);
		}
		respawning = false;
		yield break;
	}
}
