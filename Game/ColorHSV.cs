/*
 * Converts colours between RGB and HSV, each channel 0..1. The cast from Color takes hue from
 * whichever channel is largest, and the cast back splits hue into six sectors. Alpha carries
 * through unchanged.
 */
using UnityEngine;

/// <summary>
/// A colour as hue, saturation and value (each 0..1) with alpha; converts to and from Color.
/// </summary>
public struct ColorHSV
{
	public float h;
	public float s;
	public float v;
	public float a;

	public ColorHSV(float h, float s, float v)
	{
		this.h = h;
		this.s = s;
		this.v = v;
		a = 1f;
	}

	public static explicit operator ColorHSV(Color c)
	{
		float max = Mathf.Max(c.r, Mathf.Max(c.g, c.b));
		float min = Mathf.Min(c.r, Mathf.Min(c.g, c.b));
		float d = max - min;
		float h = 0f;
		if (d > 0f)
		{
			if (max == c.r) h = (c.g - c.b) / d;
			else if (max == c.g) h = 2f + (c.b - c.r) / d;
			else h = 4f + (c.r - c.g) / d;
			// Hue is counted in sixths here, so pure blue gives 4, which becomes 0.667.
			h = Mathf.Repeat(h / 6f, 1f);
		}
		ColorHSV hsv = new ColorHSV(h, max > 0f ? d / max : 0f, max);
		hsv.a = c.a;
		return hsv;
	}

	public static explicit operator Color(ColorHSV c)
	{
		float h6 = Mathf.Repeat(c.h, 1f) * 6f;
		// For example, h=0.5 gives h6=3, which is sector 3 with f=0, so q=v and the colour is cyan
		// (p,v,v).
		int sector = (int)h6 % 6;
		float f = h6 - (int)h6;
		float p = c.v * (1f - c.s), q = c.v * (1f - c.s * f), t = c.v * (1f - c.s * (1f - f));
		switch (sector)
		{
			case 0: return new Color(c.v, t, p, c.a);
			case 1: return new Color(q, c.v, p, c.a);
			case 2: return new Color(p, c.v, t, c.a);
			case 3: return new Color(p, q, c.v, c.a);
			case 4: return new Color(t, p, c.v, c.a);
			default: return new Color(c.v, p, q, c.a);
		}
	}
}
