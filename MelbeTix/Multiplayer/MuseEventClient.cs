using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using SmartFoxClientAPI;
using SmartFoxClientAPI.Data;

namespace MelbeTix.Multiplayer.Events
{
	/// <summary>
	/// The game's own traffic over the SmartFox link: lag and the server's clock from pings, the variables of listed lobbies,
	/// users removed from rooms, and per room the object views and custom events (sent as objects to the room).
	/// </summary>
	public class MuseEventClient
	{
		static int serverTime;
		static readonly Stopwatch sinceServerTime = new Stopwatch();

		/// <summary>
		/// The server's clock in milliseconds, from the last ping; 0 before any.
		/// </summary>
		public static int EstimatedServerTime
		{
			get { return sinceServerTime.IsRunning ? serverTime + (int) sinceServerTime.ElapsedMilliseconds : 0; }
		}

		public static int LocalUserId { get; internal set; } = -1;

		/// <summary>
		/// Half the last ping's round trip, in milliseconds.
		/// </summary>
		public int Lag;
		public Action<Room, IDictionary> onPublicRoomVarsUpdate;
		public Action<int, int, int> onUserRemoved;

		readonly SmartFoxClient fox;
		readonly Dictionary<int, ObjectViewPool> pools = new Dictionary<int, ObjectViewPool>();

		internal MuseEventClient(SmartFoxClient fox)
		{
			this.fox = fox;
		}

		internal void Attach()
		{
			SFSEvent.onRoundTripResponse += OnRoundTrip;
			SFSEvent.onPublicRoomVariables += OnPublicRoomVariables;
			SFSEvent.onUserRemoved += OnUserRemoved;
			SFSEvent.onObjectReceived += OnObjectReceived;
		}

		internal void Detach()
		{
			SFSEvent.onRoundTripResponse -= OnRoundTrip;
			SFSEvent.onPublicRoomVariables -= OnPublicRoomVariables;
			SFSEvent.onUserRemoved -= OnUserRemoved;
			SFSEvent.onObjectReceived -= OnObjectReceived;
		}

		public ObjectViewPool GetObjects(int roomId)
		{
			ObjectViewPool pool;
			if (!pools.TryGetValue(roomId, out pool))
				pools[roomId] = pool = new ObjectViewPool(this, roomId);
			return pool;
		}

		/// <summary>
		/// Asks for the variables of the lobbies on these channels; they come back through onPublicRoomVarsUpdate.
		/// </summary>
		public void RequestGameListUpdate(string[] channels)
		{
			if (channels.Length > 0) fox.GetRoomVariables(channels);
		}

		internal void Send(MuseEvent evt, int roomId)
		{
			Hashtable msg = new Hashtable();
			msg["kind"] = "event";
			msg["room"] = roomId;
			msg["subject"] = evt.Subject;
			msg["name"] = evt.Name;
			msg["data"] = evt.Data;
			fox.SendObject(msg, roomId);
		}

		internal void Publish(ObjectView view, int roomId)
		{
			Hashtable msg = new Hashtable();
			msg["kind"] = "view";
			msg["room"] = roomId;
			msg["id"] = view.Id;
			msg["type"] = view.Type;
			msg["controller"] = view.controller;
			msg["locked"] = view.locked;
			msg["destroyed"] = view.destroyed;
			fox.SendObject(msg, roomId);
		}

		void OnRoundTrip(int elapsed, int time)
		{
			Lag = elapsed / 2;
			serverTime = time + Lag;
			sinceServerTime.Restart();
		}

		void OnPublicRoomVariables(Room room, Hashtable vars)
		{
			if (onPublicRoomVarsUpdate != null) onPublicRoomVarsUpdate(room, vars);
		}

		void OnUserRemoved(int userId, int roomId, int reason)
		{
			if (onUserRemoved != null) onUserRemoved(userId, roomId, reason);
		}

		void OnObjectReceived(Hashtable obj, User sender)
		{
			if (obj["room"] != null) GetObjects(Convert.ToInt32(obj["room"])).Receive(obj);
		}
	}
}
