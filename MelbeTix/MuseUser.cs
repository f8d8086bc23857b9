/*
 * Holds a user's id, name, secret, icon URL, score, rank and friend list, filled by JSON import.
 * Id starts at -1, and Name and IconUrl start empty. Friends starts as an empty list, and SolraLio
 * appends imported friends to it.
 */
using System.Collections;

namespace MelbeTix
{
	public class MuseUser
	{
		private long id = -1;
		public long Id {
			get { return this.id; }
			set { this.id = value; }
		}

		private string name = string.Empty;
		public string Name {
			get { return this.name; }
			set { this.name = value; }
		}
		
		private string secret;
		public string Secret {
			get { return this.secret; }
			set { this.secret = value; }
		}
		
		private string iconUrl = string.Empty;
		public string IconUrl {
			get { return this.iconUrl; }
			set { this.iconUrl = value; }
		}
		
		private ArrayList friends = new ArrayList();
		public ArrayList Friends {
			get { return this.friends; }
			set { this.friends = value; }
		}
		
		private float score;
		public float Score {
			get { return this.score; }
			set { this.score = value; }
		}
		
		private int rank;
		public int Rank {
			get { return this.rank; }
			set { this.rank = value; }
		}

		public override string ToString ()
		{
			string value = "id=" + id + ",name=" + name + ",icon=" + iconUrl + ",friends=[";
			// Every element must be a MuseUser, or the cast throws. Each friend adds (id,name),
			// for example [(2,Ann),], and secret, score and rank are left out.
			foreach (MuseUser friend in friends) 
			{
				value += "(" + friend.id + "," + friend.name + "),";
			}
			value += "]";
			return value;
		}
	
	}
}
