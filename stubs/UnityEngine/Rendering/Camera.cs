// Stand-in for the game engine's Camera (UnityEngine): view settings and the real projection maths between world, viewport and screen.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Color = 2, Depth = 3, Nothing = 4 }

	[System.Flags]
	public enum DepthTextureMode { None = 0, Depth = 1, DepthNormals = 2 }

	public class Camera : Behaviour
	{
		public float fieldOfView = 60f;
		public float nearClipPlane = 0.3f;
		public float farClipPlane = 1000f;
		public bool orthographic;
		public float orthographicSize = 5f;
		public float depth;
		public int cullingMask = -1;
		public Color backgroundColor = new Color(0.192f, 0.302f, 0.475f, 0.02f);
		public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
		public DepthTextureMode depthTextureMode;
		public RenderTexture targetTexture;
		/// The viewport rectangle, in parts of the screen (or of the target texture).
		public Rect rect = new Rect(0f, 0f, 1f, 1f);
		[System.NonSerialized] float customAspect;
		[System.NonSerialized] bool hasCustomProjection;
		[System.NonSerialized] Matrix4x4 customProjection;

		/// The first enabled camera tagged "MainCamera" on an active object.
		public static Camera main
		{
			get
			{
				foreach (Camera c in Enabled())
					if (c.tag == "MainCamera") return c;
				return null;
			}
		}

		/// The old name of main.
		public static Camera mainCamera { get { return main; } }

		/// The camera whose render callbacks the frame loop is sending, else none.
		public static Camera current { get; internal set; }

		internal static List<Camera> Enabled()
		{
			List<Camera> list = new List<Camera>();
			foreach (Camera c in FindObjectsOfType(typeof(Camera)))
				if (c.enabled) list.Add(c);
			return list;
		}

		float TargetWidth { get { return targetTexture != null ? targetTexture.width : Screen.width; } }
		float TargetHeight { get { return targetTexture != null ? targetTexture.height : Screen.height; } }

		public Rect pixelRect
		{
			get { return new Rect(rect.x * TargetWidth, rect.y * TargetHeight, rect.width * TargetWidth, rect.height * TargetHeight); }
			set { rect = new Rect(value.x / TargetWidth, value.y / TargetHeight, value.width / TargetWidth, value.height / TargetHeight); }
		}

		public float pixelWidth { get { return rect.width * TargetWidth; } }
		public float pixelHeight { get { return rect.height * TargetHeight; } }

		/// Width over height: pixelWidth / pixelHeight unless set.
		public float aspect
		{
			get { return customAspect > 0f ? customAspect : pixelHeight > 0f ? pixelWidth / pixelHeight : 1f; }
			set { customAspect = value; }
		}

		/// The projection from the field of view or orthographic size, aspect and clip planes, unless one was set.
		public Matrix4x4 projectionMatrix
		{
			get
			{
				if (hasCustomProjection) return customProjection;
				if (!orthographic) return Matrix4x4.Perspective(fieldOfView, aspect, nearClipPlane, farClipPlane);
				float h = orthographicSize, w = orthographicSize * aspect;
				return Matrix4x4.Ortho(-w, w, -h, h, nearClipPlane, farClipPlane);
			}
			set { customProjection = value; hasCustomProjection = true; }
		}


		/// World to view space: the camera's position and rotation (not scale), with z flipped so the view looks down -z.
		internal Matrix4x4 worldToCameraMatrix
		{
			get
			{
				Matrix4x4 m = Matrix4x4.TRS(transform.position, transform.rotation, new Vector3(1f, 1f, 1f)).inverse;
				m.m20 = -m.m20; m.m21 = -m.m21; m.m22 = -m.m22; m.m23 = -m.m23;
				return m;
			}
		}

		/// Viewport position (0..1 from the bottom left of this camera's rect), z = distance in front of the camera.
		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 v = worldToCameraMatrix.MultiplyPoint3x4(position);
			Matrix4x4 p = projectionMatrix;
			float x = p.m00 * v.x + p.m01 * v.y + p.m02 * v.z + p.m03;
			float y = p.m10 * v.x + p.m11 * v.y + p.m12 * v.z + p.m13;
			float w = p.m30 * v.x + p.m31 * v.y + p.m32 * v.z + p.m33;
			if (w == 0f) w = 1f;
			return new Vector3((x / w + 1f) * 0.5f, (y / w + 1f) * 0.5f, -v.z);
		}

		/// The point seen at that viewport position, at distance z in front of the camera.
		public Vector3 ViewportToWorldPoint(Vector3 position)
		{
			Matrix4x4 p = projectionMatrix;
			Matrix4x4 inv = p.inverse;
			// Any depth inside the view volume gives a point on the line of sight through this position.
			Vector3 onLine = inv.MultiplyPoint(new Vector3(position.x * 2f - 1f, position.y * 2f - 1f, 0.5f));
			bool perspective = p.m30 != 0f || p.m31 != 0f || p.m32 != 0f || p.m33 != 1f;
			Vector3 view;
			if (perspective) view = onLine.z != 0f ? onLine * (position.z / -onLine.z) : onLine;
			else view = new Vector3(onLine.x, onLine.y, -position.z);
			return worldToCameraMatrix.inverse.MultiplyPoint3x4(view);
		}

		public Vector3 WorldToScreenPoint(Vector3 position) { return ViewportToScreenPoint(WorldToViewportPoint(position)); }
		public Vector3 ScreenToWorldPoint(Vector3 position) { return ViewportToWorldPoint(ScreenToViewportPoint(position)); }

		public Vector3 ViewportToScreenPoint(Vector3 position)
		{
			Rect r = pixelRect;
			return new Vector3(r.x + position.x * r.width, r.y + position.y * r.height, position.z);
		}

		public Vector3 ScreenToViewportPoint(Vector3 position)
		{
			Rect r = pixelRect;
			return new Vector3((position.x - r.x) / r.width, (position.y - r.y) / r.height, position.z);
		}

		/// A ray from the near plane through that viewport position.
		public Ray ViewportPointToRay(Vector3 position)
		{
			Vector3 near = ViewportToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
			Vector3 further = ViewportToWorldPoint(new Vector3(position.x, position.y, nearClipPlane + 1f));
			return new Ray(near, further - near);
		}

		public Ray ScreenPointToRay(Vector3 position) { return ViewportPointToRay(ScreenToViewportPoint(position)); }

		/// Whether a world point lies inside the view volume.
		internal bool Sees(Vector3 position)
		{
			Vector3 v = WorldToViewportPoint(position);
			return v.z >= nearClipPlane && v.z <= farClipPlane && v.x >= 0f && v.x <= 1f && v.y >= 0f && v.y <= 1f;
		}

		/// Nothing is drawn.
		public void Render() { }
		public void RenderWithShader(Shader shader, string replacementTag) { }
	}
}
