// Stand-in for the game engine's Renderer, MeshRenderer, SkinnedMeshRenderer and LineRenderer (UnityEngine): materials, enabling, visibility.
namespace UnityEngine
{
	public class Renderer : Component
	{
		public bool enabled = true;
		Material[] shared = new Material[0];

		public Material sharedMaterial
		{
			get { return shared.Length > 0 ? shared[0] : null; }
			set { SetFirst(value); }
		}

		public Material[] sharedMaterials
		{
			get { return (Material[]) shared.Clone(); }
			set { shared = value != null ? (Material[]) value.Clone() : new Material[0]; }
		}

		/// This renderer's own copy of its first material, made on first access, as the engine does; null without a material.
		public Material material
		{
			get { return shared.Length > 0 ? Own(0) : null; }
			set { SetFirst(value); }
		}

		public Material[] materials
		{
			get
			{
				for (int i = 0; i < shared.Length; i++) Own(i);
				return (Material[]) shared.Clone();
			}
			set { sharedMaterials = value; }
		}

		/// Seen by a camera: enabled on an active object whose position lies in the view of an enabled camera that draws its layer.
		public bool isVisible
		{
			get
			{
				if (!enabled || !gameObject.activeInHierarchy) return false;
				foreach (Camera cam in Camera.Enabled())
					if ((cam.cullingMask & (1 << gameObject.layer)) != 0 && cam.Sees(transform.position)) return true;
				return false;
			}
		}

		void SetFirst(Material m)
		{
			if (shared.Length == 0) shared = new Material[1];
			shared[0] = m;
		}

		Material Own(int i)
		{
			Material m = shared[i];
			if (m == null || ReferenceEquals(m.instanceOwner, this)) return m;
			Material copy = new Material(m);
			copy.name = m.name + " (Instance)";
			copy.instanceOwner = this;
			shared[i] = copy;
			return copy;
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	public class SkinnedMeshRenderer : Renderer
	{
		public Mesh sharedMesh;
		public bool updateWhenOffscreen;
	}

	public class LineRenderer : Renderer
	{
		Vector3[] positions = { new Vector3(0f, 0f, 0f), new Vector3(0f, 0f, 1f) };

		public void SetVertexCount(int count) { System.Array.Resize(ref positions, count); }

		public void SetPosition(int index, Vector3 position)
		{
			if (index < 0 || index >= positions.Length) { Debug.LogError("LineRenderer.SetPosition index out of bounds!"); return; }
			positions[index] = position;
		}
	}
}
