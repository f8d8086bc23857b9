// Stand-in for the SmartFox client API's User (SmartFoxClientAPI.Data): id, name and user variables.
using System.Collections;

namespace SmartFoxClientAPI.Data
{
	public class User
	{
		readonly int id;
		readonly string name;
		internal readonly Hashtable variables = new Hashtable();

		public User(int id, string name)
		{
			this.id = id;
			this.name = name;
		}

		public int GetId() { return id; }
		public string GetName() { return name; }
		public object GetVariable(string varName) { return variables[varName]; }
		public Hashtable GetVariables() { return variables; }
	}
}
