// Stand-in for the SmartFox client API's Room (SmartFoxClientAPI.Data): a room of the zone as the client last heard of it.
using System.Collections;
using System.Collections.Generic;

namespace SmartFoxClientAPI.Data
{
	public class Room
	{
		readonly int id;
		readonly string name;
		internal int maxUsers, userCount;
		internal readonly Hashtable variables = new Hashtable();
		internal readonly List<User> users = new List<User>();

		public Room(int id, string name, int maxUsers)
		{
			this.id = id;
			this.name = name;
			this.maxUsers = maxUsers;
		}

		public int GetId() { return id; }
		public string GetName() { return name; }
		/// 0: no limit.
		public int GetMaxUsers() { return maxUsers; }
		public int GetUserCount() { return userCount; }
		public object GetVariable(string varName) { return variables[varName]; }
		public Hashtable GetVariables() { return variables; }
		/// The users of a room one is in, in the order they joined it.
		public List<User> GetUserList() { return users; }
	}
}
