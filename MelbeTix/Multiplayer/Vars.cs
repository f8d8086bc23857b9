/*
 * Typed readers for room and user variable tables, so a partial update changes only the keys it
 * carries and every other field keeps the value it already holds.
 */
using System;
using System.Collections;

namespace MelbeTix.Multiplayer
{
	/// <summary>
	/// Reads room and user variables, keeping the value held when a variable is absent.
	/// </summary>
	static class Vars
	{
		internal static bool Bool(IDictionary vars, string key, bool value) { return Has(vars, key) ? Convert.ToBoolean(vars[key]) : value; }
		internal static int Int(IDictionary vars, string key, int value) { return Has(vars, key) ? Convert.ToInt32(vars[key]) : value; }
		internal static long Long(IDictionary vars, string key, long value) { return Has(vars, key) ? Convert.ToInt64(vars[key]) : value; }
		internal static float Float(IDictionary vars, string key, float value) { return Has(vars, key) ? Convert.ToSingle(vars[key]) : value; }
		internal static string String(IDictionary vars, string key, string value) { return Has(vars, key) ? vars[key].ToString() : value; }

		/// <summary>
		/// A null table, a missing key and a null value all count as absent. A present value goes
		/// through Convert: Int on the string "5" gives 5, but a non-numeric string throws rather
		/// than keeping the old value.
		/// </summary>
		static bool Has(IDictionary vars, string key) { return vars != null && vars[key] != null; }
	}
}
