/*
 * A purchasable item. Id, name and description can be set only from inside the class, while
 * Purchased is publicly settable so callers can mark an item bought.
 */
namespace MelbeTix
{
	public class MuseItem
	{
		private int id;
		public int Id {
			get { return this.id; }
			private set { this.id = value; }
		}
		
		private string name;
		public string Name {
			get { return this.name; }
			private set { this.name = value; }
		}
		
		private string description;
		public string Description {
			get { return this.description; }
			private set { this.description = value; }
		}
		
		private bool purchased;
		public bool Purchased {
			get { return this.purchased; }
			set { this.purchased = value; }
		}
	}
}
