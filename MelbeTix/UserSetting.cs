/*
 * Holds a user's preferred language; any stored value outside CommonLanguage, including the zero
 * that a new object starts with, reads back as English.
 */
namespace MelbeTix{
	using UnityEngine;
	
	public enum CommonLanguage : byte{
		English = 0x01,
		French = 0x02,
		German = 0x03,
		Spanish = 0x04,
		Italian = 0x05,
		Portuguese = 0x06,
		Chinese = 0x07,
		Japanese = 0x08,
		Korean = 0x09,
		Russian = 0x0A
	}

	public class UserSetting{
		private CommonLanguage language;
	
		public UserSetting(){}
	
		public CommonLanguage Language{
			get{
				if(System.Enum.IsDefined(typeof(CommonLanguage), language)){
					return language;
				}
				return CommonLanguage.English;
			}
		
			set{
				language = value;
			}
		}
	}
}
