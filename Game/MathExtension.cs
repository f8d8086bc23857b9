/// <summary>
/// Smoothing helpers.
/// </summary>
public static class MathExtension
{
	/// <summary>
	/// Critically damped smoothing of from toward to over about smoothTime seconds; velocity
	/// carries the rate of change from one call to the next.
	/// </summary>
	public static float SmoothCD(float from, float to, ref float velocity, float smoothTime, float deltaTime)
	{
		float omega = 2f / smoothTime;
		float x = omega * deltaTime;
		float exp = 1f / (1f + x + 0.48f * x * x + 0.235f * x * x * x);
		float change = from - to;
		float temp = (velocity + omega * change) * deltaTime;
		velocity = (velocity - omega * temp) * exp;
		return to + (change + temp) * exp;
	}
}
