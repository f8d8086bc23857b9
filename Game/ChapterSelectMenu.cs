/*
 * Chapter select screen for five worlds. On enable it slides in by moving the GUI camera down one
 * root pixel height, and a particle camera moves with it. It then shows which worlds are unlocked,
 * each world's essence and mote totals for the chosen difficulty, and per-level lock marks. Update
 * eases the slide. When the slide down ends it hides the menu behind; when the slide back up ends
 * it hides this menu. Releasing a button either opens level select for an unlocked world, starts
 * the slide back, or stores a new difficulty in PrefsDB and redraws the progress.
 */
using UnityEngine;

public class ChapterSelectMenu : MonoBehaviour {
	
	/// <summary>
	/// Indexed by world number minus one. SetProgressValues reads worlds 0 to 4 and levels 0 to 2
	/// of each, so it needs at least five worlds of three levels.
	/// </summary>
	public CreavuresWorld[] TheWorlds;
	
	public GameObject		backMenu;
	public GameObject		levelSelectMenu;
	public GameObject		previousBackground; // HACK
	
	public UIWidget		backButton;
	
	/// <summary>
	/// The starting value of the slide countdown. The countdown runs at fTimeScalar, which stays
	/// between fMinSpeed and 1, so a slide takes longer than this many seconds.
	/// </summary>
	public float		SlideDownTime = 1.0f;
	private float		fSlideTimer = 0.0f;
	private float		fStartCamY;
	private float		fEndCamY;
	private bool		bScrollDown = false;
	private float		fTimeScalar;
	private float		fMinSpeed = .05f;
	
	public UIWidget		floorChapterButton;
	public UIWidget		floorChapterLock;
	public UILabel		floorChapterText;
	
	public UIWidget		trunkChapterButton;
	public UIWidget		trunkChapterLock;
	public UILabel		trunkChapterText;
	
	public UIWidget		swampChapterButton;
	public UIWidget		swampChapterLock;
	public UILabel		swampChapterText;
	
	public UIWidget		caveChapterButton;
	public UIWidget		caveChapterLock;
	public UILabel		caveChapterText;
	
	public UIWidget		canopyChapterButton;
	public UIWidget		canopyChapterLock;
	public UILabel		canopyChapterText;
	
	public UIRoot		theRoot;
	public Camera		ParticleCam;
	public float		ParticleCamLerpPos = -500.0f;
	
	public UIWidget[]		EssenceProgressBars;
	public UILabel[]		EssenceProgressTexts;
	
	public UIWidget[]		MoteProgressBars;
	public UILabel[]		MoteProgressTexts;
	
	public UIWidget[]		floorUnlockedMarks;
	public UIWidget[]		floorLockedMarks;
	
	public UIWidget[]		trunkUnlockedMarks;
	public UIWidget[]		trunkLockedMarks;
	
	public UIWidget[]		swampUnlockedMarks;
	public UIWidget[]		swampLockedMarks;
	
	public UIWidget[]		caveUnlockedMarks;
	public UIWidget[]		caveLockedMarks;
	
	public UIWidget[]		canopyUnlockedMarks;
	public UIWidget[]		canopyLockedMarks;
	
	
	private Difficulty CurrentDifficulty;
	public UIWidget		EasyButton;
	public UIWidget		NormalButton;
	public UIWidget		HardButton;
	public Material		HardInactiveMaterial;
	public Material		NormalInactiveMaterial;
	public Material		EasyInactiveMaterial;
	public Material		HardActiveMaterial;
	public Material		NormalActiveMaterial;
	public Material		EasyActiveMaterial;
	
	// Use this for initialization
	void Start () {
		// The start height is captured once. The end is one screen lower: for example, a start of
		// 0 with PixelHeight 768 gives an end of -768.
		fStartCamY = theRoot.GUICamera.transform.localPosition.y;
		fEndCamY = fStartCamY - (theRoot.PixelHeight);
		BlankForeground.SetActive(false);
	}
	
	void Awake()
	{
	}
	
