// Stand-in for the game server's "MuseEvents" extension (the nest's server side): QueryHandler, InventoryHandler,
// NestObjectHandler and MissionHandler answer "<handler>.<action>" requests from the nest's state, started from a data file.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;

/// The state: the item catalogue, the store, the texts, the missions and collectible sets, and each player (found by login
/// name): inventory with the basic attributes, nest objects on plant zones with their timers, loots, missions under way, and
/// the cares neighbours left. A reply is {"_cmd": the request's command, "success", "data", "error"}.
public sealed class MuseEvents
{
	const int Energy = 7, MaxEnergy = 6, Ripe = 1000, Construct = 999, Harvested = -1, ObstacleCleared = -2;

	sealed class Refused : Exception { public Refused(string error) : base(error) { } }

	sealed class Player
	{
		public int Id;
		public string Name;
		public List<int> Neighbors;
		public readonly SortedDictionary<int, int> Inventory = new SortedDictionary<int, int>();
		public readonly List<NestObject> Objects = new List<NestObject>();
		public readonly List<Loot> Loots = new List<Loot>();
		public readonly List<MissionState> Missions = new List<MissionState>();
		public double EnergyAt;
	}

	sealed class NestObject { public int Id, Item, Zone; public double ReadyAt; public bool Built; }
	sealed class Loot { public int Id, Item, Quantity; public int? Zone; }
	sealed class MissionState { public JsonObject Def; public int[] Achieved; }
	sealed class Care { public Player Carer, Owner; public int Target; }

	/// What an action did, for its reply: the inventory changes, and the missions and loots it brought.
	sealed class Outcome
	{
		public readonly JsonArray Changes = new JsonArray(), NewMissions = new JsonArray(), Completed = new JsonArray(),
			Progressed = new JsonArray(), NewLoots = new JsonArray();
	}

	readonly Stopwatch clock = Stopwatch.StartNew();
	readonly JsonObject data;
	readonly Dictionary<int, JsonObject> items = new Dictionary<int, JsonObject>();
	readonly List<Player> players = new List<Player>();
	readonly List<Care> cares = new List<Care>();
	readonly double regrow;
	int lastObjectId, lastLootId;

	/// Loads the data file and answers the "MuseEvents" extension of that server.
	public static void Register(GameServer server, string dataFile)
	{
		server.Extensions["MuseEvents"] = new MuseEvents(JsonNode.Parse(File.ReadAllText(dataFile)).AsObject()).Handle;
	}

	MuseEvents(JsonObject data)
	{
		this.data = data;
		regrow = (int) data["energyRegrowSeconds"];
		foreach (JsonNode item in data["items"].AsArray()) items[(int) item["id"]] = item.AsObject();
		foreach (JsonNode p in data["players"].AsArray())
		{
			Player player = new Player { Id = (int) p["id"], Name = (string) p["name"], Neighbors = p["neighbors"].AsArray().Select(n => (int) n).ToList() };
			foreach (var pair in p["inventory"].AsObject()) player.Inventory[int.Parse(pair.Key)] = (int) pair.Value;
			foreach (JsonNode o in p["objects"].AsArray())
			{
				NestObject obj = new NestObject { Id = (int) o["id"], Item = (int) o["item"], Zone = (int) o["plantZoneId"], ReadyAt = (int?) o["readyIn"] ?? 0 };
				player.Objects.Add(obj);
				lastObjectId = Math.Max(lastObjectId, obj.Id);
			}
			foreach (JsonNode l in p["loots"].AsArray())
			{
				player.Loots.Add(new Loot { Id = (int) l["id"], Item = (int) l["item"], Quantity = (int) l["quantity"], Zone = (int?) l["lootZoneId"] });
				lastLootId = Math.Max(lastLootId, (int) l["id"]);
			}
			foreach (JsonNode m in p["missions"].AsArray()) player.Missions.Add(Start((int) m));
			players.Add(player);
		}
	}

	double Now { get { return clock.Elapsed.TotalSeconds; } }

