/*
 * Per-level settings component: visuals, the creavures players start as in one- and two-player
 * play, loading and summary texts, music tracks, essence and mote totals, and which creavures the
 * level allows. UsableCreavureData turns its five allow flags into an ordered array, and tutorial
 * completion is stored and read through PrefsDB, keyed by this level.
 */
using UnityEngine;

public class CreavuresLevel : MuseLevel {
	
	public Color rimLightColor = Color.white;
	public Texture2D backgroundImage;
	
	public CreavuresLevel nextLevel;
	public bool defaultTwoPlayer;
	public Creavure defaultPlayerOne;
	public Creavure defaultPlayerTwo = Creavure.Pokey;
	
	public Creavure loadingMenuCreavure;
	
	public bool tutorialLevel = false;
	
	public float EstimatedLoadTime = 4.0f;
	
	public bool showsLevelSummaryScreenOnFinish = true;
	
	public string LevelCompleteSummary = string.Empty;
	public string LoadingWorldText = string.Empty;
	public string LoadingLevelText = string.Empty;
	
	public AudioClip[] musicTracks;

	public int TotalEssenceCount = 100;
	public int TotalMoteCount = 100;
	
	[System.Serializable]
	public class UsableCreavureData
	{
		public bool bitey = true;
		public bool pokey = true;
		public bool zappy = true;
		public bool rolly = true;
		public bool glidey = true;
		
		/// <summary>
		/// Counts the set flags first so the array is sized exactly, then fills it in the fixed
		/// order Bitey, Pokey, Zappy, Rolly, Glidey; with only pokey and rolly set the result is
		/// [Pokey, Rolly], and with none set it is empty.
		/// </summary>
		public Creavure[] UsableCreavures 
		{
			get {
				
				int size = 0;
				if( bitey) ++size;
				if( pokey) ++size;
				if( zappy) ++size;
				if( rolly) ++size;
				if( glidey)++size;
				
				Creavure[] results = new Creavure[size];
				int index = 0;
				if( bitey){
					results[index] = Creavure.Bitey;
					++index;
				}
				if( pokey){
					results[index] = Creavure.Pokey;
					++index;
				}
				if( zappy){
					results[index] = Creavure.Zappy;
					++index;
				}
				if( rolly){
					results[index] = Creavure.Rolly;
					++index;
				}
				if( glidey){
					results[index] = Creavure.Glidey;
					++index;
				}
				
				return results;
			}
		}
	}
	
	public UsableCreavureData canUse = new UsableCreavureData();
	
	protected void OnEnable () {
	
	}
	
	public bool Tutorial {
		get {
			return tutorialLevel;
		}
	}
	
	public bool TutorialComplete {
		get {
			return PrefsDB.GetTutorialComplete( this);
		}
		set {
			PrefsDB.SetTutorialComplete( this);
		}
	}
}
