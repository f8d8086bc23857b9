// Stand-in for the Steam client's start-up error (MelbeTix.Steam).
using System;

namespace MelbeTix.Steam
{
	public class SteamException : Exception
	{
		public SteamException(string message) : base(message) { }
	}
}
