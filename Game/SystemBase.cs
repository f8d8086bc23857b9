using System.Collections;
using System.Collections.Generic;

public abstract class SystemBase<SystemT> : MuseSingleton<SystemT>
    where SystemT : class, new()
{
    protected bool isInitialize = false;
    protected string systemName = string.Empty;

    public bool IsInitialized
    {
        get { return isInitialize; }
    }

    protected void RegisterCallback(string action, MessageHandler handler)
    {
        MuseSingleton<NetworkManager>.Instance.RegisterCallback(systemName, action, handler);
    }

    /// <summary>
    /// Dropped silently when SmartFox is not connected or the system is not initialized.
    /// </summary>
    protected void SendRequest(string action, ICollection parameter)
    {
        // Sent to the "MuseEvents" extension as "<systemName>.<action>" in JSON.
        if (SmartFox.initialized && isInitialize)
        {
            // action call method is the pipe line between client and server.
            // client need to send which system(In server we call "zone") it wants to access
            // and then what function it wants to call.
            // the function will be called in server, and it will return a MessageHandler to
            // client to let the client know what the message of this .
            SmartFox.Connection.SendXtMessage("MuseEvents", systemName + "." + action, parameter, "json");
        }
    }

    public abstract void Initialize();
    
}
