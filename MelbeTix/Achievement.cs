/*
 * Holds one achievement record and turns a JSON array into an array of achievements.
 * ParseAchievements imports the array, then re-serializes each element and imports it as an
 * Achievement through the public settable properties.
 */
using Jayrock.Json.Conversion;
using Jayrock.Json;

namespace MelbeTix
{
	public class Achievement
	{

		private int id;
		public int Id {
			get { return this.id; }
			set { this.id = value; }
		}
		
		private string name;
		public string Name {
			get { return this.name; }
			set { this.name = value; }
		}
		
		private int difficulty;
		public int Difficulty {
			get { return this.difficulty; }
			set { this.difficulty = value; }
		}
		
		private bool achieved;
		public bool Achieved {
			get { return this.achieved; }
			set { this.achieved = value; }
		}
		
		public override string ToString ()
		{
			return "id=" + id + ",name=" + name + ",achieved=" + achieved;
		}
		
		/// <summary>
		/// If the text is not a JSON array, the cast throws. An empty array gives an empty result.
		/// </summary>
		public static Achievement[] ParseAchievements(string str) {
			JsonArray results = (JsonArray) JsonConvert.Import(str);
			Achievement[] items = new Achievement[results.Count];
			int i = 0;
			foreach (object result in results) {
				Achievement item = (Achievement) JsonConvert.Import(typeof(Achievement), result.ToString());
				items[i++] = item;
			}
			return items;
		}
		
	
	}
}
