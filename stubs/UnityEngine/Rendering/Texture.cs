// Stand-in for the game engine's textures (UnityEngine): Texture, Texture2D, Cubemap and RenderTexture keep their size and format.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGB565 = 7, DXT1 = 10, DXT5 = 12 }

	public class Texture : Object
	{
		internal int w, h;

		public int width { get { return w; } }
		public int height { get { return h; } }
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) : this(width, height, TextureFormat.ARGB32, true) { }

		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			w = width;
			h = height;
			this.format = format;
			name = "";
		}

		public TextureFormat format { get; private set; }
	}

	public class Cubemap : Texture
	{
		public Cubemap(int size, TextureFormat format, bool mipmap)
		{
			w = h = size;
			name = "";
		}
	}

	public class RenderTexture : Texture
	{
		static readonly List<RenderTexture> released = new List<RenderTexture>();

		public RenderTexture(int width, int height, int depth) : this(width, height, depth, RenderTextureFormat.ARGB32) { }

		public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
		{
			w = width;
			h = height;
			this.depth = depth;
			this.format = format;
			name = "";
		}

		public int depth { get; set; }
		public RenderTextureFormat format { get; set; }
		[System.NonSerialized] bool created;

		public bool Create() { created = true; return true; }
		public void Release() { created = false; }

		/// No half-texel offset: pixel centres and texel centres line up (the non-Direct3D 9 rule).
		public Vector2 GetTexelOffset() { return new Vector2(0f, 0f); }

		/// A texture from the pool of released temporaries of that size and depth, or a new one.
		public static RenderTexture GetTemporary(int width, int height, int depthBuffer)
		{
			RenderTexture rt = released.Find(t => t.w == width && t.h == height && t.depth == depthBuffer);
			if (rt == null) return new RenderTexture(width, height, depthBuffer);
			released.Remove(rt);
			return rt;
		}

		public static void ReleaseTemporary(RenderTexture temp)
		{
			if (temp != null && !released.Contains(temp)) released.Add(temp);
		}
	}
}