	void OnEnable()
	{
		// Starting at the minimum speed makes the slide begin slowly.
		fSlideTimer = SlideDownTime;
		bScrollDown = true;
		fTimeScalar = fMinSpeed;
		
		// Locked chapters get opaque black text. Unlocked chapters only have their lock icon
		// hidden.
		Color clrDisabled = new Color(0,0,0,1);
		
		if (IsWorldUnlocked(1))
		{
			floorChapterLock.gameObject.active = false;
		}
        else
        {
		    floorChapterText.TextColor = clrDisabled;
        }
			
		if (IsWorldUnlocked(2))
		{
			trunkChapterLock.gameObject.active = false;
		}
        else
        {
		    trunkChapterText.TextColor = clrDisabled;	
        }
			
		if (IsWorldUnlocked(3))
		{
			swampChapterLock.gameObject.active = false;
		}
        else
        {
		    swampChapterText.TextColor = clrDisabled;
        }
			
		if (IsWorldUnlocked(4))
		{
			caveChapterLock.gameObject.active = false;
		}
        else
        {
		    caveChapterText.TextColor = clrDisabled;
        }
			
		if (IsWorldUnlocked(5))
		{
			canopyChapterLock.gameObject.active = false;
		}
        else
        {
		    canopyChapterText.TextColor = clrDisabled;
        }
		
		
		// If the difficulty matches none of these three, the button materials are left unchanged.
		if( PrefsDB.GameDifficulty == Difficulty.Easy)
		{
			EasyButton.ActiveMaterial = EasyActiveMaterial;
			NormalButton.ActiveMaterial = NormalInactiveMaterial;
			HardButton.ActiveMaterial = HardInactiveMaterial;
		}
		else if( PrefsDB.GameDifficulty == Difficulty.Medium )
		{
			EasyButton.ActiveMaterial = EasyInactiveMaterial;
			NormalButton.ActiveMaterial = NormalActiveMaterial;
			HardButton.ActiveMaterial = HardInactiveMaterial;
		}
		else if( PrefsDB.GameDifficulty == Difficulty.Hard)
		{
			EasyButton.ActiveMaterial = EasyInactiveMaterial;
			NormalButton.ActiveMaterial = NormalInactiveMaterial;
			HardButton.ActiveMaterial = HardActiveMaterial;
		}
		
		

		
		// This must be set before SetProgressValues runs, because that method reads it.
		CurrentDifficulty = PrefsDB.GameDifficulty;
		SetProgressValues();
		BlankForeground.SetActive(false);
	}
	
	// Update is called once per frame
	void Update () {
		// A positive timer means a slide is in progress, in either direction.
		if ( fSlideTimer > 0.0f )
		{
			fSlideTimer -= Time.deltaTime * fTimeScalar;
			
			if ( fSlideTimer < 0.0f )
			{
				fSlideTimer = 0.0f;
				// Once the slide down finishes, the menu behind is hidden. Once the slide up
				// finishes, this menu hides itself.
				if ( bScrollDown )
				{
					backMenu.gameObject.SetActiveRecursively(false);
				}
				else
				{
					gameObject.SetActiveRecursively(false);
				}
			}
			
			// Runs from 1 to 0. The slide down therefore moves from fStartCamY to fEndCamY, and
			// the slide up moves back.
			float fLerpPos = fSlideTimer / SlideDownTime;
			
			if ( bScrollDown )
			{
				Vector3 vTempPos = theRoot.GUICamera.transform.localPosition;
				vTempPos.y = Mathf.Lerp(fEndCamY, fStartCamY, fLerpPos);
				theRoot.GUICamera.transform.localPosition = vTempPos;
				
				// The particle camera keeps x and z at zero and moves between 0 and
				// ParticleCamLerpPos in step with the GUI camera.
				vTempPos.x = 0.0f;
				vTempPos.z = 0.0f;
				vTempPos.y = Mathf.Lerp(ParticleCamLerpPos, 0.0f, fLerpPos);
				ParticleCam.transform.localPosition = vTempPos;
			}
			else
			{
				Vector3 vTempPos = theRoot.GUICamera.transform.localPosition;
				vTempPos.y = Mathf.Lerp(fStartCamY, fEndCamY, fLerpPos);
				theRoot.GUICamera.transform.localPosition = vTempPos;
				
				vTempPos.x = 0.0f;
				vTempPos.z = 0.0f;							
				vTempPos.y = Mathf.Lerp(0.0f, ParticleCamLerpPos, fLerpPos);
				ParticleCam.transform.localPosition = vTempPos;
			}
			
			// Same easing as the background wobble. For example, fLerpPos 0.5 gives full speed 1,
			// while 0 or 1 gives fMinSpeed 0.05.
			fTimeScalar = ((fLerpPos - .5f) * (fLerpPos - .5f)) * -4.0f + 1.0f;
			fTimeScalar = fMinSpeed + fTimeScalar * (1.0f - fMinSpeed);
		}
	}
	
	private void OnMouseButtonDownChild( UIWidget btn )
	{
	}
	
	private void OnMouseButtonChild( UIWidget btn )
	{
	}
	
