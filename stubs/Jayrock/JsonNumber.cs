// Replacement of the Jayrock JSON library: JsonNumber keeps a JSON number's text and converts it on demand.
using System;
using System.Globalization;

namespace Jayrock.Json
{
	public readonly struct JsonNumber : IConvertible
	{
		static readonly IFormatProvider Inv = CultureInfo.InvariantCulture;
		readonly string text;

		public JsonNumber(string text)
		{
			this.text = text;
		}

		public override string ToString()
		{
			return text ?? "0";
		}

		// Integers convert exactly; fractions and exponents go through double (rounded as Convert does).
		object Value()
		{
			long l;
			if (long.TryParse(ToString(), NumberStyles.Integer, Inv, out l))
				return l;
			return double.Parse(ToString(), NumberStyles.Float, Inv);
		}

		public TypeCode GetTypeCode() { return TypeCode.Object; }
		public bool ToBoolean(IFormatProvider p) { return Convert.ToDouble(Value()) != 0; }
		public byte ToByte(IFormatProvider p) { return Convert.ToByte(Value()); }
		public char ToChar(IFormatProvider p) { return Convert.ToChar(Convert.ToInt64(Value())); }
		public DateTime ToDateTime(IFormatProvider p) { throw new InvalidCastException(); }
		public decimal ToDecimal(IFormatProvider p) { return decimal.Parse(ToString(), NumberStyles.Float, Inv); }
		public double ToDouble(IFormatProvider p) { return double.Parse(ToString(), NumberStyles.Float, Inv); }
		public short ToInt16(IFormatProvider p) { return Convert.ToInt16(Value()); }
		public int ToInt32(IFormatProvider p) { return Convert.ToInt32(Value()); }
		public long ToInt64(IFormatProvider p) { return Convert.ToInt64(Value()); }
		public sbyte ToSByte(IFormatProvider p) { return Convert.ToSByte(Value()); }
		public float ToSingle(IFormatProvider p) { return float.Parse(ToString(), NumberStyles.Float, Inv); }
		public string ToString(IFormatProvider p) { return ToString(); }
		public ushort ToUInt16(IFormatProvider p) { return Convert.ToUInt16(Value()); }
		public uint ToUInt32(IFormatProvider p) { return Convert.ToUInt32(Value()); }
		public ulong ToUInt64(IFormatProvider p) { return ulong.TryParse(ToString(), NumberStyles.Integer, Inv, out ulong u) ? u : Convert.ToUInt64(Value()); }
		public object ToType(Type t, IFormatProvider p) { return Convert.ChangeType(Value(), t, Inv); }
	}
}
