/*
 * The rolling player character. It supplies Rolly-specific fall and grounded strategies alongside
 * generic ones. A roll starts when ParseRollTransition wraps the current logic strategy in a
 * RollDecorator, and damage is ignored while in the Roll state. Roll-hit sounds are spread over
 * four audio sources so that several can overlap.
 */
using UnityEngine;
public class RollyCharacterControl : PlayerCharacterControl
{
	[SerializeField]
	private AudioSource src1;
	[SerializeField]
	private AudioSource src2;
	[SerializeField]
	private AudioSource src3;
	[SerializeField]
	private AudioSource src4;
	[SerializeField]
	private AudioClip[] rollHits;
	[SerializeField]
	public float attackVelocity = 1.5f;
	[SerializeField]
	public float rollSpeedFactor = 1.3f;
	public override IPlayerLogicStrategy climbStrategy
	{
		get
		{
			return ClimbLogicStrategy<RollyCharacterControl>.Instance;
		}
	}

	public override IPlayerLogicStrategy fallStrategy
	{
		get
		{
			return RollyFallStrategy.Instance;
		}
	}

	public override IPlayerLogicStrategy groundedStrategy
	{
		get
		{
			return RollyGroundedStrategy.Instance;
		}
	}

	public override IPlayerLogicStrategy jumpStrategy
	{
		get
		{
			return JumpLogicStrategy<RollyCharacterControl>.Instance;
		}
	}

	public override IPlayerLogicStrategy platformStrategy
	{
		get
		{
			return PlatformLogicStrategy<RollyCharacterControl>.Instance;
		}
	}

	public override IPlayerLogicStrategy ledgeStrategy
	{
		get
		{
			return LedgeLogicStrategy<RollyCharacterControl>.Instance;
		}
	}

	public override IPlayerLogicStrategy vineStrategy
	{
		get
		{
			return VineLogicStrategy<RollyCharacterControl>.Instance;
		}
	}

	public override IPlayerLogicStrategy checkpointObjectionStrategy
	{
		get
		{
			return CheckpointObjectionStrategy<RollyCharacterControl>.Instance;
		}
	}

	public override IPlayerLogicStrategy scriptedSequenceStrategy
	{
		get
		{
			return ScriptedSequenceStrategy<RollyCharacterControl>.Instance;
		}
	}

	public float facingModifier
	{
		get;
		set;
	}

	/// <summary>
	/// Rolling makes the character immune to damage.
	/// </summary>
	public override bool ShouldTakeDamage
	{
		get
		{
			return !this.playerLogicStrategy.IsState(MState.Roll);
		}
	}

	/// <summary>
	/// Needs a Special press detected in the fixed step, plus permission from RollDecorator. The
	/// current strategy is wrapped rather than replaced, and the return value tells the caller
	/// whether a roll began.
	/// </summary>
	public bool ParseRollTransition()
	{
		bool flag = this.inputDriver.GetButtonDownFixed(GameInput.Action.Special) && RollDecorator.StaticCanTransition(this);
		if (flag)
		{
			this.SetExternalLogicStrategy(new RollDecorator(this.playerLogicStrategy));
		}
		return flag;
	}

	/// <summary>
	/// Plays only while grounded and when clips exist. It takes the first idle source in order and
	/// gives it a random clip. If all four sources are playing, the hit is skipped.
	/// </summary>
	public void PlayRollHit()
	{
		if (this.InState(MState.Grounded) && this.rollHits != null && this.rollHits.Length > 0)
		{
			if (this.src1 != null && !this.src1.isPlaying)
			{
				this.src1.clip = this.rollHits[Random.Range(0, this.rollHits.Length)];
				this.src1.Play();
				return;
			}
			if (this.src2 != null && !this.src2.isPlaying)
			{
				this.src2.clip = this.rollHits[Random.Range(0, this.rollHits.Length)];
				this.src2.Play();
				return;
			}
			if (this.src3 != null && !this.src3.isPlaying)
			{
				this.src3.clip = this.rollHits[Random.Range(0, this.rollHits.Length)];
				this.src3.Play();
				return;
			}
			if (this.src4 != null && !this.src4.isPlaying)
			{
				this.src4.clip = this.rollHits[Random.Range(0, this.rollHits.Length)];
				this.src4.Play();
			}
		}
	}
}
