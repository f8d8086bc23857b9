/*
 * End-of-level results screen. Start reads the completion time, best times and essence and mote
 * counts from the LevelManager and EssenceAndMoteCounter singletons, writes them into labels,
 * plays the optional sound and shows the cursor. Continue, or releasing Return, resumes the paused
 * game and then advances to the next level. Main menu resumes and then loads the loading scene
 * targeting startMenuLevel.
 */
using UnityEngine;

public class LevelCompleteMenu : MonoBehaviour
{
	public UIWidget			continueButton;
	public UIWidget			mainMenuButton;
	public CreavuresLevel	startMenuLevel;
	
	public UILabel			prevBestTime;
	public UILabel			levelTime;
	
	public UILabel			prevBestEssences;
	public UILabel			levelEssences;
	public UILabel			levelSummary;
	
	public UILabel			levelMotes;
	public UILabel			prevBestMotes;	
	
	public UIRoot theRoot;
	
	[SerializeField]
	private AudioSource completeSound;
	
	// Use this for initialization
	void Start()
	{
		SetValues( LevelManager.Instance.LevelCompleteTime, 
				   LevelManager.Instance.PrevBestLevelCompleteTime,
				   EssenceAndMoteCounter.Instance.CollectedEssence, 
				   EssenceAndMoteCounter.Instance.TotalEssence,
				   LevelManager.Instance.PrevBestEssencesCollected,
				   EssenceAndMoteCounter.Instance.CollectedMotes,
				   EssenceAndMoteCounter.Instance.TotalMotes,
				   LevelManager.Instance.PrevBestMotesCollected);
		
		// The sound is optional; when none is assigned, nothing plays.
		if (completeSound != null)
		{
			completeSound.Play();
		}
        Screen.showCursor = true;
	}
	
	void Awake()
	{
	  Screen.showCursor = true;
	}
	
	void OnEnable()
	{
	}
	
	// Update is called once per frame
	void Update()
	{
		if (Input.GetKeyUp(KeyCode.Return))
		{
  			// Resume restores the Time.timeScale saved before PauseMenu.Pause set it to zero, and
  			// does this before the next level is requested.
  			PauseMenu.Instance.Resume();			
			LevelManager.Instance.NextLevel();	
		}
	}
	
	private void OnMouseButtonDownChild( UIWidget btn )
	{
	}
	
	private void OnMouseButtonChild( UIWidget btn )
	{
	}
	
	/// <summary>
	/// The main menu path goes through the loading scene, setting LevelToLoad before the load call.
	/// </summary>
	private void OnMouseButtonUpChild( UIWidget btn )
	{
		if (continueButton == btn) 
		{
			PauseMenu.Instance.Resume();			
			LevelManager.Instance.NextLevel();		
		}
		else if (mainMenuButton == btn)
		{
			PauseMenu.Instance.Resume();
			LoadingMenu.LevelToLoad = startMenuLevel;
			Application.LoadLevel(LoadingMenu.LOAD_MENU_NAME);
		}
	}
	
	private void SetValues( float fTimeInSeconds, float fPrevTimeInSeconds, int iEssenceCount, int iEssenceTotal , int iPrevEssence, int iMoteCount, int iMoteTotal, int iPrevMotes)
	{
		levelSummary.Text = LevelManager.CurrentLevel.LevelCompleteSummary;
		
		// Worked example: 125.7 seconds gives 2 minutes. Then 125.7/60 is 2.095, minus 2 is 0.095,
		// times 60 is 5.7, so 5 seconds, shown as "2:5" because seconds are not zero-padded.
		int iMinutes = (int)fTimeInSeconds / 60;
		int iSeconds = (int)((( fTimeInSeconds / 60.0f ) - iMinutes) * 60.0f);
		
		// HACK
		int iPrevMinutes = (int)fPrevTimeInSeconds / 60;
		int iPrevSeconds = (int)((( fPrevTimeInSeconds / 60.0f ) - iPrevMinutes) * 60.0f);
		
		string strTempText = iMinutes.ToString();
		strTempText = strTempText + ":";
		strTempText = strTempText + iSeconds.ToString();
		
		levelTime.Text = strTempText;
		
		strTempText = iPrevMinutes.ToString();
		strTempText = strTempText + ":";
		strTempText = strTempText + iPrevSeconds.ToString();
		
		prevBestTime.Text = strTempText;
		
		strTempText = iEssenceCount.ToString();
		strTempText = strTempText + " of ";
		strTempText = strTempText + iEssenceTotal.ToString();
		
		levelEssences.Text = strTempText;
		
		// Previous-best counts are shown against the current level's totals.
		strTempText = iPrevEssence.ToString();
		strTempText = strTempText + " of ";
		strTempText = strTempText + iEssenceTotal.ToString();
		
		prevBestEssences.Text = strTempText;
		
		strTempText = iMoteCount.ToString();
		strTempText = strTempText + " of ";
		strTempText = strTempText + iMoteTotal.ToString();
		
		levelMotes.Text = strTempText;
		
		strTempText = iPrevMotes.ToString();
		strTempText = strTempText + " of ";
		strTempText = strTempText + iMoteTotal.ToString();
		
		prevBestMotes.Text = strTempText;
		
		// Lays out the labels again after their text changes.
		BroadcastMessage("OnLayoutChanged", theRoot);
	}
}
