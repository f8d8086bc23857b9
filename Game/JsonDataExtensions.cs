using System.Collections;
using LitJson;

public static class JsonDataExtensions
{
	/// <summary>
	/// Whether a JSON object has the key; LitJson only offers it as the explicit IDictionary.Contains.
	/// </summary>
	public static bool Contains(this JsonData data, string key)
	{
		return ((IDictionary)data).Contains(key);
	}
}
