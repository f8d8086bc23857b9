/*
 * Copies chosen components of a second vector or colour onto a first and returns the merged value,
 * with each flag picking one component and cleared flags keeping the first value's component.
 */
using UnityEngine;
using System;

/// <summary>
/// written to facilitate the generic copying of vectors from one to other
/// </summary>
[Serializable]
public class MuseVectorMask
{
	public bool X;
	public bool Y;
	public bool Z;
	public bool W;

	/// <summary>
	/// With every flag true, Apply returns the second value unchanged.
	/// </summary>
	public MuseVectorMask() : this(true,true,true,true)
	{
	}

	/// <summary>
	/// Unspecified Z and W default to true.
	/// </summary>
	public MuseVectorMask(bool x, bool y) : this(x,y,true,true)
	{
	}

	public MuseVectorMask(bool x, bool y, bool z) : this(x,y,z,true)
	{
	}

	public MuseVectorMask(bool x,bool y, bool z, bool w)
	{
		this.X = x;
		this.Y = y;
		this.Z = z;
		this.W = w;
	}

	/// <summary>
	/// v1 is a struct copy, so the caller's value is untouched; for example, mask (true,false) on
	/// (1,2) and (5,6) gives (5,2).
	/// </summary>
	public Vector2 Apply(Vector2 v1, Vector2 v2)
	{
		if (X) v1.x = v2.x;
		if (Y) v1.y = v2.y;
		return v1;
	}

	public Vector3 Apply(Vector3 v1, Vector3 v2)
	{
		if (X) v1.x = v2.x;
		if (Y) v1.y = v2.y;
		if (Z) v1.z = v2.z;
		return v1;
	}

	public Vector4 Apply(Vector4 v1, Vector4 v2)
	{
		if (X) v1.x = v2.x;
		if (Y) v1.y = v2.y;
		if (Z) v1.z = v2.z;
		if (W) v1.w = v2.w;
		return v1;
	}

	/// <summary>
	/// X, Y, Z and W select r, g, b and a.
	/// </summary>
	public Color Apply(Color v1, Color v2)
	{
		if (X) v1.r = v2.r;
		if (Y) v1.g = v2.g;
		if (Z) v1.b = v2.b;
		if (W) v1.a = v2.a;
		return v1;
	}
}
