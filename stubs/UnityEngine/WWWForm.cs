// Stand-in for the game engine's WWWForm (UnityEngine): builds a POST body, URL-encoded or multipart when binary data is added.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public class WWWForm
	{
		readonly List<string> names = new List<string>();
		readonly List<byte[]> values = new List<byte[]>();
		readonly List<string> fileNames = new List<string>();
		readonly List<string> mimeTypes = new List<string>();
		readonly string boundary = Guid.NewGuid().ToString("N") + Guid.NewGuid().ToString("N").Substring(0, 8);
		bool containsFiles;

		public void AddField(string fieldName, string value)
		{
			Add(fieldName, Encoding.UTF8.GetBytes(value), null, "text/plain; charset=\"utf-8\"");
		}

		public void AddBinaryData(string fieldName, byte[] contents)
		{
			containsFiles = true;
			Add(fieldName, contents, fieldName + ".dat", "application/octet-stream");
		}

		void Add(string name, byte[] value, string fileName, string mimeType)
		{
			names.Add(name);
			values.Add(value);
			fileNames.Add(fileName);
			mimeTypes.Add(mimeType);
		}

		internal string contentType
		{
			get { return containsFiles ? "multipart/form-data; boundary=\"" + boundary + "\"" : "application/x-www-form-urlencoded"; }
		}

		public byte[] data
		{
			get
			{
				MemoryStream body = new MemoryStream();
				for (int i = 0; i < names.Count; i++)
				{
					if (!containsFiles)
					{
						Ascii(body, (i > 0 ? "&" : "") + Escape(Encoding.UTF8.GetBytes(names[i])) + "=" + Escape(values[i]));
						continue;
					}
					Ascii(body, "--" + boundary + "\r\n");
					if (fileNames[i] == null)
						Ascii(body, "Content-Type: " + mimeTypes[i] + "\r\nContent-disposition: form-data; name=\"" + names[i] + "\"\r\n\r\n");
					else
						Ascii(body, "Content-disposition: form-data; name=\"" + names[i] + "\"; filename=\"" + fileNames[i] + "\"\r\nContent-Type: " + mimeTypes[i] + "\r\n\r\n");
					body.Write(values[i], 0, values[i].Length);
					Ascii(body, "\r\n");
				}
				if (containsFiles)
					Ascii(body, "--" + boundary + "--\r\n");
				return body.ToArray();
			}
		}

		static void Ascii(MemoryStream s, string text)
		{
			byte[] b = Encoding.UTF8.GetBytes(text);
			s.Write(b, 0, b.Length);
		}

		// URL escaping of UTF-8 bytes: letters, digits and -_.~ kept, space as '+', the rest as %xx.
		static string Escape(byte[] bytes)
		{
			StringBuilder sb = new StringBuilder();
			foreach (byte b in bytes)
			{
				char c = (char)b;
				if ((c >= 'a' && c <= 'z') || (c >= 'A' && c <= 'Z') || (c >= '0' && c <= '9') || c == '-' || c == '_' || c == '.' || c == '~')
					sb.Append(c);
				else if (c == ' ')
					sb.Append('+');
				else
					sb.Append('%').Append(b.ToString("x2"));
			}
			return sb.ToString();
		}
	}
}
