/*
 * Handles inventory calls. Each request method sends to one endpoint and returns the WWW, and the
 * matching handler turns the parsed MuseResponse into a result. Purchases are calls into the
 * hosting page's script instead of requests, and they run only in the web player.
 */
using UnityEngine;
using System.Collections;
using Jayrock;
using Jayrock.Json;
using Jayrock.Json.Conversion;


namespace MelbeTix
{
	public class ItemsManager
	{

		public static WWW IsPurchased(int itemId)
		{
			MuseRequest req = new MuseRequest("inventory/isPurchased.do");
			req.AddField("itemId", itemId);
			return req.Send();
		}
		
		public static bool IsPurchasedHandler(MuseResponse response)
		{
			// A null response, a failed response and a false result all give false. A result that
			// is not a boolean string makes bool.Parse throw.
			return response != null && response.Success && response.GetResultAsBoolean();
		}
		
		public static WWW GetGameItems()
		{
			MuseRequest req = new MuseRequest("inventory/getGameItems.do");
			return req.Send();
		}
		
		public static ArrayList GetGameItemsHandler(MuseResponse response)
		{
			/*
				Response success = true, result = [
				 {"name":"item2", "id":"2"},
				 {"name":"item1", "id":"1"},
				 {"name":"item3", "id":"3"}]
			*/
			if (response != null && response.Success)
			{
				ArrayList list = new ArrayList();
				JsonArray dataResults = (JsonArray) response.getResultAsArray();
				// Each element must be a JSON object, or the foreach cast throws. Elements that do
				// not import as MuseItem are skipped.
				foreach (JsonObject result in dataResults)
				{
					MuseItem item = JsonConvert.Import(typeof(MuseItem), result.ToString()) as MuseItem;
					if (item != null)
					{
						list.Add(item);
					}
				}
				return list;
			}
			// Null means a missing or failed response, which is distinct from an empty list for
			// zero items.
			return null;
		}
		
		public static void PurchaseFullVersion()
		{
			if (Application.platform == RuntimePlatform.OSXWebPlayer || Application.platform == RuntimePlatform.WindowsWebPlayer)
			{
				Application.ExternalEval("purchaseFullVersion()");
			}
		}
		
		public static void PurchaseItem(int itemId)
		{
			if (Application.platform == RuntimePlatform.OSXWebPlayer || Application.platform == RuntimePlatform.WindowsWebPlayer)
			{
				// The id is written into the script text as a number, for example purchaseItem(7).
				Application.ExternalEval("purchaseItem("+itemId+")");
			}
		}
		
	}
}
