// Replacement of the Jayrock JSON library: JsonConvert imports JSON text (to a tree or onto a type's members) and exports objects as JSON.
using System;
using System.Collections;
using System.Globalization;
using System.Reflection;
using System.Text.Json;

namespace Jayrock.Json.Conversion
{
	/// <summary>
	/// Parses JSON text into a tree of JsonObject, JsonArray, JsonNumber and plain strings, bools
	/// and nulls, and writes values out through JsonText. Import with a type first builds that
	/// tree, and ConvertTo then walks it recursively against the target type. It handles nulls,
	/// primitives, enums, arrays and lists in turn, and finally fills a class by matching member
	/// names.
	/// </summary>
	public static class JsonConvert
	{
		static readonly JsonDocumentOptions Options = new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip };
		const BindingFlags Members = BindingFlags.Public | BindingFlags.Instance;

		// Objects become JsonObject, arrays JsonArray, numbers JsonNumber; strings, bools and null as themselves.
		public static object Import(string text)
		{
			using (JsonDocument doc = JsonDocument.Parse(text, Options))
				return FromElement(doc.RootElement);
		}

		public static object Import(Type type, string text)
		{
			return ConvertTo(Import(text), type);
		}

		public static string ExportToString(object value)
		{
			return JsonText.Write(value);
		}

		static object FromElement(JsonElement e)
		{
			switch (e.ValueKind)
			{
				case JsonValueKind.Object:
					JsonObject obj = new JsonObject();
					foreach (JsonProperty p in e.EnumerateObject())
						obj[p.Name] = FromElement(p.Value);
					return obj;
				case JsonValueKind.Array:
					JsonArray list = new JsonArray();
					foreach (JsonElement item in e.EnumerateArray())
						list.Add(FromElement(item));
					return list;
				case JsonValueKind.String: return e.GetString();
				case JsonValueKind.Number: return new JsonNumber(e.GetRawText());
				case JsonValueKind.True: return true;
				case JsonValueKind.False: return false;
				default: return null;
			}
		}

		static object ConvertTo(object value, Type type)
		{
			if (value == null)
				return type.IsValueType ? Activator.CreateInstance(type) : null;
			type = Nullable.GetUnderlyingType(type) ?? type;
			if (type.IsInstanceOfType(value))
				return value;
			if (type == typeof(string))
				return value is bool b ? (b ? "true" : "false") : value.ToString();
			if (type.IsEnum)
				return value is string s ? Enum.Parse(type, s, true) : Enum.ToObject(type, Convert.ToInt64(value, CultureInfo.InvariantCulture));
			if (type == typeof(bool) && value is string text)
				return bool.Parse(text);
			if (type.IsPrimitive || type == typeof(decimal))
				return Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
			if (type.IsArray)
			{
				IList items = (IList)value;
				Array array = Array.CreateInstance(type.GetElementType(), items.Count);
				for (int i = 0; i < items.Count; i++)
					array.SetValue(ConvertTo(items[i], type.GetElementType()), i);
				return array;
			}
			if (typeof(IList).IsAssignableFrom(type))
			{
				Type itemType = type.IsGenericType ? type.GetGenericArguments()[0] : typeof(object);
				IList list = (IList)Activator.CreateInstance(type);
				foreach (object item in (IList)value)
					list.Add(ConvertTo(item, itemType));
				return list;
			}
			// A class: each name sets the property (any setter) or public field of that name, case ignored; unknown names and nulls are skipped.
			object result = Activator.CreateInstance(type, true);
			foreach (DictionaryEntry entry in (IDictionary)value)
			{
				string name = (string)entry.Key;
				if (entry.Value == null)
					continue;
				PropertyInfo property = Array.Find(type.GetProperties(Members), p => p.SetMethod != null && p.GetIndexParameters().Length == 0 && string.Equals(p.Name, name, StringComparison.OrdinalIgnoreCase));
				if (property != null)
				{
					property.SetValue(result, ConvertTo(entry.Value, property.PropertyType));
					continue;
				}
				FieldInfo field = Array.Find(type.GetFields(Members), f => !f.IsInitOnly && string.Equals(f.Name, name, StringComparison.OrdinalIgnoreCase));
				if (field != null)
					field.SetValue(result, ConvertTo(entry.Value, field.FieldType));
			}
			return result;
		}
	}
}
