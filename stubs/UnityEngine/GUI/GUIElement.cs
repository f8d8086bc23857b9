// Stand-in for the game engine's screen-space GUI elements (UnityEngine): GUIElement, GUITexture, GUIText, Font, TextAnchor and
// FontStyle. Nothing is drawn; the screen rects are worked out from the transform and the settings as the engine places them.
namespace UnityEngine
{
	public enum TextAnchor { UpperLeft = 0, UpperCenter = 1, UpperRight = 2, MiddleLeft = 3, MiddleCenter = 4, MiddleRight = 5, LowerLeft = 6, LowerCenter = 7, LowerRight = 8 }

	public enum FontStyle { Normal = 0, Bold = 1, Italic = 2, BoldAndItalic = 3 }

	public class Font : Object
	{
		public Material material { get; set; }
	}

	public class GUIElement : Behaviour
	{
		/// The element's rect in screen pixels, origin at the bottom left.
		public virtual Rect GetScreenRect() { return new Rect(); }

		public bool HitTest(Vector3 screenPosition) { return GetScreenRect().Contains(screenPosition); }
	}

	public class GUITexture : GUIElement
	{
		public Texture texture { get; set; }
		public Color color { get; set; } = new Color(0.5f, 0.5f, 0.5f, 0.5f);
		public Rect pixelInset { get; set; }

		// The position is in viewport units; the scale gives a screen-relative size centred on it, the inset adds pixels.
		public override Rect GetScreenRect()
		{
			Vector3 p = transform.position, s = transform.localScale;
			float w = Screen.width, h = Screen.height;
			Rect inset = pixelInset;
			return new Rect((p.x - s.x * 0.5f) * w + inset.x, (p.y - s.y * 0.5f) * h + inset.y, s.x * w + inset.width, s.y * h + inset.height);
		}
	}

	public class GUIText : GUIElement
	{
		Material ownMaterial;

		public string text { get; set; } = "";
		public TextAnchor anchor { get; set; }
		public Font font { get; set; }
		public int fontSize { get; set; }
		public FontStyle fontStyle { get; set; }
		public Vector2 pixelOffset { get; set; }

		/// The material the text renders with: the one set, else the font's.
		public Material material
		{
			get { return ownMaterial != null ? ownMaterial : font != null ? font.material : null; }
			set { ownMaterial = value; }
		}

		// No glyph metrics are known: a character is taken as half the font size wide, a line as 1.15 times it high
		// (font size 0 is the default 16). The anchor says which point of the text block sits at the position.
		public override Rect GetScreenRect()
		{
			float size = fontSize > 0 ? fontSize : 16f;
			string[] lines = (text ?? "").Split('\n');
			int longest = 0;
			foreach (string line in lines) if (line.Length > longest) longest = line.Length;
			float width = longest * size * 0.5f, height = lines.Length * size * 1.15f;
			Vector3 p = transform.position;
			float x = p.x * Screen.width + pixelOffset.x, y = p.y * Screen.height + pixelOffset.y;
			int column = (int) anchor % 3, row = (int) anchor / 3;
			return new Rect(x - width * column * 0.5f, y - height * (2 - row) * 0.5f, width, height);
		}
	}
}
