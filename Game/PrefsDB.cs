using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The saved preferences and progress, kept in PlayerPrefs. Per-level values are keyed by the
/// level's scene name, and results also by difficulty. A level or creature never unlocked reads
/// as locked; volumes default to full and the difficulty to Medium. The level results keep the
/// best run: most essences and motes, shortest time.
/// </summary>
public static class PrefsDB
{
	public static Difficulty GameDifficulty
	{
		get { return (Difficulty) PlayerPrefs.GetInt("GameDifficulty", (int) Difficulty.Medium); }
		set { PlayerPrefs.SetInt("GameDifficulty", (int) value); }
	}

	public static bool HasSave
	{
		get { return GetBool("HasSave"); }
		set { SetBool("HasSave", value); }
	}

	public static string LastLevel
	{
		get { return PlayerPrefs.GetString("LastLevel", ""); }
		set { PlayerPrefs.SetString("LastLevel", value); }
	}

	public static string LastCheckpoint
	{
		get { return PlayerPrefs.GetString("LastCheckpoint", ""); }
		set { PlayerPrefs.SetString("LastCheckpoint", value); }
	}

	public static bool LeftyFlag
	{
		get { return GetBool("LeftyFlag"); }
		set { SetBool("LeftyFlag", value); }
	}

	public static float MusicVolume
	{
		get { return PlayerPrefs.GetFloat("MusicVolume", 1f); }
		set { PlayerPrefs.SetFloat("MusicVolume", value); }
	}

	public static float SfxVolume
	{
		get { return PlayerPrefs.GetFloat("SfxVolume", 1f); }
		set { PlayerPrefs.SetFloat("SfxVolume", value); }
	}

	public static bool GetLevelUnlocked(CreavuresLevel level)
	{
		return GetBool("Unlocked." + level.sceneName);
	}

	public static void SetLevelUnlocked(CreavuresLevel level, bool unlocked)
	{
		SetBool("Unlocked." + level.sceneName, unlocked);
	}

	public static bool GetTutorialComplete(CreavuresLevel level)
	{
		return GetBool("TutorialComplete." + level.sceneName);
	}

	public static void SetTutorialComplete(CreavuresLevel level)
	{
		SetBool("TutorialComplete." + level.sceneName, true);
	}

	public static void SetCreavureUnlocked(Creavure creavure, bool unlocked)
	{
		SetBool("Creavure." + creavure, unlocked);
	}

	/// <summary>
	/// The unlocked creatures, in the order of the Creavure enum.
	/// </summary>
	public static Creavure[] GetUsableCreavures()
	{
		List<Creavure> usable = new List<Creavure>();
		foreach (Creavure c in Enum.GetValues(typeof(Creavure)))
			if (GetBool("Creavure." + c))
				usable.Add(c);
		return usable.ToArray();
	}

	public static int GetCollectedLevelEssences(Difficulty difficulty, CreavuresLevel level)
	{
		return PlayerPrefs.GetInt(ResultKey(difficulty, level, "Essences"), 0);
	}

	public static void SetCollectedLevelEssences(Difficulty difficulty, CreavuresLevel level, int essences)
	{
		if (essences > GetCollectedLevelEssences(difficulty, level))
			PlayerPrefs.SetInt(ResultKey(difficulty, level, "Essences"), essences);
	}

	public static int GetCollectedLevelMotes(Difficulty difficulty, CreavuresLevel level)
	{
		return PlayerPrefs.GetInt(ResultKey(difficulty, level, "Motes"), 0);
	}

	public static void SetCollectedLevelMotes(Difficulty difficulty, CreavuresLevel level, int motes)
	{
		if (motes > GetCollectedLevelMotes(difficulty, level))
			PlayerPrefs.SetInt(ResultKey(difficulty, level, "Motes"), motes);
	}

	/// <summary>
	/// The best time in seconds, 0 when the level was never finished.
	/// </summary>
	public static float GetLevelPlayTime(Difficulty difficulty, CreavuresLevel level)
	{
		return PlayerPrefs.GetFloat(ResultKey(difficulty, level, "PlayTime"), 0f);
	}

	public static void SetLevelPlayTime(Difficulty difficulty, CreavuresLevel level, float seconds)
	{
		float best = GetLevelPlayTime(difficulty, level);
		if (best <= 0f || seconds < best)
			PlayerPrefs.SetFloat(ResultKey(difficulty, level, "PlayTime"), seconds);
	}

	private static string ResultKey(Difficulty difficulty, CreavuresLevel level, string what)
	{
		return what + "." + difficulty + "." + level.sceneName;
	}

	private static bool GetBool(string key)
	{
		return PlayerPrefs.GetInt(key, 0) != 0;
	}

	private static void SetBool(string key, bool value)
	{
		PlayerPrefs.SetInt(key, value ? 1 : 0);
	}
}