	JsonNode Handle(GameServer server, ServerUser user, string command, JsonNode parameters)
	{
		JsonObject reply = new JsonObject { ["_cmd"] = command };
		try
		{
			Player player = players.Find(p => p.Name == user.Name) ?? throw new Refused("unknown_player");
			Regrow(player);
			JsonObject args = parameters as JsonObject ?? new JsonObject();
			reply["data"] = command switch
			{
				"QueryHandler.getAllItems" => new JsonArray(items.Values.Select(i => i.DeepClone()).ToArray()),
				"QueryHandler.getStoreItems" => new JsonArray(data["store"].AsArray().Select(s => (JsonNode) new JsonObject
				{
					["id"] = s["id"].DeepClone(),
					["purchaseFlag"] = new JsonObject { ["canBuy"] = s["canBuy"].DeepClone(), ["reasonText"] = s["reasonText"]?.DeepClone() }
				}).ToArray()),
				"QueryHandler.getAllTexts" => data["texts"].DeepClone(),
				"QueryHandler.getNextEnergyRegrowTime" => (int) Math.Ceiling(regrow - (Now - player.EnergyAt)),
				"InventoryHandler.getInventories" => new JsonArray(player.Inventory.Select(i => (JsonNode) Entry(i.Key, i.Value)).ToArray()),
				"InventoryHandler.use" => Use(player, (int) args["itemId"], (int?) args["plantZoneId"], false),
				"InventoryHandler.buy" => Use(player, (int) args["itemId"], (int?) args["plantZoneId"], true),
				"InventoryHandler.getCollectibles" => new JsonArray(data["sets"].AsArray().Select(s => (JsonNode) Set(player, s.AsObject())).ToArray()),
				"InventoryHandler.turnInCollectibleSet" => TurnIn(player, (int) args["setId"]),
				"NestObjectHandler.getNest" => GetNest(player, (int?) args["playerId"] ?? player.Id),
				"NestObjectHandler.care" => CareOwn(player, Own(player, (int) args["objectId"])),
				"NestObjectHandler.neighborCare" => NeighborCare(player, (int) args["objectId"]),
				"NestObjectHandler.acceptNeighborCare" => AcceptCares(player, (int) args["playerId"], (bool) args["accept"]),
				"NestObjectHandler.clear" => Clear(player, (int) args["objectId"]),
				"NestObjectHandler.loot" => TakeLoot(player, (int) args["lootId"]),
				"NestObjectHandler.move" => Move(player, Own(player, (int) args["objectId"]), (int) args["plantZoneId"]),
				"MissionHandler.getMissions" => new JsonArray(player.Missions.Select(m => (JsonNode) MissionJson(m, true)).ToArray()),
				_ => throw new Refused("unknown_command")
			};
			reply["success"] = true;
		}
		catch (Refused e)
		{
			reply["success"] = false;
			reply["error"] = e.Message;
		}
		return reply;
	}

	// ---- inventory

	static JsonObject Entry(int item, int count) { return new JsonObject { ["item"] = new JsonObject { ["id"] = item }, ["count"] = count }; }

	static int Count(Player p, int item) { return p.Inventory.TryGetValue(item, out int n) ? n : 0; }

	/// Changes a count (never below 0) and records the change for the reply.
	static void Change(Player p, int item, int delta, Outcome outcome)
	{
		int before = Count(p, item);
		p.Inventory[item] = Math.Max(0, before + delta);
		if (p.Inventory[item] != before) outcome.Changes.Add(Entry(item, p.Inventory[item] - before));
	}

	/// Entries {"item":{"id"},"count"} (the client's shape) or {"item","count"} (the data file's).
	static int ItemOf(JsonNode entry) { return entry["item"] is JsonObject o ? (int) o["id"] : (int) entry["item"]; }

	static bool Owns(Player p, JsonNode entries)
	{
		return entries == null || entries.AsArray().All(e => Count(p, ItemOf(e)) >= (int) e["count"]);
	}

	static void Give(Player p, JsonNode entries, int sign, Outcome outcome)
	{
		if (entries != null)
			foreach (JsonNode e in entries.AsArray()) Change(p, ItemOf(e), sign * (int) e["count"], outcome);
	}

