/*
 * Wraps a dictionary of per-user values, reads them back as int, float, string or bool with a
 * fallback, and writes numbers under an optional rule. Every setter marks the object as changed,
 * and Update then sends the whole dictionary in one request and clears that mark, so local changes
 * reach the server only when Update is called.
 */
namespace MelbeTix{
	using System.Collections;

	public class UserData{
		public enum SetNumberLogic : int{
			REPLACE = 0,
			ADD = 1,
			REPLACE_IF_BIGGER = 2,
			REPLACE_IF_SMALLER = 3
		}
	
		//private properties
		private IDictionary data;
		/// <summary>
		/// Set by every setter, even when a conditional rule leaves the value as it was; Update
		/// sends only while this is true.
		/// </summary>
		private bool touched;
	
		public UserData(IDictionary data){
			this.data = data;
		}

		public bool HasKey(string key){
			return data.Contains(key);
		}

		/// <summary>
		/// Parses the value's text, so a null value or text such as "2.5" or "abc" makes the parse
		/// fail, and defaultValue is returned instead of an exception.
		/// </summary>
		public int GetInt(string key, int defaultValue){
			object value = data[key];
			if(value != null){
				try{
					return int.Parse(value.ToString());
				}catch{}
			}
			return defaultValue;
		}
	
		public int GetInt(string key){
			return GetInt(key, 0);
		}
	
		public float GetFloat(string key, float defaultValue){
			object value = data[key];
			if(value != null){
				try{
					return float.Parse(value.ToString());
				}catch{}
			}
			return defaultValue;
		}
	
		public float GetFloat(string key){
			return GetFloat(key, 0);
		}
	
		public string GetString(string key, string defaultValue){
			object value = data[key];
			if(value != null){
				return value.ToString();
			}
			return defaultValue;
		}
	
		public string GetString(string key){
			return GetString(key, string.Empty);
		}
	
		public bool GetBool(string key, bool defaultValue){
			object value = data[key];
			if(value != null){
				try{
					return bool.Parse(value.ToString());
				}catch{}
			}
			return defaultValue;
		}
	
		public bool GetBool(string key){
			return GetBool(key, false);
		}
	
		/// <summary>
		/// The current value is read with default 0, so on a missing key REPLACE_IF_SMALLER with -5
		/// stores -5, while REPLACE_IF_BIGGER with -5 stores nothing.
		/// </summary>
		public void SetInt(string key, int value, SetNumberLogic logic){
			//get local variable
			int localValue = GetInt(key);
		
			//set data
			if(logic == SetNumberLogic.REPLACE){
				data[key] = value;
			}else if(logic == SetNumberLogic.REPLACE_IF_BIGGER){
				if(value > localValue){
					data[key] = value;
				}
			}else if(logic == SetNumberLogic.REPLACE_IF_SMALLER){
				if(value < localValue){
					data[key] = value;
				}
			}else if(logic == SetNumberLogic.ADD){
				// Example: a stored "3" plus a value of 4 stores the int 7.
				data[key] = localValue + value;
			}
		
			//update flag
			touched = true;
		}
	
		public void SetInt(string key, int value){
			SetInt(key, value, SetNumberLogic.REPLACE);
		}

		public void SetFloat(string key, float value, SetNumberLogic logic){
			//get local variable
			float localValue = GetFloat(key);
		
			//set data
			if(logic == SetNumberLogic.REPLACE){
				data[key] = value;
			}else if(logic == SetNumberLogic.REPLACE_IF_BIGGER){
				if(value > localValue){
					data[key] = value;
				}
			}else if(logic == SetNumberLogic.REPLACE_IF_SMALLER){
				if(value < localValue){
					data[key] = value;
				}
			}else if(logic == SetNumberLogic.ADD){
				data[key] = localValue + value;
			}
		
			//update flag
			touched = true;
		}
	
		public void SetFloat(string key, float value){
			SetFloat(key, value, SetNumberLogic.REPLACE);
		}
	
		public void SetBool(string key, bool value){
			data[key] = value;
			touched = true;
		}
	
		public void SetString(string key, string value){
			data[key] = value;
			touched = true;
		}
	
		public void Update(){
			if(touched){
				MuseRequest request = new MuseRequest("game/updateUserData.do");
				// Every key goes out as a field holding its value's text, including keys that have
				// not changed since the last Update.
				foreach(string key in data.Keys){
					request.AddField(key, data[key].ToString());
				}
				request.Send();
				
				touched = false;
			}
		}
	}
}
