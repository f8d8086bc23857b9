/// <summary>
/// The playable creatures, in the order CreavuresLevel lists them and InterPlayer indexes its creature objects.
/// </summary>
public enum Creavure
{
	Bitey,
	Pokey,
	Zappy,
	Rolly,
	Glidey
}
