/*
 * Event payloads that carry the UserData they concern; the error subclass adds a message and, when
 * built from an exception, that exception as its cause.
 */
using System;

public class UserDataEvent {
    private UserData user;
 
    public UserDataEvent(UserData user) {
        this.User = user;
        
    }
    
    public UserData User { 
        get { return user; } 
        protected set { user = value; } 
    }
}

public class UserDataErrorEvent : UserDataEvent {
    private string message;
    private Exception cause;

    public UserDataErrorEvent(UserData user, string message) : base(user) {
        this.Message = message;
    }
    /// <summary>
    /// The cause must not be null, since its Message is read here.
    /// </summary>
    public UserDataErrorEvent(UserData user, Exception cause) : base(user) {
        this.Cause = cause;
        this.Message = cause.Message;
    }
    
    public string Message { 
        get { return message; } 
        protected set { message = value; } 
    }
    public Exception Cause { 
        get { return cause; } 
        protected set { cause = value; } 
    }

    /// <summary>
    /// False for errors built from a message alone.
    /// </summary>
    public bool WasException {
        get { return Cause != null; }
    }
}
