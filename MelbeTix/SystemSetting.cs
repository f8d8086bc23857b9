/*
 * Builds a settings object from JSON text, reading the social network name and an array of
 * multiplayer servers that Jayrock converts into MultiplayerServer objects. Parse replaces the
 * constructor's default network name with the value from the text.
 */
namespace MelbeTix{
	using System.Collections;
	using Jayrock.Json;
	using Jayrock.Json.Conversion;
	
	public class SystemSetting{
		private MultiplayerServer[] servers;
		private string socialNetwork = "Muse";
	
		public SystemSetting(){}
	
		public string SocialNetwork{
			get{
				return socialNetwork;
			}
			
			set{
				socialNetwork = value;
			}
		}
	
		public MultiplayerServer[] Servers{
			get{
				return servers;
			}
			
			set{
				servers = value;
			}
		}
	
		public static SystemSetting Parse(string str){
			//import string
			IDictionary data = (IDictionary)JsonConvert.Import(str);
			
			//create new system setting object
			SystemSetting setting = new SystemSetting();
			
			//get data fields
			setting.socialNetwork = data["socialNetwork"].ToString();
			
			//get servers
			JsonArray serversData = (JsonArray)JsonConvert.Import(data["servers"].ToString());
			setting.servers = new MultiplayerServer[serversData.Count];
			
			int i = 0;
			// Each server element is turned back into JSON text and imported again, so
			// MultiplayerServer's members must match that element's keys.
			foreach(object obj in serversData){
				setting.servers[i++] = (MultiplayerServer)JsonConvert.Import(typeof(MultiplayerServer), obj.ToString());
			}
			
			return setting;
		}
	}
}
