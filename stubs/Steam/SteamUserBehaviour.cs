// Stand-in for the Steam client's script base class (MelbeTix.Steam): SteamAPI.RunCallbacks hands it persona changes.
using UnityEngine;

namespace MelbeTix.Steam
{
	public class SteamUserBehaviour : MonoBehaviour
	{
		public SteamUserBehaviour() { }

		public virtual void PersonaChanged(User.PersonaChangeEvent ev) { }
	}
}
