using System;
using System.Collections;
using System.Collections.Generic;

namespace MelbeTix.Multiplayer.Events
{
	/// <summary>
	/// The object views of one room, by id. Without a client (an offline game) changes stay local.
	/// </summary>
	public class ObjectViewPool
	{
		readonly MuseEventClient client;
		readonly int roomId;
		readonly Dictionary<int, ObjectView> views = new Dictionary<int, ObjectView>();
		int created;

		internal ObjectViewPool(MuseEventClient client, int roomId)
		{
			this.client = client;
			this.roomId = roomId;
		}

		/// <summary>
		/// The view of an object every player has under the same id (a scene object); one already heard of is reused.
		/// </summary>
		internal ObjectView Add(int id, int type)
		{
			ObjectView view;
			if (!views.TryGetValue(id, out view))
				views[id] = view = new ObjectView(this, id, type);
			return view;
		}

		/// <summary>
		/// A new view under an id made from the local user's id, told to the other players.
		/// </summary>
		internal ObjectView Create(int type)
		{
			ObjectView view = Add((MuseEventClient.LocalUserId << 16) | ++created, type);
			Publish(view);
			return view;
		}

		internal void Publish(ObjectView view)
		{
			if (client != null) client.Publish(view, roomId);
		}

		internal void Receive(Hashtable msg)
		{
			ObjectView view;
			if ((string) msg["kind"] == "event")
			{
				if (!views.TryGetValue(Convert.ToInt32(msg["subject"]), out view)) return;
				MuseEvent evt = new MuseEvent();
				evt.Subject = view.Id;
				evt.Name = (string) msg["name"];
				evt.Data = msg["data"] as Hashtable ?? new Hashtable();
				view.Receive(evt);
			}
			else
				Add(Convert.ToInt32(msg["id"]), Convert.ToInt32(msg["type"])).Apply(Convert.ToInt32(msg["controller"]), Convert.ToBoolean(msg["locked"]), Convert.ToBoolean(msg["destroyed"]));
		}
	}
}