	/// Energy comes back one point every energyRegrowSeconds up to the maximum, counted from the last point (or from when it
	/// was last full).
	void Regrow(Player p)
	{
		int points = (int) ((Now - p.EnergyAt) / regrow);
		if (Count(p, Energy) >= Count(p, MaxEnergy)) p.EnergyAt = Now;
		else if (points > 0)
		{
			p.Inventory[Energy] = Math.Min(Count(p, MaxEnergy), Count(p, Energy) + points);
			p.EnergyAt = Count(p, Energy) >= Count(p, MaxEnergy) ? Now : p.EnergyAt + points * regrow;
		}
	}

	/// Using a plant-type item on a free plant zone plants it; any other item applies its "use" effects. Buying first checks the
	/// store flag, the prerequisites and the price, pays, and then plants the item or puts it in the inventory.
	JsonObject Use(Player p, int itemId, int? zone, bool buy)
	{
		JsonObject item = items.TryGetValue(itemId, out JsonObject found) ? found : throw new Refused("unknown_item");
		Outcome outcome = new Outcome();
		if (zone != null && (item["plantZoneType"] == null || p.Objects.Exists(o => o.Zone == zone))) throw new Refused("zone_not_free");
		if (buy)
		{
			JsonNode entry = data["store"].AsArray().FirstOrDefault(s => (int) s["id"] == itemId);
			if (entry == null || (string) entry["canBuy"] != "OK") throw new Refused("not_in_store");
			if (!Owns(p, item["prerequisites"]) || !Owns(p, item["storePrice"])) throw new Refused("not_enough_items");
			Give(p, item["storePrice"], -1, outcome);
			if (zone == null) Change(p, itemId, 1, outcome);
		}
		else
		{
			if (Count(p, itemId) < 1) throw new Refused("not_enough_items");
			if (zone == null && item["use"] == null) throw new Refused("not_usable");
			Change(p, itemId, -1, outcome);
			if (zone == null) Give(p, item["use"], 1, outcome);
		}
		JsonArray planted = new JsonArray();
		if (zone != null)
		{
			NestObject obj = new NestObject { Id = ++lastObjectId, Item = itemId, Zone = zone.Value, ReadyAt = Now + Grow(itemId) };
			p.Objects.Add(obj);
			planted.Add(ObjectJson(obj));
		}
		Progress(p, buy ? "buy" : "use", itemId, outcome);
		JsonObject reply = new JsonObject { ["plantedObjects"] = planted };
		return Finish(reply, outcome, "realInventoryChange");
	}

	JsonObject Set(Player p, JsonObject set)
	{
		JsonArray owned = new JsonArray(set["items"].AsArray().Select(i => (JsonNode) Entry((int) i, Count(p, (int) i))).ToArray());
		return new JsonObject
		{
			["id"] = set["id"].DeepClone(),
			["exchangeable"] = set["items"].AsArray().All(i => Count(p, (int) i) > 0),
			["name"] = set["name"].DeepClone(),
			["items"] = owned,
			["rewards"] = new JsonArray(set["rewards"].AsArray().Select(r => (JsonNode) Entry(ItemOf(r), (int) r["count"])).ToArray())
		};
	}

	/// One of each item of a complete set is given up for the set's rewards.
	JsonObject TurnIn(Player p, int setId)
	{
		JsonObject set = data["sets"].AsArray().FirstOrDefault(s => (int) s["id"] == setId)?.AsObject() ?? throw new Refused("unknown_set");
		if (!(bool) Set(p, set)["exchangeable"]) throw new Refused("set_not_complete");
		Outcome outcome = new Outcome();
		foreach (JsonNode i in set["items"].AsArray()) Change(p, (int) i, -1, outcome);
		Give(p, set["rewards"], 1, outcome);
		Progress(p, "turnIn", setId, outcome);
		return Finish(new JsonObject(), outcome, "realInventoryChange");
	}

	// ---- the nest

	string Type(int item) { return ((string) items[item]["type"]).ToUpperInvariant(); }
	int Grow(int item) { return (int?) items[item]["growSeconds"] ?? 0; }
	bool Grows(NestObject o) { string t = Type(o.Item); return t == "PLANT" || t == "ANIMAL" || t == "BUILDING" && o.Built; }

