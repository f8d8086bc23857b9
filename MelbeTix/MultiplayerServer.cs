/*
 * Plain record of a multiplayer server's name, address and port. ToString renders them as
 * comma-separated key=value pairs for logging.
 */
using Jayrock.Json.Conversion;
using Jayrock.Json;

namespace MelbeTix
{
	public class MultiplayerServer
	{

		private string name;
		public string Name {
			get { return this.name; }
			set { this.name = value; }
		}

		private string ip;
		public string Ip {
			get { return this.ip; }
			set { this.ip = value; }
		}

		private int port;
		public int Port {
			get { return this.port; }
			set { this.port = value; }
		}
		
		public override string ToString ()
		{
			return "name=" + name + ",ip=" + ip + ",port=" + port;
		}

	}
}
