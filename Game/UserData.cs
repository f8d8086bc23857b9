/*
 * Holds a user's key, display name and avatar URL, and raises events when the name or URL changes.
 * Equality and hashing use only RawUser, so two instances with the same key are equal. The static
 * LocalUser is set only by subclasses.
 */
using System;

/// <Summary>
/// Abstracts away all of the solution specific user linking work
/// </Summary> 
public abstract class UserData : IUserData {
    private static UserData localUser = null;

    private UserKey rawUser;
    private string personaName;
    private string avatarUrl;
    private bool isLocalUser;

    //Listenable Events

    public event PersonaLoadedHandler PersonaLoaded {
        // A listener added after a non-empty name is already set is called at once, so late
        // subscribers still get it; a null or empty name calls nothing.
        add {
            PersonaEventStorage += value;
            
            if (this.PersonaName != null && PersonaName.Length > 0) {
                value(new UserDataEvent(this));
            }
        }
        remove {
            PersonaEventStorage -= value;
        }
    }
    
    private PersonaLoadedHandler PersonaEventStorage;
    
    public event AvatarUrlLoadedHandler AvatarUrlLoaded {
        add {
            AvatarEventStorage += value;
            
            if (this.AvatarUrl != null && AvatarUrl.Length > 0) {
                value(new UserDataEvent(this));
            }
        }
        remove {
            AvatarEventStorage -= value;
        }
    }
    
    private AvatarUrlLoadedHandler AvatarEventStorage;

    public event UserLoadFailedHandler LoadFailed;
    
    //Public Properties
    
    public static UserData LocalUser {
        get { return localUser; }
        protected set { localUser = value; }
    }
   
    public UserKey RawUser { 
        get { return rawUser; } 
        private set { rawUser = value; } 
    }
    public string PersonaName {
        get { return personaName; }
        set {
            // Fires only on a real change, so setting the same value again raises no event.
            if (personaName != value) {
                personaName = value;
                ThrowPersonaEvent();
            }
        }
    }
    public string AvatarUrl {
        get { return avatarUrl; }
        set {
            if (avatarUrl != value) {
                avatarUrl = value;
                ThrowAvatarEvent();
            }
        }
    }
    public bool IsLocalUser {
        get { return isLocalUser; } 
        protected set { isLocalUser = value; }
    }
    
    //Public Member Functions

    public UserData(UserKey rawUser) {
        this.RawUser = rawUser;
        // The fields are already null, so these assignments raise no events.
        this.PersonaName = null;
        this.AvatarUrl = null;
    }
    
    //Protected Member Functions
    
    protected void ThrowPersonaEvent() {
        if (PersonaEventStorage != null) {
            PersonaEventStorage(new UserDataEvent(this));
        }
    }
    protected void ThrowAvatarEvent() {
        if (AvatarEventStorage != null) {
            AvatarEventStorage(new UserDataEvent(this));
        }
    }
    
    //Public Funcitons Required For Core Functioning
    
    public override int GetHashCode() {
        return RawUser.GetHashCode();
    }
    
    /// <summary>
    /// Any UserData subclass with an equal key matches, whatever its name or avatar.
    /// </summary>
    public override bool Equals(object o) {
        return (o != null) && (o is UserData) && ((UserData)o).RawUser.Equals(RawUser);
    }
}
