// Stand-in for the SmartFox client API's data encoding (SmartFoxClientAPI): Hashtables and plain values to and from JSON.
using System;
using System.Collections;
using System.Globalization;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace SmartFoxClientAPI
{
	static class Json
	{
		internal static JsonNode ToNode(object value)
		{
			switch (value)
			{
				case null: return null;
				case string s: return JsonValue.Create(s);
				case bool b: return JsonValue.Create(b);
				case int _: case long _: case short _: case byte _: case uint _: return JsonValue.Create(Convert.ToInt64(value));
				case float f: return JsonValue.Create(f);
				case IDictionary d:
					JsonObject o = new JsonObject();
					foreach (DictionaryEntry e in d) o[e.Key.ToString()] = ToNode(e.Value);
					return o;
				case IEnumerable list:
					JsonArray a = new JsonArray();
					foreach (object item in list) a.Add(ToNode(item));
					return a;
				default: return JsonValue.Create(Convert.ToDouble(value, CultureInfo.InvariantCulture));
			}
		}

		/// Objects become Hashtables, arrays ArrayLists, whole numbers ints (or longs), other numbers doubles.
		internal static object ToValue(JsonNode node)
		{
			if (node == null) return null;
			if (node is JsonObject o) return ToTable(o);
			if (node is JsonArray a)
			{
				ArrayList list = new ArrayList();
				foreach (JsonNode item in a) list.Add(ToValue(item));
				return list;
			}
			JsonElement e = node.GetValue<JsonElement>();
			switch (e.ValueKind)
			{
				case JsonValueKind.String: return e.GetString();
				case JsonValueKind.True: return true;
				case JsonValueKind.False: return false;
				case JsonValueKind.Number:
					if (e.TryGetInt32(out int i)) return i;
					if (e.TryGetInt64(out long l)) return l;
					return e.GetDouble();
				default: return null;
			}
		}

		internal static Hashtable ToTable(JsonObject o)
		{
			Hashtable table = new Hashtable();
			if (o != null)
				foreach (var pair in o) table[pair.Key] = ToValue(pair.Value);
			return table;
		}

		/// Sets the changed values; a null value removes the variable.
		internal static void Merge(Hashtable into, Hashtable changes)
		{
			foreach (DictionaryEntry e in changes)
				if (e.Value == null) into.Remove(e.Key); else into[e.Key] = e.Value;
		}
	}
}
