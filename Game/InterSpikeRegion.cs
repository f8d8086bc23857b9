using UnityEngine;

/// <summary>
/// A stretch of wall (its box collider) that holds spikes in slots one climb step (0.9) apart,
/// counted from its bottom. Spikes placed under it in the scene are taken in at Awake; others are
/// registered as they are planted.
/// </summary>
public class InterSpikeRegion : InterObject
{
	public const float SLOT_HEIGHT = 0.9f;

	/// <summary>The wall is on the creature's left (it faces toward -z to climb).</summary>
	public bool leftWall;

	/// <summary>The wall's body; touching it lets Pokey start a climb with spikes of its own.</summary>
	public Rigidbody climbRigidbody;

	private InterWallSpike[] slots;

	public override bool Act(InterObject inter)
	{
		return true;
	}

	public override CState GetPlayerState()
	{
		return CState.EClimb;
	}

	public float BottomY
	{
		get { return position.y + (boxCollider.center.y - boxCollider.size.y * 0.5f) * lossyScale.y; }
	}

	public float TopY
	{
		get { return position.y + (boxCollider.center.y + boxCollider.size.y * 0.5f) * lossyScale.y; }
	}

	public int SlotCount
	{
		get { return System.Math.Max(0, (int)((TopY - BottomY) / SLOT_HEIGHT) + 1); }
	}

	public int SpikeCount
	{
		get
		{
			int count = 0;
			foreach (InterWallSpike s in Slots)
			{
				if (s != null) count++;
			}
			return count;
		}
	}

	public bool HasSpikes
	{
		get { return SpikeCount > 0; }
	}

	public InterWallSpike this[int slot]
	{
		get { return slot >= 0 && slot < Slots.Length ? Slots[slot] : null; }
	}

	/// <summary>
	/// The slot at the position's height (rounded to the nearest slot), or -1 outside the region.
	/// </summary>
	public int GetSlotForPosition(Vector3 p)
	{
		int slot = (int)System.Math.Round((p.y - BottomY) / SLOT_HEIGHT);
		return slot >= 0 && slot < SlotCount ? slot : -1;
	}

	/// <summary>
	/// The position moved to the height of the nearest slot inside the region.
	/// </summary>
	public Vector3 ClosestSlottedPosition(Vector3 p)
	{
		int slot = (int)System.Math.Round((p.y - BottomY) / SLOT_HEIGHT);
		p.y = BottomY + Mathf.Clamp(slot, 0, SlotCount - 1) * SLOT_HEIGHT;
		return p;
	}

	public InterWallSpike NextSpike(InterWallSpike spike)
	{
		return spike == null ? null : this[GetSlotForPosition(spike.position) + 1];
	}

	public InterWallSpike PreviousSpike(InterWallSpike spike)
	{
		int slot = spike == null ? -1 : GetSlotForPosition(spike.position);
		return slot > 0 ? this[slot - 1] : null;
	}

	/// <summary>
	/// Takes the spike into the slot at its height; a spike outside the region is not planted.
	/// </summary>
	public InterWallSpike RegisterSpike(InterWallSpike spike)
	{
		int slot = GetSlotForPosition(spike.position);
		if (slot != -1)
		{
			Slots[slot] = spike;
			spike.Plant(this);
		}
		return spike;
	}

	private InterWallSpike[] Slots
	{
		get
		{
			if (slots == null || slots.Length != SlotCount)
			{
				slots = new InterWallSpike[SlotCount];
			}
			return slots;
		}
	}

	protected override void Awake()
	{
		base.Awake();
		foreach (InterWallSpike spike in GetComponentsInChildren<InterWallSpike>())
		{
			RegisterSpike(spike);
		}
	}
}
