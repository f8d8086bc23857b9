// Replacement of the Jayrock JSON library: JsonArray, a list of imported values printed as JSON text.
using System.Collections;

namespace Jayrock.Json
{
	public class JsonArray : ArrayList
	{
		public override string ToString()
		{
			return JsonText.Write(this);
		}
	}
}
