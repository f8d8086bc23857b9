// Replacement of the Jayrock JSON library: writes values (imported trees, primitives, lists, maps, objects' public members) as JSON text.
using System;
using System.Collections;
using System.IO;
using System.Reflection;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace Jayrock.Json
{
	internal static class JsonText
	{
		public static string Write(object value)
		{
			MemoryStream stream = new MemoryStream();
			using (Utf8JsonWriter w = new Utf8JsonWriter(stream, new JsonWriterOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
				WriteValue(w, value);
			return Encoding.UTF8.GetString(stream.ToArray());
		}

		static void WriteValue(Utf8JsonWriter w, object value)
		{
			switch (value)
			{
				case null: w.WriteNullValue(); return;
				case string s: w.WriteStringValue(s); return;
				case char c: w.WriteStringValue(c.ToString()); return;
				case bool b: w.WriteBooleanValue(b); return;
				case JsonNumber n: w.WriteRawValue(n.ToString()); return;
				case Enum e: w.WriteStringValue(e.ToString()); return;
				case float f: w.WriteNumberValue(f); return;
				case double d: w.WriteNumberValue(d); return;
				case decimal m: w.WriteNumberValue(m); return;
				case ulong ul: w.WriteNumberValue(ul); return;
				case byte or sbyte or short or ushort or int or uint or long: w.WriteNumberValue(Convert.ToInt64(value)); return;
				case IDictionary map:
					w.WriteStartObject();
					foreach (DictionaryEntry entry in map)
					{
						w.WritePropertyName(entry.Key.ToString());
						WriteValue(w, entry.Value);
					}
					w.WriteEndObject();
					return;
				case IEnumerable list:
					w.WriteStartArray();
					foreach (object item in list)
						WriteValue(w, item);
					w.WriteEndArray();
					return;
			}
			// Any other object: its public readable instance properties, then its public fields.
			w.WriteStartObject();
			foreach (PropertyInfo p in value.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
			{
				if (p.GetGetMethod() == null || p.GetIndexParameters().Length > 0)
					continue;
				w.WritePropertyName(p.Name);
				WriteValue(w, p.GetValue(value));
			}
			foreach (FieldInfo f in value.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
			{
				w.WritePropertyName(f.Name);
				WriteValue(w, f.GetValue(value));
			}
			w.WriteEndObject();
		}
	}
}