	private void OnMouseButtonUpChild( UIWidget btn )
	{
		// While level select is open, releases reaching this menu are ignored.
		if (levelSelectMenu.active)
		{
			return;
		}

		// The previous menu and background are reactivated before the slide up, so they are
		// visible while the camera returns. Update hides this menu when the slide ends.
		if (backButton == btn)
		{
			backMenu.gameObject.SetActiveRecursively(true);
			backMenu.BroadcastMessage("OnLayoutChanged", theRoot);
			previousBackground.SetActiveRecursively( true );
			
			bScrollDown = false;
			fSlideTimer = SlideDownTime;
		}
		else if (floorChapterButton == btn && IsWorldUnlocked(1))
		{
			// The world number is stored in the static field before the level select menu is
			// activated and told to lay out. A locked chapter's button falls through to the
			// difficulty checks and does nothing.
			LevelSelectMenu.s_iWorldNumber = 1;
			levelSelectMenu.gameObject.SetActiveRecursively(true);
			levelSelectMenu.BroadcastMessage("OnLayoutChanged", theRoot);
		}
		else if (trunkChapterButton == btn && IsWorldUnlocked(2))
		{
			LevelSelectMenu.s_iWorldNumber = 2;
			levelSelectMenu.gameObject.SetActiveRecursively(true);
			levelSelectMenu.BroadcastMessage("OnLayoutChanged", theRoot);
		}
		else if (swampChapterButton == btn && IsWorldUnlocked(3))
		{
			LevelSelectMenu.s_iWorldNumber = 3;
			levelSelectMenu.gameObject.SetActiveRecursively(true);
			levelSelectMenu.BroadcastMessage("OnLayoutChanged", theRoot);
		}
		else if (caveChapterButton == btn && IsWorldUnlocked(4))
		{
			LevelSelectMenu.s_iWorldNumber = 4;
			levelSelectMenu.gameObject.SetActiveRecursively(true);
			levelSelectMenu.BroadcastMessage("OnLayoutChanged", theRoot);
		}
		else if (canopyChapterButton == btn && IsWorldUnlocked(5))
		{
			LevelSelectMenu.s_iWorldNumber = 5;
			levelSelectMenu.gameObject.SetActiveRecursively(true);
			levelSelectMenu.BroadcastMessage("OnLayoutChanged", theRoot);
		}
		else if( EasyButton == btn )
		{
			// Changing difficulty writes it to PrefsDB, swaps the button materials and redraws
			// progress for the new difficulty.
			PrefsDB.GameDifficulty = Difficulty.Easy;
			CurrentDifficulty = Difficulty.Easy;
			EasyButton.ActiveMaterial = EasyActiveMaterial;
			NormalButton.ActiveMaterial = NormalInactiveMaterial;
			HardButton.ActiveMaterial = HardInactiveMaterial;
			SetProgressValues();
		}
		else if( NormalButton == btn )
		{
			PrefsDB.GameDifficulty = Difficulty.Medium;
			CurrentDifficulty = Difficulty.Medium;
			EasyButton.ActiveMaterial = EasyInactiveMaterial;
			NormalButton.ActiveMaterial = NormalActiveMaterial;
			HardButton.ActiveMaterial = HardInactiveMaterial;
			SetProgressValues();
		}
		else if( HardButton == btn )
		{
			PrefsDB.GameDifficulty = Difficulty.Hard;
			CurrentDifficulty = Difficulty.Hard;
			EasyButton.ActiveMaterial = EasyInactiveMaterial;
			NormalButton.ActiveMaterial = NormalInactiveMaterial;
			HardButton.ActiveMaterial = HardActiveMaterial;
			SetProgressValues();
		}
	}
	
	/// <summary>
	/// World numbers start at 1: for example, world 3 reads index 2. A world past the end of the
	/// array, or a null entry, counts as locked.
	/// </summary>
	private bool IsWorldUnlocked(int worldNumber)
	{
		int iWorldIndex = worldNumber - 1;
		return (TheWorlds.Length > iWorldIndex && TheWorlds[iWorldIndex] != null && TheWorlds[iWorldIndex].Unlocked);
	}
	
