// Stand-in for the game engine's coroutines and yield instructions (UnityEngine): Coroutine, WaitForSeconds, WaitForFixedUpdate, AsyncOperation.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForFixedUpdate : YieldInstruction { }

	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; }
	}

	/// A running routine: a stack of enumerators (a yielded IEnumerator runs nested) and what the top one waits for.
	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour owner;
		internal readonly string methodName;
		readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		object waitingFor;
		float resumeAt;
		internal bool done;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			this.owner = owner;
			this.methodName = methodName;
			stack.Push(routine);
		}

		internal void Stop()
		{
			done = true;
			owner.coroutines.Remove(this);
		}

		/// True when what the routine waits for is over, in the phase given: "update" or "fixed".
		internal bool Ready(string phase)
		{
			if (done) return false;
			switch (waitingFor)
			{
				case WaitForFixedUpdate _: return phase == "fixed";
				case WaitForSeconds _: return phase == "update" && Time.time >= resumeAt;
				case Coroutine c: return phase == "update" && c.done;
				case AsyncOperation op: return phase == "update" && op.isDone;
				case WWW www: return phase == "update" && www.isDone;
				default: return phase == "update";
			}
		}

		internal void Advance()
		{
			while (!done)
			{
				IEnumerator top = stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e)
				{
					Debug.LogException(e);
					Stop();
					return;
				}
				if (!more)
				{
					stack.Pop();
					if (stack.Count == 0) { Stop(); return; }
					continue;
				}
				object yielded = top.Current;
				if (yielded is IEnumerator nested) { stack.Push(nested); continue; }
				waitingFor = yielded;
				if (yielded is WaitForSeconds wait) resumeAt = Time.time + wait.seconds;
				return;
			}
		}
	}
}
