/// <summary>
/// The movement states a player's logic strategy stands for, one bit each; a decorator adds its
/// bit to its inner strategy's.
/// </summary>
[System.Flags]
public enum MState
{
	None = 0,
	Fall = 1,
	Jump = 2,
	Glide = 4,
	Grounded = 8,
	Platform = 16,
	Ledge = 32,
	Vine = 64,
	Climb = 128,
	Bite = 256,
	Roll = 512,
	Coupled = 1024,
	Animation = 2048,
	Grabbed = 8192
}
