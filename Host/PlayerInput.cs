using System;
using System.Globalization;
using UnityEngine;

namespace Host
{
	/// A player's typed line handed to the engine stand-in's input for the next frame.
	public static class PlayerInput
	{
		public const string Usage = "click <button text, or style of a button without text; \\n for a line break> | type <field number> <text> | key <KeyCode name> | wait <seconds>";

		/// False when the line is not understood. wait gives the seconds of frames to run before the next line.
		public static bool Apply(string line, out float wait)
		{
			wait = 0f;
			string[] words = line.Trim().Split(new[] { ' ' }, 2);
			string rest = words.Length > 1 ? words[1] : "";
			switch (words[0])
			{
				case "":
					return true;
				case "click":
					GUIState.Click(rest.Replace("\\n", "\n"));
					return true;
				case "type":
					string[] field = rest.Split(new[] { ' ' }, 2);
					if (!int.TryParse(field[0], out int index))
						return false;
					GUIState.Type(index, field.Length > 1 ? field[1] : "");
					return true;
				case "key":
					if (!Enum.TryParse(rest, true, out KeyCode key))
						return false;
					GUIState.Key(key, '\0');
					return true;
				case "wait":
					return float.TryParse(rest, NumberStyles.Float, CultureInfo.InvariantCulture, out wait);
				default:
					return false;
			}
		}
	}
}
