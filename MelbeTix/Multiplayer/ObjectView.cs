using System;

namespace MelbeTix.Multiplayer.Events
{
	/// <summary>
	/// The shared state of one networked object: which user controls it, whether that control is locked, whether it was
	/// destroyed. A local change is applied at once and sent to the room; a change from another player raises onUpdateView
	/// (or onDestroyed).
	/// </summary>
	public class ObjectView
	{
		readonly ObjectViewPool pool;
		internal int controller = -1;
		internal bool locked;
		internal bool destroyed;

		public Action<ObjectView> onUpdateView;
		public Action<ObjectView> onDestroyed;
		public MuseEventFunction onCustomEvent;

		internal ObjectView(ObjectViewPool pool, int id, int type)
		{
			this.pool = pool;
			Id = id;
			Type = type;
		}

		public int Id { get; private set; }
		public int Type { get; private set; }

		/// <summary>
		/// The controlling user's id, -1 for none.
		/// </summary>
		public int Controller
		{
			get { return controller; }
			set { controller = value; pool.Publish(this); }
		}

		public bool HaveControl { get { return controller >= 0 && controller == MuseEventClient.LocalUserId; } }
		public bool IsUncontrolled { get { return controller < 0; } }
		public bool IsLocked { get { return locked; } }

		public void Lock() { locked = true; pool.Publish(this); }
		public void ReleaseLock() { locked = false; pool.Publish(this); }
		public void MarkDestroyed() { destroyed = true; pool.Publish(this); }

		internal void Apply(int controller, bool locked, bool destroyed)
		{
			this.controller = controller;
			this.locked = locked;
			if (destroyed && !this.destroyed)
			{
				this.destroyed = true;
				if (onDestroyed != null) onDestroyed(this);
			}
			else if (onUpdateView != null)
				onUpdateView(this);
		}

		internal void Receive(MuseEvent evt)
		{
			if (onCustomEvent != null) onCustomEvent(evt);
		}
	}
}
