// Replacement of the Jayrock JSON library: JsonObject, an ordered name/value map (null for a missing name) printed as JSON text.
using System.Collections.Specialized;

namespace Jayrock.Json
{
	public class JsonObject : OrderedDictionary
	{
		public override string ToString()
		{
			return JsonText.Write(this);
		}
	}
}
