/*
 * Drives the glide state for the glidey character. On entry it clears downward motion, and each
 * input pass it advances a glide timer. It also replaces normal gravity with a curve sampled at
 * that timer. Gliding hands control to the context's fall strategy once jump is released and then
 * held again, or once the timer passes the curve's last key.
 */
using UnityEngine;

public class GlideLogicStrategy : FallLogicStrategy<GlideyCharacterControl>
{
    public static readonly GlideLogicStrategy Instance = new GlideLogicStrategy();

    protected GlideLogicStrategy()
    {
    }

    public override MState stateFlags
    {
        get
        {
            return MState.Glide;
        }
    }

    public override void Enter(GlideyCharacterControl context)
    {
        base.Enter(context);
        // After the character has been grounded since its previous glide, vertical force and the
        // glide timer restart from zero. A glide resumed in mid-air keeps its timer, so the curve
        // continues where it left off.
        if (context.groundedSinceLastGlide)
        {
            context.verticalForce = 0f;
            context.glideCounter = 0f;
        }
        // Downward velocity is cancelled so a glide never starts by dropping, while any upward
        // force is kept.
        if (context.verticalForce < 0f)
        {
            context.verticalForce = 0f;
        }
        context.groundedSinceLastGlide = false;
        context.animationStrategy = GlideAnimationStrategy.Instance;
        context.jumpUpInGlide = false;
        context.soundManager.Play(SoundType.Glide);
    }

    public override bool CanTransition(GlideyCharacterControl context)
    {
        // Gliding may start only while horizontal speed exceeds glideVelocity; the glidey jump and
        // fall strategies check this before switching here.
        return context.absoluteHorizontalVelocity > context.glideVelocity;
    }

    public override void ParseInput(GlideyCharacterControl context)
    {
        context.glideCounter += Time.deltaTime;
        // Latches true on the first pass where jump is seen up and stays true for the rest of this
        // glide; Enter clears it.
        context.jumpUpInGlide = (context.jumpUpInGlide || !context.inputDriver.GetButton(GameInput.Action.Jump));
    }

    public override void ApplyGravity(GlideyCharacterControl context, float amount)
    {
        AnimationCurve animationCurve = context.glideCurve.animationCurve;
        // Exits on a fresh hold of jump (released earlier in this glide) or when the timer passes
        // the final key time. For example, with keys ending at 2.0 the glide ends on the first
        // frame the timer exceeds 2.0.
        if (context.jumpUpInGlide && context.inputDriver.GetButton(GameInput.Action.Jump) || context.glideCounter > animationCurve.keys[animationCurve.length - 1].time)
        {
            context.logicStrategy = context.fallStrategy;
        }
        else
        {
            // Per-frame pull is the curve value at the timer times the type's gravity, the fixed
            // -28 scale and the frame time, so a curve value of 0 adds no pull that frame.
            float amount2 = animationCurve.Evaluate(context.glideCounter) * context.typeData.gravity * -28f * Time.deltaTime;
            base.ApplyGravity(context, amount2);
        }
    }
}
