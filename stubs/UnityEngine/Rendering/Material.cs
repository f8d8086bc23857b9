// Stand-in for the game engine's Material and Shader (UnityEngine): a material keeps its shader and its property values by name.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Shader : Object
	{
		static readonly Dictionary<string, Shader> found = new Dictionary<string, Shader>();
		internal static readonly Dictionary<string, Vector4> globalVectors = new Dictionary<string, Vector4>();

		Shader(string name) { this.name = name; }

		/// The shader of that name; the same object for the same name.
		public static Shader Find(string name)
		{
			// Any name gives a shader here, made on its first request and then reused; Unity's
			// Shader.Find returns null for a shader it does not have.
			if (!found.TryGetValue(name, out Shader s)) found[name] = s = new Shader(name);
			return s;
		}

		public static void SetGlobalVector(string propertyName, Vector4 vec) { globalVectors[propertyName] = vec; }
	}

	public class Material : Object
	{
		Shader materialShader;
		Dictionary<string, Vector4> vectors = new Dictionary<string, Vector4>();
		Dictionary<string, float> floats = new Dictionary<string, float>();
		Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
		Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();
		Dictionary<string, Vector2> scales = new Dictionary<string, Vector2>();
		Dictionary<string, Matrix4x4> matrices = new Dictionary<string, Matrix4x4>();
		/// The renderer that made this material as its own copy (Renderer.material), if any.
		[System.NonSerialized] internal Renderer instanceOwner;

		public Material(Shader shader)
		{
			name = "";
			materialShader = shader;
		}

		public Material(Material source)
		{
			name = source.name;
			materialShader = source.materialShader;
			vectors = new Dictionary<string, Vector4>(source.vectors);
			floats = new Dictionary<string, float>(source.floats);
			textures = new Dictionary<string, Texture>(source.textures);
			offsets = new Dictionary<string, Vector2>(source.offsets);
			scales = new Dictionary<string, Vector2>(source.scales);
			matrices = new Dictionary<string, Matrix4x4>(source.matrices);
			hideFlags = source.hideFlags;
		}

		public Shader shader { get { return materialShader; } set { materialShader = value; } }

		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
		public Vector2 mainTextureOffset { get { return GetTextureOffset("_MainTex"); } set { SetTextureOffset("_MainTex", value); } }

		// Colours and vectors are one kind of property, as in the engine: SetVector on a colour name sets the colour.
		public void SetColor(string propertyName, Color color) { vectors[propertyName] = new Vector4(color.r, color.g, color.b, color.a); }
		public Color GetColor(string propertyName)
		{
			Vector4 v = GetVector(propertyName);
			return new Color(v.x, v.y, v.z, v.w);
		}

		public void SetVector(string propertyName, Vector4 vector) { vectors[propertyName] = vector; }
		public Vector4 GetVector(string propertyName) { return vectors.TryGetValue(propertyName, out Vector4 v) ? v : new Vector4(); }

		public void SetFloat(string propertyName, float value) { floats[propertyName] = value; }
		public float GetFloat(string propertyName) { return floats.TryGetValue(propertyName, out float f) ? f : 0f; }

		public void SetTexture(string propertyName, Texture texture) { textures[propertyName] = texture; }
		public Texture GetTexture(string propertyName) { return textures.TryGetValue(propertyName, out Texture t) ? t : null; }

		public void SetTextureOffset(string propertyName, Vector2 offset) { offsets[propertyName] = offset; }
		public Vector2 GetTextureOffset(string propertyName) { return offsets.TryGetValue(propertyName, out Vector2 o) ? o : new Vector2(0f, 0f); }

		public void SetTextureScale(string propertyName, Vector2 scale) { scales[propertyName] = scale; }
		public Vector2 GetTextureScale(string propertyName) { return scales.TryGetValue(propertyName, out Vector2 s) ? s : new Vector2(1f, 1f); }

		public void SetMatrix(string propertyName, Matrix4x4 matrix) { matrices[propertyName] = matrix; }
	}
}
