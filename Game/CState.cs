/// <summary>
/// The conditions an object puts a creature in. From 1 on, each value is the slot (value - 1) of
/// the creature's CreavureStateManager states, so the states are listed in this order.
/// </summary>
public enum CState
{
	Null = 0,
	EBite,
	ECheckpoint,
	EClimb,
	EDeepWater,
	EForce,
	ELedge,
	EMud,
	EShallowWater,
	ESlippery,
	EVine,
	Slippery,
	Sticky,
	Stunned
}
