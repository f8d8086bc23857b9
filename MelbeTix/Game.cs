/*
 * Holds the game record built from the init result: identity, title, channel id, standalone
 * version, full-version purchase flag and the game's items. SolraLio fills it by JSON import and
 * then sets WebUrl and Items itself. ChatManager reads ChannelId and Title.
 */
namespace MelbeTix
{
	public class Game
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
		
		private string title;
		public string Title {
			get { return this.title; }
			set { this.title = value; }
		}
		
		private string webUrl;
		public string WebUrl {
			get { return this.webUrl; }
			set { this.webUrl = value; }
		}
		
		private int channelId;
		public int ChannelId {
			get { return this.channelId; }
			set { this.channelId = value; }
		}

		private double standaloneVersion;
		public double StandaloneVersion {
			get { return this.standaloneVersion; }
			set { this.standaloneVersion = value; }
		}

		
		/// <summary>
		/// This stays null until SolraLio finds an items list in a response.
		/// </summary>
		private MuseItem[] items;
		public MuseItem[] Items {
			get { return this.items; }
			set { this.items = value; }
		}

		private bool fullVersionPurchased;
		public bool FullVersionPurchased {
			get { return this.fullVersionPurchased; }
			set { this.fullVersionPurchased = value; }
		}
		
		public override string ToString ()
		{
			string value = "id=" + id + ",name=" + name + ",title=" + title + ",url=" + webUrl + ",channelId=" + channelId + ",standaloneVersion=" + standaloneVersion + ",fullVersionPurchased=" + fullVersionPurchased + ",items=[";
			// Items must be non-null here. Each item adds "id:name," with -PURCHASED appended when
			// bought. For example, items 1 and 2 with only 2 bought give [1:A,2:B-PURCHASED,].
			foreach (MuseItem item in this.items)
			{
				value += item.Id + ":" + item.Name + ((item.Purchased) ? "-PURCHASED" : string.Empty) + ",";
			}
			value += "]";
			return value;
		}
	
	}
}
