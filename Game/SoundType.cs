/// <summary>
/// The character sounds; the value is the slot in CharacterSoundManager's clips. The spike-climb
/// sounds come in pairs indexed by Handedness (left, right).
/// </summary>
public enum SoundType
{
	Jump = 0,
	Grab = 1,
	PullUp = 2,
	LedgePullUp = 3,
	Hit = 4,
	Celebrate = 5,
	Dance = 6,
	Attack = 7,
	AttackNoise = 8,
	SpikeClimbLeft = 9,
	SpikeClimbRight = 10,
	BiteFruit = 11,
	Glide = 12,
	RollUp = 13,
	UnRoll = 14,
	FirstSpike = 15,
	SpikeGruntLeft = 19,
	SpikeGruntRight = 20
}