	/// <summary>
	/// For each world, sums the collected and total counts over its three levels. Each bar's x
	/// scale is set to collected divided by total, and its label reads, for example, "6 of 24" with
	/// a scale of 0.25.
	/// </summary>
	private void SetProgressValues()
	{
		string strTempText;
		for(int index = 0; index < 5; ++index)
		{
			float fBarPercent;
			int iEssenceCollected = 	PrefsDB.GetCollectedLevelEssences(CurrentDifficulty,TheWorlds[index].Levels[0] ) +
									   	PrefsDB.GetCollectedLevelEssences(CurrentDifficulty,TheWorlds[index].Levels[1] ) +
									   	PrefsDB.GetCollectedLevelEssences(CurrentDifficulty,TheWorlds[index].Levels[2] );
			
			int iMoteCollected = 		PrefsDB.GetCollectedLevelMotes(CurrentDifficulty,TheWorlds[index].Levels[0] ) +
								   		PrefsDB.GetCollectedLevelMotes(CurrentDifficulty,TheWorlds[index].Levels[1] ) +
								   		PrefsDB.GetCollectedLevelMotes(CurrentDifficulty,TheWorlds[index].Levels[2] );
			
			
			int iTotalEssenceCollected =	TheWorlds[index].Levels[0].TotalEssenceCount +
												TheWorlds[index].Levels[1].TotalEssenceCount +
												TheWorlds[index].Levels[2].TotalEssenceCount;	
			
			int iTotalMotesCollected = 		TheWorlds[index].Levels[0].TotalMoteCount +
												TheWorlds[index].Levels[1].TotalMoteCount +
												TheWorlds[index].Levels[2].TotalMoteCount;
			
			
			
			fBarPercent = (float)iEssenceCollected / (float)iTotalEssenceCollected;
			Vector2 vScale = EssenceProgressBars[index].Scale;
			vScale.x = fBarPercent;
			EssenceProgressBars[index].Scale = vScale;	
			
			strTempText = iEssenceCollected.ToString();
			strTempText = strTempText + " of ";
			strTempText = strTempText + iTotalEssenceCollected.ToString();
			
			EssenceProgressTexts[index].Text = strTempText;
			
			fBarPercent = (float)iMoteCollected / (float)iTotalMotesCollected;
			vScale = MoteProgressBars[index].Scale;
			vScale.x = fBarPercent;
			MoteProgressBars[index].Scale = vScale;	
			
			
			strTempText = iMoteCollected.ToString();
			strTempText = strTempText + " of ";
			strTempText = strTempText + iTotalMotesCollected.ToString();
			
			MoteProgressTexts[index].Text = strTempText;
		} // end for each
		
		// floor
		for( int i = 0; i < 3; ++i)
		{
			floorUnlockedMarks[i].gameObject.active = PrefsDB.GetLevelUnlocked(  TheWorlds[0].Levels[i] );
			floorLockedMarks[i].gameObject.active = !PrefsDB.GetLevelUnlocked(  TheWorlds[0].Levels[i] );
		}
		
		// Trunk
		for( int i = 0; i < 3; ++i)
		{
			trunkUnlockedMarks[i].gameObject.active = PrefsDB.GetLevelUnlocked(  TheWorlds[1].Levels[i] );
			trunkLockedMarks[i].gameObject.active = !PrefsDB.GetLevelUnlocked(  TheWorlds[1].Levels[i] );
		}
		
		for( int i = 0; i < 3; ++i)
		{
			swampUnlockedMarks[i].gameObject.active = PrefsDB.GetLevelUnlocked(  TheWorlds[2].Levels[i] );
			swampLockedMarks[i].gameObject.active = !PrefsDB.GetLevelUnlocked(  TheWorlds[2].Levels[i] );
		}
		
		for( int i = 0; i < 3; ++i)
		{
			caveUnlockedMarks[i].gameObject.active = PrefsDB.GetLevelUnlocked(  TheWorlds[3].Levels[i] );
			caveLockedMarks[i].gameObject.active = !PrefsDB.GetLevelUnlocked(  TheWorlds[3].Levels[i] );
		}
		
		for( int i = 0; i < 3; ++i)
		{
			canopyUnlockedMarks[i].gameObject.active = PrefsDB.GetLevelUnlocked(  TheWorlds[4].Levels[i] );
			canopyLockedMarks[i].gameObject.active = !PrefsDB.GetLevelUnlocked(  TheWorlds[4].Levels[i] );
		}
		
		// Sends OnLayoutChanged with the root to this object and its children after the scales and
		// texts change.
		BroadcastMessage("OnLayoutChanged", theRoot);
	
	}
	
	/// <summary>
	/// Serializable, so a world's levels can be set in the inspector. A world counts as unlocked
	/// when any of its levels is unlocked in PrefsDB. An empty level list counts as locked.
	/// </summary>
	[System.Serializable]
	public class CreavuresWorld
	{
		public CreavuresLevel[] Levels;
		
		public bool Unlocked
		{
			get
			{
				bool bReturn = false;
				for (int index = 0; index < Levels.Length; ++index)
				{
					if (PrefsDB.GetLevelUnlocked(Levels[index]))
					{
						bReturn = true;
						break;
					}
				}
				
				return bReturn;
			}
		}
	}
}
