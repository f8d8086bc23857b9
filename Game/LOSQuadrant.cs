/// <summary>
/// A sentry's 90 degree sectors of view, in the order its angle grows; the value times 90 is the
/// sector's lower angle, so Quadrant2 is 0 to 90 degrees, where both sentries start scanning.
/// </summary>
public enum LOSQuadrant
{
	Quadrant2,
	Quadrant3,
	Quadrant4,
	Quadrant1
}
