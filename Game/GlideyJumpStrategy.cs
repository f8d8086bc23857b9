/*
 * Jump state for the glidey character that switches to gliding when jump is released and then held
 * again during the same jump, provided the glide speed check passes.
 */
using UnityEngine;

public class GlideyJumpStrategy : JumpLogicStrategy<GlideyCharacterControl>
{
    public static readonly GlideyJumpStrategy Instance = new GlideyJumpStrategy();

    protected GlideyJumpStrategy()
    {
    }

    public override void Enter(GlideyCharacterControl context)
    {
        base.Enter(context);
        // Cleared so the held press that started the jump cannot immediately begin a glide.
        context.readyToGlide = false;
    }

    public override void ParseInput(GlideyCharacterControl context)
    {
        // Once jump is seen released, any later frame with it held counts as a new press.
        if (!context.inputDriver.GetButton(GameInput.Action.Jump))
        {
            context.readyToGlide = true;
        }

        if(context.readyToGlide && context.inputDriver.GetButton(GameInput.Action.Jump) && GlideLogicStrategy.Instance.CanTransition(context))
        {
        	context.logicStrategy = GlideLogicStrategy.Instance;
        }
        
        base.ParseInput(context);
    }
}
