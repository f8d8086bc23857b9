/*
 * A trigger that asks the level manager to respawn characters whenever a player enters or stays
 * inside it while it is enabled.
 */
using UnityEngine;

public class InterRespawn : InterObjectStay {

    public bool animateRespawn = true;
    protected override void Enter( InterObject inter )
	{
		Evaluate(inter);
	}
	
	protected override void Stay( InterObject inter )
	{
		Evaluate(inter);
	}
	
	private void Evaluate( InterObject inter )
	{
		InterPlayer player = inter as InterPlayer;
		if(player != null)
		{
            LevelManager.Instance.RespawnCharacters(animateRespawn, player);
		}
	}

    /// <summary>
    /// A disabled component receives no Enter or Stay calls, because InterObject checks enabled on
    /// every trigger.
    /// </summary>
    public void Activate()
    {
        enabled = true;
    }

    public void Deactivate()
    {
        enabled = false;
    }
}
