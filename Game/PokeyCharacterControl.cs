/*
 * The spiky player character. It supplies Pokey-specific strategy singletons and spike-climbing
 * state, and fires a spread of spike projectiles when it attacks. DoAttack spawns one spike per
 * spawn point, each aimed by interpolating between two reference rotations and launched along its
 * up axis at shotForce. Hand grab transforms are kept in handedness order so that climb logic can
 * look up the hand currently in use.
 */
using System;
using UnityEngine;
public class PokeyCharacterControl : PlayerCharacterControl
{
	public GameObject attackSpikePrefab;
	public Transform referenceTransform1;
	public Transform referenceTransform2;
	public Transform[] spawnPoints;
	public float shotForce = 10f;
	public GameObject climbSpikePrefab;
	public Transform leftHandSpikeGrab;
	public Transform rightHandSpikeGrab;

	/// <summary>
	/// Built in Start in left-then-right order, matching the 0 and 1 handedness indices used by
	/// GetTransformForHand.
	/// </summary>
	private Transform[] handRefs;

	public GameObject instantiatedClimbSpike
	{
		get;
		set;
	}

	public GameObject initialClimbSpike
	{
		get;
		set;
	}

	public bool atSpikesBottom
	{
		get;
		set;
	}

	public bool pokeyNativeClimb
	{
		get;
		set;
	}

	public bool wallRehit
	{
		get;
		set;
	}

	public bool hasPlayedSpikeSound
	{
		get;
		set;
	}

	public Vector3 initialClimbPoint
	{
		get;
		set;
	}

	public bool hasClimbed
	{
		get;
		set;
	}

	public override IPlayerLogicStrategy climbStrategy
	{
		get
		{
			return PokeyClimbStrategy.Instance;
		}
	}

	public override IPlayerLogicStrategy fallStrategy
	{
		get
		{
			return FallLogicStrategy<PokeyCharacterControl>.Instance;
		}
	}

	public override IPlayerLogicStrategy groundedStrategy
	{
		get
		{
			return GroundedLogicStrategy<PokeyCharacterControl>.Instance;
		}
	}

	public override IPlayerLogicStrategy jumpStrategy
	{
		get
		{
			return JumpLogicStrategy<PokeyCharacterControl>.Instance;
		}
	}

	public override IPlayerLogicStrategy platformStrategy
	{
		get
		{
			return PlatformLogicStrategy<PokeyCharacterControl>.Instance;
		}
	}

	public override IPlayerLogicStrategy ledgeStrategy
	{
		get
		{
			return LedgeLogicStrategy<PokeyCharacterControl>.Instance;
		}
	}

	public override IPlayerLogicStrategy vineStrategy
	{
		get
		{
			return VineLogicStrategy<PokeyCharacterControl>.Instance;
		}
	}

	public override IPlayerLogicStrategy checkpointObjectionStrategy
	{
		get
		{
			return CheckpointObjectionStrategy<PokeyCharacterControl>.Instance;
		}
	}

	public override IPlayerLogicStrategy scriptedSequenceStrategy
	{
		get
		{
			return ScriptedSequenceStrategy<PokeyCharacterControl>.Instance;
		}
	}

	protected override void Start()
	{
		base.Start();
		this.handRefs = new Transform[]
		{
			this.leftHandSpikeGrab,
			this.rightHandSpikeGrab
		};
		// Climbing starts on the left hand.
		this.currentSpikeHandedness = Handedness.Left;
	}

	/// <summary>
	/// Spikes are launched along their own up axis, which CreateSpike sets from the interpolated
	/// rotation.
	/// </summary>
	public override void DoAttack()
	{
		base.DoAttack();
		int i = 0;
		int spawnCount = this.spawnPoints.Length;
		while (i < spawnCount)
		{
			GameObject spike = this.CreateSpike(i);
			spike.GetComponent<Rigidbody>().velocity = spike.transform.up * this.shotForce;
			i++;
		}
	}

	public Transform GetTransformForHand()
	{
		return this.GetTransformForHand(this.currentSpikeHandedness);
	}

	public Transform GetTransformForHand(Handedness handedness)
	{
		return this.handRefs[(int)handedness];
	}

	/// <summary>
	/// The blend factor is (idx + 1) / count. With three spawn points it is 1/3, 2/3 and 1, so the
	/// last spike matches referenceTransform2 exactly and none matches referenceTransform1. The
	/// InterAttack in the spike's children is given this player as its owner.
	/// </summary>
	private GameObject CreateSpike(int idx)
	{
		float t = (float)(idx + 1) / (float)this.spawnPoints.Length;
		Vector3 position = this.spawnPoints[idx].position;
		Quaternion rotation = Quaternion.Slerp(this.referenceTransform1.rotation, this.referenceTransform2.rotation, t);
		GameObject gameObject = UnityEngine.Object.Instantiate(this.attackSpikePrefab, position, rotation) as GameObject;
		InterAttack componentInChildren = gameObject.GetComponentInChildren<InterAttack>();
		componentInChildren.player = this.playerObject;
		return gameObject;
	}

	/// <summary>
	/// Draws the active spike's box in translucent blue and the next spike's in green, each sized
	/// by its box collider scaled by lossyScale.
	/// </summary>
	protected override void OnDrawGizmos()
	{
		base.OnDrawGizmos();
		if (this.activeSpike != null)
		{
			Gizmos.color = new Color(0f, 0f, 1f, 0.3f);
			Gizmos.DrawCube(this.activeSpike.position, Vector3.Scale(this.lossyScale, this.activeSpike.boxCollider.size));
		}
		if (this.nextSpike != null)
		{
			Gizmos.color = new Color(0f, 1f, 0f, 0.3f);
			Gizmos.DrawCube(this.nextSpike.position, Vector3.Scale(this.lossyScale, this.nextSpike.boxCollider.size));
		}
	}
}
