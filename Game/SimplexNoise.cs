using UnityEngine;

/// <summary>
/// Three-dimensional simplex noise: a smooth pseudo-random value in -1..1 that changes gradually
/// with the position.
/// </summary>
public class SimplexNoise : MonoBehaviour
{
	private static readonly int[][] grad3 =
	{
		new[] { 1, 1, 0 }, new[] { -1, 1, 0 }, new[] { 1, -1, 0 }, new[] { -1, -1, 0 },
		new[] { 1, 0, 1 }, new[] { -1, 0, 1 }, new[] { 1, 0, -1 }, new[] { -1, 0, -1 },
		new[] { 0, 1, 1 }, new[] { 0, -1, 1 }, new[] { 0, 1, -1 }, new[] { 0, -1, -1 }
	};

	private static readonly int[] perm = MakePermutation();

	/// <summary>
	/// A fixed shuffle of 0..255 (seeded, so the noise is the same every run), doubled to avoid wrapping.
	/// </summary>
	private static int[] MakePermutation()
	{
		int[] p = new int[256];
		for (int i = 0; i < 256; i++) p[i] = i;
		System.Random random = new System.Random(1234);
		for (int i = 255; i > 0; i--)
		{
			int j = random.Next(i + 1);
			int t = p[i]; p[i] = p[j]; p[j] = t;
		}
		int[] doubled = new int[512];
		for (int i = 0; i < 512; i++) doubled[i] = p[i & 255];
		return doubled;
	}

	public static float noise(float x, float y, float z)
	{
		const float F3 = 1f / 3f, G3 = 1f / 6f;
		// Skew into the simplex grid and find the cell.
		float s = (x + y + z) * F3;
		int i = (int)System.Math.Floor(x + s), j = (int)System.Math.Floor(y + s), k = (int)System.Math.Floor(z + s);
		float t = (i + j + k) * G3;
		float x0 = x - (i - t), y0 = y - (j - t), z0 = z - (k - t);
		// Which of the six tetrahedra of the cube holds the point.
		int i1, j1, k1, i2, j2, k2;
		if (x0 >= y0)
		{
			if (y0 >= z0) { i1 = 1; j1 = 0; k1 = 0; i2 = 1; j2 = 1; k2 = 0; }
			else if (x0 >= z0) { i1 = 1; j1 = 0; k1 = 0; i2 = 1; j2 = 0; k2 = 1; }
			else { i1 = 0; j1 = 0; k1 = 1; i2 = 1; j2 = 0; k2 = 1; }
		}
		else
		{
			if (y0 < z0) { i1 = 0; j1 = 0; k1 = 1; i2 = 0; j2 = 1; k2 = 1; }
			else if (x0 < z0) { i1 = 0; j1 = 1; k1 = 0; i2 = 0; j2 = 1; k2 = 1; }
			else { i1 = 0; j1 = 1; k1 = 0; i2 = 1; j2 = 1; k2 = 0; }
		}
		int ii = i & 255, jj = j & 255, kk = k & 255;
		float n = Corner(x0, y0, z0, perm[ii + perm[jj + perm[kk]]])
			+ Corner(x0 - i1 + G3, y0 - j1 + G3, z0 - k1 + G3, perm[ii + i1 + perm[jj + j1 + perm[kk + k1]]])
			+ Corner(x0 - i2 + 2f * G3, y0 - j2 + 2f * G3, z0 - k2 + 2f * G3, perm[ii + i2 + perm[jj + j2 + perm[kk + k2]]])
			+ Corner(x0 - 1f + 3f * G3, y0 - 1f + 3f * G3, z0 - 1f + 3f * G3, perm[ii + 1 + perm[jj + 1 + perm[kk + 1]]]);
		return 32f * n;
	}

	/// <summary>
	/// One corner's contribution: its gradient dotted with the offset, faded out by distance.
	/// </summary>
	private static float Corner(float x, float y, float z, int hash)
	{
		float t = 0.6f - x * x - y * y - z * z;
		if (t < 0f)
		{
			return 0f;
		}
		int[] g = grad3[hash % 12];
		t *= t;
		return t * t * (g[0] * x + g[1] * y + g[2] * z);
	}
}
