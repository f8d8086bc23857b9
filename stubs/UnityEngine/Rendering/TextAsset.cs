// Stand-in for the game engine's TextAsset (UnityEngine): a text file's contents.
namespace UnityEngine
{
	public class TextAsset : Object
	{
		string contents;

		public TextAsset(string text) { contents = text; name = ""; }

		public string text { get { return contents; } }
		public byte[] bytes { get { return System.Text.Encoding.UTF8.GetBytes(contents ?? ""); } }
	}
}
