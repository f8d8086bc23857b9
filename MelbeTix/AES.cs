/*
 * Encrypts strings to Base64 text and decrypts them back with Rijndael in CBC mode. Both methods
 * read the same two static byte arrays as key and IV, so they are inverses only while those arrays
 * stay the same. If either array changes, text saved earlier will no longer decrypt to its
 * original value.
 */
using UnityEngine;
using System.Security.Cryptography;
using System.IO;
using System.Text;

namespace MelbeTix
{
	/// <summary>
	/// A class to perform encryption/decryption using AES algorithm.
	/// </summary>
	public class AES {

		private AES() {}

		/// <summary>
		/// Each array holds 16 ASCII bytes. The key length must be 16, 24 or 32 bytes for
		/// RijndaelManaged, and the IV must match the 16-byte block size.
		/// </summary>
		private static byte[] Pass_Phrase = Encoding.ASCII.GetBytes("KEY_PLACEHOLDER_");
		private static byte[] Init_Vector = Encoding.ASCII.GetBytes("IV_PLACEHOLDER__");


		public static string Encrypt (string plainText)
		{
			// UTF-8 encoding lets any string round-trip, because Decrypt decodes with UTF-8 as
			// well.
			byte[] clearBytes = Encoding.UTF8.GetBytes (plainText);

			RijndaelManaged rijndaelManaged = new RijndaelManaged ();

			rijndaelManaged.Mode = CipherMode.CBC;
			ICryptoTransform ict = rijndaelManaged.CreateEncryptor (Pass_Phrase, Init_Vector);
			MemoryStream ms = new MemoryStream ();
			CryptoStream cs = new CryptoStream (ms, ict, CryptoStreamMode.Write);
			cs.Write (clearBytes, 0, clearBytes.Length);
			// FlushFinalBlock writes the last padded block. With the default PKCS7 padding the
			// output is a whole number of blocks: 5 bytes become 16, and 16 bytes become 32.
			cs.FlushFinalBlock ();
			byte[] encryptedData = ms.ToArray ();
			ms.Close ();
			cs.Close ();
			string encryptedText = System.Convert.ToBase64String (encryptedData);
			
    		return encryptedText;
		
		}

	
		/// <summary>
		/// Any failure, such as invalid Base64, a wrong key or bad padding, is caught and turned
		/// into null rather than an exception.
		/// </summary>
		public static string Decrypt(string cipherText) 
		{
			try {
				byte[] encryptedData = System.Convert.FromBase64String(cipherText);

				RijndaelManaged rijndaelManaged = new RijndaelManaged();

				rijndaelManaged.Mode = CipherMode.CBC;
				ICryptoTransform ict = rijndaelManaged.CreateDecryptor(Pass_Phrase, Init_Vector);
			
				using(MemoryStream ms = new MemoryStream(encryptedData)) {

					CryptoStream cs = new CryptoStream(ms, ict, CryptoStreamMode.Read);
					// Plaintext is never longer than its ciphertext, so a buffer of the ciphertext
					// length is enough. The count returned is the real length once padding is
					// removed.
					byte[] decrypted = new byte[encryptedData.Length];
					int count = cs.ReadAtLeast(decrypted, decrypted.Length, false);
					ms.Close();
					cs.Close();
					string cleartext = Encoding.UTF8.GetString(decrypted, 0, count);
					
                	return cleartext;
				}
			} catch (System.Exception) {
				// OfflineLogin checks for this null result.
				Debug.LogWarning ("Failed to decrypt");
				return null;
			}
		}



}

}