	/// The object as the client reads it: seconds left until ripe and until withered (-1: never), and the stage: 1 growing,
	/// 1000 ripe (an obstacle is always ready to clear), 999 a building still to be built.
	JsonObject ObjectJson(NestObject o, int stage = 0)
	{
		int? wither = (int?) items[o.Item]["witherSeconds"];
		if (stage == 0)
			stage = Type(o.Item) == "BUILDING" && !o.Built ? Construct : !Grows(o) && Type(o.Item) != "OBSTACLE" ? 1 : Now >= o.ReadyAt ? Ripe : 1;
		return new JsonObject
		{
			["id"] = o.Id,
			["readyTime"] = Grows(o) ? (int) Math.Ceiling(Math.Max(0, o.ReadyAt - Now)) : 0,
			["stage"] = stage,
			["witherTime"] = Grows(o) && wither != null ? (int) Math.Ceiling(Math.Max(0, o.ReadyAt + wither.Value - Now)) : -1,
			["plantZoneId"] = o.Zone,
			["item"] = new JsonObject { ["id"] = o.Item }
		};
	}

	static JsonObject LootJson(Loot l)
	{
		return new JsonObject { ["id"] = l.Id, ["item"] = new JsonObject { ["id"] = l.Item }, ["quantity"] = l.Quantity, ["lootZoneId"] = l.Zone };
	}

	static JsonObject Target(int id) { return new JsonObject { ["target"] = new JsonObject { ["id"] = id } }; }

	/// Someone's nest as the viewer sees it: a neighbour may tend what is not a decoration and not yet tended by them; the owner
	/// sees the loots and the cares neighbours left, a visitor their own cares there.
	JsonObject GetNest(Player viewer, int ownerId)
	{
		Player owner = players.Find(p => p.Id == ownerId);
		if (owner == null || owner != viewer && !viewer.Neighbors.Contains(ownerId)) throw new Refused("not_a_neighbor");
		bool my = owner == viewer;
		JsonArray objects = new JsonArray();
		foreach (NestObject o in owner.Objects)
		{
			JsonObject json = ObjectJson(o);
			json["neighborCareable"] = !my && Type(o.Item) != "DECORATION" && !cares.Exists(c => c.Carer == viewer && c.Target == o.Id);
			objects.Add(json);
		}
		return new JsonObject
		{
			["my"] = my,
			["objects"] = objects,
			["loots"] = new JsonArray(my ? owner.Loots.Select(l => (JsonNode) LootJson(l)).ToArray() : new JsonNode[0]),
			["neighborCares"] = new JsonArray(my ? cares.Where(c => c.Owner == owner).Select(c => (JsonNode) new JsonObject
			{
				["player"] = new JsonObject { ["id"] = c.Carer.Id, ["name"] = c.Carer.Name },
				["target"] = new JsonObject { ["id"] = c.Target }
			}).ToArray() : new JsonNode[0]),
			["myCares"] = new JsonArray(cares.Where(c => c.Carer == viewer && c.Owner == owner).Select(c => (JsonNode) Target(c.Target)).ToArray())
		};
	}

	static NestObject Own(Player p, int objectId)
	{
		return p.Objects.Find(o => o.Id == objectId) ?? throw new Refused("no_such_object");
	}

