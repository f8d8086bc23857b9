// Stand-in for the Steam client's persona change callback (MelbeTix.Steam.User): whose persona changed and whether the avatar did.
namespace MelbeTix.Steam.User
{
	public class PersonaChangeEvent
	{
		internal PersonaChangeEvent(ulong accountIdLong, bool changedAvatar)
		{
			AccountIDLong = accountIdLong;
			ChangedAvatar = changedAvatar;
		}

		public ulong AccountIDLong { get; }
		public bool ChangedAvatar { get; }
	}
}
