using System;

/// <summary>
/// A structure used to encapsulate the universe key and userId key in a class for HashMap lookup purposes
/// </summary>
public struct UserKey {

    /// <summary>
	/// Universe key Type 0: internal universe type for users not logged into a 3rd party service.  System will default to here
	/// </summary>
	public const int MUSE_UNIVERSE_KEY = 0;
	
	/// <summary>
	/// Universe key Type 1: universe type for users logged into Steam. 
	/// </summary>
	public const int STEAM_UNIVERSE_KEY = 1;
	
	/// <summary>
	/// Universe key, see public const ints for more details
	/// </summary>
    private uint universeKey;
    
    /// <summary>
    /// The user ID.
    /// UserId is a long. The upper 32-bits represent the service provider
    /// while the lower 32-bits represent the user ID.
    /// </summary>
    private ulong userId;
    
    /// <summary>
    /// Initialize the user key
    /// </summary>
    /// <param name="UniverseKey">The universe the user resides in</param>
    /// <param name="UserId">User's id</param>
    public UserKey (uint UniverseKey, ulong UserId) : this () {
        this.UniverseKey = UniverseKey;
        this.UserId = UserId;
    }
    
    /// <summary>
    /// A const indicating the mask used to determine the universe type from the universe key
    /// </summary>
    private static uint UNIVERSE_PROVIDER_MASK = 0x0FFF;
    
    /// <summary>
    /// Returns the universe key.
    /// </summary>
    public uint UniverseKey {
        get { return universeKey; }
        private set { universeKey = value; }
    }
    
    /// <summary>
    /// Return the provider id (from the universe key) of the user
    /// </summary>
    public uint ProviderId {
        // Only the low 12 bits of the universe key count as the provider; a key of 0x1001 gives
        // provider 1.
        get { return universeKey & UNIVERSE_PROVIDER_MASK; }
    }
    
    /// <summary>
    /// Returns the user id;
    /// </summary>
    public ulong UserId {
        get { return userId; }
        private set { userId = value; }
    }
    
    
    /// <summary>
    /// Create a bit more random hash code below.  The codes could technically be any int but the hash code is compatible with other hash tables that
    /// employ a prime number technique or are similar to Java etc.  (i.e. HashTable)
    /// 
    /// The implementation of the hash works as follows.  It uses bit twiddling to mix the universe key and both halves of the user id.
    /// </summary>
    /// <returns>An int value consisting of some random data combined using bit twiddling</returns>
    public override int GetHashCode ()
    {
        // The universe key and each 32-bit half of the user id feed one lane of the mix, so ids
        // differing only in the high half still spread.
        uint a = universeKey;
        uint b = (uint) (userId >> 32);
        uint c = (uint)userId;
 
        // All arithmetic wraps in unchecked uint math; the shift pattern must stay identical or
        // stored hash-dependent layouts change order.
        a -= b; a -= c; a ^= (c >> 13);
        b -= c; b -= a; b ^= (a << 8);
        c -= a; c -= b; c ^= (b >> 13);
        a -= b; a -= c; a ^= (c >> 12);
        b -= c; b -= a; b ^= (a << 16);
        c -= a; c -= b; c ^= (b >> 5);
        a -= b; a -= c; a ^= (c >> 3);
        b -= c; b -= a; b ^= (a << 10);
        c -= a; c -= b; c ^= (b >> 15);
 
        // The final lane is reinterpreted as signed, so negative hash codes are normal.
        return (int) c;
    }
    
    /// <summary>
    /// Utility method to determine whether one user key is equal to another to replace the default equals method
    /// </summary>
    /// <param name="o">Object to check whether it is equal to this user key</param>
    public override bool Equals (object o)
    {
        // A boxed UserKey is required; any other type or null compares unequal.
        bool equal = (o != null && o is UserKey);
        if (equal) {
            equal = ((UserKey) o).UniverseKey == UniverseKey ;
            // Both fields must match, which keeps Equals consistent with the hash that mixes both.
            equal &= ((UserKey) o).UserId == UserId;
        }
        return equal;
    }
    
    // A test main method to validated the hash codes are fairly random.
    public static void Main () {
        // Prints hashes for keys 0..99 in universe 0 so consecutive ids can be eyeballed for
        // spread.
        for (uint count = 0; count < 100; count++) {
            UserKey key = new UserKey (0, count);
            Console.WriteLine ("0x" + key.GetHashCode ().ToString ("X8"));
        }
    }
    
}