	/// Tending costs a point of energy: it clears an obstacle, builds a building from its materials, harvests a ripe plant or
	/// animal (which then grows again) or revives a withered plant.
	JsonObject CareOwn(Player p, NestObject o)
	{
		string type = Type(o.Item);
		JsonObject item = items[o.Item];
		if (type == "DECORATION") throw new Refused("not_careable");
		if (Count(p, Energy) < 1) throw new Refused("not_enough_energy");
		Outcome outcome = new Outcome();
		int stage = 0;
		if (type == "OBSTACLE")
		{
			p.Objects.Remove(o);
			Give(p, item["harvest"], 1, outcome);
			stage = ObstacleCleared;
		}
		else if (type == "BUILDING" && !o.Built)
		{
			if (!Owns(p, item["materials"])) throw new Refused("not_enough_materials");
			Give(p, item["materials"], -1, outcome);
			o.Built = true;
			o.ReadyAt = Now + Grow(o.Item);
		}
		else
		{
			if (Now < o.ReadyAt) throw new Refused("not_ready");
			int? wither = (int?) item["witherSeconds"];
			if (wither == null || Now < o.ReadyAt + wither.Value)
			{
				Give(p, item["harvest"], 1, outcome);
				if (item["loot"] != null) Drop(p, (int) item["loot"]["item"], (int) item["loot"]["quantity"], outcome);
			}
			o.ReadyAt = Now + Grow(o.Item);
		}
		Change(p, Energy, -1, outcome);
		Progress(p, "care", o.Item, outcome);
		return Finish(new JsonObject { ["plantedObjects"] = new JsonArray(ObjectJson(o, stage)) }, outcome, "inventoryChange");
	}

	void Drop(Player p, int item, int quantity, Outcome outcome)
	{
		Loot loot = new Loot { Id = ++lastLootId, Item = item, Quantity = quantity };
		p.Loots.Add(loot);
		outcome.NewLoots.Add(LootJson(loot));
	}

	/// Tending a neighbour's object leaves a care the owner may accept, at most neighborCareLimit waiting in one nest; the
	/// helper is rewarded at once.
	JsonObject NeighborCare(Player p, int objectId)
	{
		Player owner = players.Find(o => o != p && p.Neighbors.Contains(o.Id) && o.Objects.Exists(x => x.Id == objectId)) ?? throw new Refused("no_such_object");
		if (Type(Own(owner, objectId).Item) == "DECORATION") throw new Refused("not_careable");
		if (cares.Exists(c => c.Carer == p && c.Target == objectId)) throw new Refused("already_cared");
		if (cares.Count(c => c.Carer == p && c.Owner == owner) >= (int) data["neighborCareLimit"]) throw new Refused("too_many_cares");
		cares.Add(new Care { Carer = p, Owner = owner, Target = objectId });
		Outcome outcome = new Outcome();
		Give(p, data["neighborCareReward"], 1, outcome);
		Progress(p, "neighborCare", Own(owner, objectId).Item, outcome);
		return Finish(new JsonObject(), outcome, "inventoryChange");
	}

	/// The owner takes or turns down a neighbour's cares: taken, each tended object still there is ripe at once (an obstacle
	/// or a building still to be built is left as it is) and the owner is rewarded.
	JsonObject AcceptCares(Player p, int carerId, bool accept)
	{
		List<Care> left = cares.FindAll(c => c.Owner == p && c.Carer.Id == carerId);
		cares.RemoveAll(left.Contains);
		Outcome outcome = new Outcome();
		JsonArray planted = new JsonArray();
		if (accept)
			foreach (Care c in left)
			{
				NestObject o = p.Objects.Find(x => x.Id == c.Target);
				if (o == null) continue;
				if (Grows(o)) o.ReadyAt = Math.Min(o.ReadyAt, Now);
				planted.Add(ObjectJson(o));
				Give(p, data["acceptedCareReward"], 1, outcome);
			}
		return Finish(new JsonObject { ["plantedObjects"] = planted }, outcome, "inventoryChange");
	}

	/// An object already gone is no error (the client may ask twice); obstacles are cleared by tending them.
	JsonObject Clear(Player p, int objectId)
	{
		NestObject o = p.Objects.Find(x => x.Id == objectId);
		JsonArray cleared = new JsonArray();
		Outcome outcome = new Outcome();
		if (o != null)
		{
			if (Type(o.Item) == "OBSTACLE") throw new Refused("not_clearable");
			p.Objects.Remove(o);
			cleared.Add(new JsonObject { ["id"] = o.Id, ["plantZoneId"] = o.Zone, ["item"] = new JsonObject { ["id"] = o.Item } });
			Progress(p, "clear", o.Item, outcome);
		}
		return Finish(new JsonObject { ["plantedObjects"] = cleared }, outcome, "inventoryChange");
	}

