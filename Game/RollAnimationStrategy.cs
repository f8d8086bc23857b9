/*
 * Rolling animation: Enter starts RollyRoll at speed 0 and records the facing as +1 or -1, and
 * DoAnimation then sets the roll speed from velocity relative to that facing.
 */
using UnityEngine;

public class RollAnimationStrategy: PlayerAnimationStrategy<RollyCharacterControl>
{
  protected RollAnimationStrategy()
  {
  }
  
  public static readonly RollAnimationStrategy Instance = new RollAnimationStrategy();

  public override void Enter(RollyCharacterControl context)
  {
    base.Enter(context);
    context.animations.PlayAnimation(AnimType.Attack);
    context.animations.SetAnimationSpeed(AnimType.RollyRoll, 0);
    context.animations.BlendAnimation(AnimType.RollyRoll, 1, 2);
    context.facingModifier = context.facingForward ? 1 : -1;
  }

  public override void DoAnimation(RollyCharacterControl context)
  {
    var directionalSpeed = context.horizontalVelocity * context.facingModifier;
    var unmodifiedRunSpeed = context.typeData.runSpeed * context.rollSpeedFactor;
    // E.g. velocity -4 with facingModifier -1, runSpeed 8 and rollSpeedFactor 1 gives speed 0.5;
    // rolling against the entry facing gives a negative speed, which plays the clip backward.
    var speed = directionalSpeed / unmodifiedRunSpeed;
    context.animations.SetAnimationSpeed(AnimType.RollyRoll, speed);
  }

  public override bool SupportsTurning
  {
    get
    {
      return false;
    }
  }
}
