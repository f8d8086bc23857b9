/*
 * A pickup that restores the first player who touches it and counts toward the scene's essence
 * totals.
 */
using UnityEngine;

public class EssenceBlob : InterObject
{
	public int essenceId;
	public int essenceQuantity;
	public EssenceSequence es; //essence sequence

    private bool collected = false;
	
	protected void Awake()
	{
		LevelManager.RegisterEssenceBlob(this);
	}
	
	private Material myMaterial;
	private float invOriginalFade;
	private float fade = 1.5f;
	
    protected virtual void Start() 
	{
		// Only the first MeshRenderer found among the children is used; without one, myMaterial
		// stays null.
		MeshRenderer mr = GetComponentInChildren(typeof(MeshRenderer)) as MeshRenderer;
		if(mr != null)
		{
			myMaterial = mr.material;
		}
		// With the default fade of 1.5, invOriginalFade is about 0.667.
		invOriginalFade = 1f/fade;
		// Add 1 to total essence count in the scene
		if(EssenceAndMoteCounter.Instance)EssenceAndMoteCounter.Instance.TotalEssence++;
	}
	
	protected override void Enter(InterObject inter)
	{
		base.Enter(inter);
        InterPlayer player = inter as InterPlayer;
		// The collected flag makes collection happen once: later entries, or entries by
		// non-players, do nothing.
		if(!collected && player != null)
		{
            player.RestoreHealth();
            es.OnCollect(inter.cachedTransform);
			collected = true;
			EssenceAndMoteCounter.Instance.IncrementEssenceCount();
		}
	}
}
