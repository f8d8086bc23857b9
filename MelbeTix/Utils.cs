/*
 * Turns the 64-bit number returned by the native GetMACAddress library into six colon-separated
 * hex bytes. If anything throws, including the native call, it returns a fixed all-zero text
 * instead.
 */
namespace MelbeTix{
	using System;
	using System.Security.Cryptography;
	using System.Runtime.InteropServices;
	
	public class Utils{
		//return the mac address
		public static string GetMacAddress() {
			try{
				ulong num = GetPrimaryMACAddress();
				byte firstByte = (byte)(num & 0xFF);
				num = num >> 8;
				byte secondByte = (byte)(num & 0xFF);
				num = num >> 8;
				byte thirdByte = (byte)(num & 0xFF);
				num = num >> 8;
				byte fourthByte = (byte)(num & 0xFF);
				num = num >> 8;
				byte fifthByte = (byte)(num & 0xFF);
				num = num >> 8;
				byte sixByte = (byte)(num & 0xFF);

				// The lowest byte is printed last, and bytes are not zero-padded, so 0x0A prints
				// as A.
				return String.Format("{5:X}:{4:X}:{3:X}:{2:X}:{1:X}:{0:X}", firstByte, secondByte, thirdByte, fourthByte, fifthByte, sixByte);
			}catch(Exception){
				return "00:00:00:00:00:00";
			}
		}
	
		[DllImport("GetMACAddress", EntryPoint="GetPrimaryMACAddress")]
		private static extern ulong GetPrimaryMACAddress();
	}
}
