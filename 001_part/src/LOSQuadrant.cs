/// <summary>
/// A sentry's 90 degree sectors of view; the value times 90 is the sector's lower angle.
/// </summary>
public enum LOSQuadrant
{
	Quadrant1,
	Quadrant2,
	Quadrant3,
	Quadrant4
}