	JsonObject Move(Player p, NestObject o, int zone)
	{
		if (Type(o.Item) == "OBSTACLE" || p.Objects.Exists(x => x != o && x.Zone == zone)) throw new Refused("zone_not_free");
		o.Zone = zone;
		Outcome outcome = new Outcome();
		Progress(p, "move", o.Item, outcome);
		return Finish(new JsonObject(), outcome, "inventoryChange");
	}

	JsonObject TakeLoot(Player p, int lootId)
	{
		Loot loot = p.Loots.Find(l => l.Id == lootId) ?? throw new Refused("no_such_loot");
		p.Loots.Remove(loot);
		Outcome outcome = new Outcome();
		Change(p, loot.Item, loot.Quantity, outcome);
		Progress(p, "loot", loot.Item, outcome);
		return Finish(new JsonObject(), outcome, "inventoryChange");
	}

	// ---- missions

	MissionState Start(int id)
	{
		JsonObject def = data["missions"].AsArray().First(m => (int) m["id"] == id).AsObject();
		return new MissionState { Def = def, Achieved = new int[def["goals"].AsArray().Count] };
	}

	JsonObject MissionJson(MissionState m, bool details)
	{
		JsonObject json = new JsonObject
		{
			["id"] = m.Def["id"].DeepClone(),
			["icon"] = m.Def["icon"].DeepClone(),
			["nameText"] = m.Def["nameText"].DeepClone(),
			["goals"] = new JsonArray(m.Def["goals"].AsArray().Select((g, i) => (JsonNode) new JsonObject
			{
				["nameText"] = g["nameText"].DeepClone(),
				["achieved"] = m.Achieved[i],
				["item"] = new JsonObject { ["id"] = g["item"].DeepClone() },
				["quantity"] = g["quantity"].DeepClone(),
				["type"] = g["type"].DeepClone()
			}).ToArray()),
			["rewards"] = new JsonArray(m.Def["rewards"].AsArray().Select(r => (JsonNode) Entry(ItemOf(r), (int) r["count"])).ToArray())
		};
		if (details)
		{
			json["descriptionText"] = m.Def["descriptionText"].DeepClone();
			json["deadline"] = m.Def["deadline"]?.DeepClone();
		}
		return json;
	}

	/// An action counts for every goal of that action on that item (item 0: any); a mission whose goals are all met is
	/// completed: its rewards are given and the missions it leads to begin.
	void Progress(Player p, string action, int item, Outcome outcome)
	{
		foreach (MissionState m in p.Missions.ToList())
		{
			JsonArray goals = m.Def["goals"].AsArray();
			bool moved = false;
			for (int i = 0; i < goals.Count; i++)
				if ((string) goals[i]["type"] == action && ((int) goals[i]["item"] == 0 || (int) goals[i]["item"] == item) && m.Achieved[i] < (int) goals[i]["quantity"])
				{
					m.Achieved[i]++;
					moved = true;
				}
			if (!moved) continue;
			JsonObject id = new JsonObject { ["id"] = m.Def["id"].DeepClone() };
			if (goals.Select((g, i) => m.Achieved[i] >= (int) g["quantity"]).All(done => done))
			{
				p.Missions.Remove(m);
				outcome.Completed.Add(id);
				Give(p, m.Def["rewards"], 1, outcome);
				foreach (JsonNode next in m.Def["next"].AsArray())
				{
					MissionState started = Start((int) next);
					p.Missions.Add(started);
					outcome.NewMissions.Add(MissionJson(started, false));
				}
			}
			else outcome.Progressed.Add(id);
		}
	}

	/// The reply's data: the inventory changes under the key the client reads for that handler, and the news if any.
	static JsonObject Finish(JsonObject reply, Outcome outcome, string changeKey)
	{
		reply[changeKey] = outcome.Changes;
		if (outcome.NewMissions.Count > 0) reply["newMissions"] = outcome.NewMissions;
		if (outcome.Completed.Count > 0) reply["completedMissions"] = outcome.Completed;
		if (outcome.Progressed.Count > 0) reply["progressMissions"] = outcome.Progressed;
		if (outcome.NewLoots.Count > 0) reply["newLoots"] = outcome.NewLoots;
		return reply;
	}
}
