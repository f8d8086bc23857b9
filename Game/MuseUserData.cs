/*
 * Builds UserData from a MuseUser, keyed by the universe key and the user's id, and copies the
 * name and icon URL. The static helpers set the shared LocalUser from SolraLio.User, falling back
 * to a single anonymous instance made once in the static constructor.
 */
using MelbeTix;
using System.Collections;

public class MuseUserData : UserData {
	private static readonly MuseUserData AnonymousMuseUser;
	
	private MuseUser backingUser;

	public MuseUserData(UserKey rawUser) : base(rawUser) {
	}
	
	public MuseUserData(MuseUser user) : base(new UserKey(UserKey.MUSE_UNIVERSE_KEY, (ulong) user.Id)) {
		backingUser = user;
		PersonaName = user.Name;
		AvatarUrl = user.IconUrl;
	}
	
	static MuseUserData() {
		UserKey key = new UserKey(0,0);
		AnonymousMuseUser = new MuseUserData(key);
	}

	public ArrayList Friends {
		get {
			// A user keyed without a MuseUser, such as the anonymous one, has no friends.
			return backingUser != null ? backingUser.Friends : new ArrayList();
		}
	}
	
	public static void PopulateLocalUser() {
		if (SolraLio.User != null) {
			LocalUser = new MuseUserData(SolraLio.User);
		} else {
			ClearLocalUser();
		}
	}
	
	public static void ClearLocalUser() {
		SolraLio.NullUser();
		LocalUser = AnonymousMuseUser;
	}
}
