/*
 * Plays a flipbook from a sprite sheet of columns × rows equal cells by moving the main texture
 * offset of a per-object material copy at frameRate. Start must run first: it makes that copy,
 * which MaterialColor reads, and derives the cell sizes. Update steps across each row and then
 * down, and stops after frameCount frames unless looping. On stopping it calls the
 * OnSequenceFinished hook and can destroy the object; OnDestroy frees the copy.
 */
using UnityEngine;

public class SpriteSequence : MuseBehaviour
{
	[SerializeField]
	public bool shouldLoop = false;
	[SerializeField]
	public bool randomStartFrame = false;
	
	[SerializeField]
	public bool destoryOnceFinished = false;
	
	[SerializeField]
	public float frameRate = 30f;
	[SerializeField]
	public float frameCount = 16;
	[SerializeField]
	public int columns = 4;
	[SerializeField]
	public int rows = 4;
	[SerializeField]
	public bool matchCameraRotation = true;
	
	protected bool finished = false;
	protected float totalRunTime = 0;
	
	private int currentColumn = 0;
	private int currentRow = 0;
	private int framesPlayed = 0;
	
	private float timer = 0;
	
	private float columnOffset;
	private float rowOffset;
	
	private float yMax;
	private float frequency;	
	
	private Material materialInstance;
	
	public Color MaterialColor
	{
		get
		{
			return materialInstance.color;
		}
		set
		{
			materialInstance.color = value;
		}
	}
	
	public Material MaterialInstance 
	{
		get
		{
			return materialInstance;	
		}
	}
	
	protected virtual void Start()
	{
		InstantiateMaterial();
		
		finished = false;
		totalRunTime = 0;
		currentColumn = 0;
		currentRow = 0;
		framesPlayed = 0;
		timer = 0;
		
		if (randomStartFrame)
		{
			currentColumn = Random.Range(0, columns);
			currentRow = Random.Range(0, rows);
		}
		
		columnOffset = 1f/columns;
		rowOffset = 1f/rows;
		
		// Offsets count from the bottom of the texture, so row 0 is placed at the top: with 4 rows
		// the rows map to v offsets 0.75, 0.5, 0.25 and 0.
		this.yMax = ((rows - 1) * rowOffset);
		
		this.frequency = 1f / frameRate;
	}
	
	protected virtual void OnWillRenderObject()
	{
		if (matchCameraRotation && cachedRenderer.isVisible) {
			rotation = Camera.current.transform.rotation;
		}
	}
	
	protected virtual void Update()
	{
		float dt = Time.deltaTime;
		
		totalRunTime += dt;
		timer += dt;
		
		if (timer > frequency && !finished)
		{
			// Resetting to zero drops any overshoot, so frames stay at least one frequency apart
			// and the real rate can fall slightly below frameRate.
			timer = 0;
			
			MaterialInstance.SetTextureOffset (
				"_MainTex",
				new Vector2(currentColumn * columnOffset, yMax - currentRow * rowOffset));
			
			framesPlayed++;
			
			currentColumn ++;
			if (currentColumn > (columns - 1))
			{
				currentColumn = 0;
				currentRow ++;
				
				if (currentRow > (rows - 1))
					currentRow = 0;
			}
			
			finished = (framesPlayed >= frameCount && !shouldLoop);
			if (finished) {
				OnSequenceFinished();
				
				if (destoryOnceFinished) Destroy (this.gameObject);
			}
		}
	}
	
	protected virtual void OnSequenceFinished()
	{
		
	}

	protected virtual void OnDestroy()
	{
		if ( materialInstance != null ) {
			Destroy( materialInstance );
			materialInstance = null;
		}
	}

	private void InstantiateMaterial ( ) {
		if ( materialInstance != null ) {
			DestroyImmediate( materialInstance );
		}
		
		materialInstance = new Material( cachedRenderer.sharedMaterial );
		materialInstance.hideFlags = HideFlags.HideAndDontSave;
		cachedRenderer.material = materialInstance;
	}
}
