using System;
using System.Collections;
using System.Threading;
using System.Xml;
using System.Net;

public class SteamResolverEvent {
    
    private ulong accountIdLong;

    internal SteamResolverEvent(ulong accountIdLong) {
       AccountIDLong = accountIdLong; 
    }

    public ulong AccountIDLong {
        get { return accountIdLong; }
        protected set { accountIdLong = value; }
    }
       
       
}

public class SteamResolverErrorEvent : SteamResolverEvent {
    
    private Exception cause;

    internal SteamResolverErrorEvent(ulong accountIdLong, Exception cause) : base(accountIdLong) {
        Cause = cause;
    }

    public Exception Cause {
        get { return cause; }
        protected set { cause = value; }
    }
}

public class SteamAvatarResolutionEvent : SteamResolverEvent {
    
    private string url = String.Empty;

    public SteamAvatarResolutionEvent (ulong accountIdLong, string url) : base(accountIdLong) {
        Url = url;
    }

    public string Url {
        get { return url; }
        protected set { url = value; }
    }
}

internal class AvatarWorker {

    /// <summary>
    /// The 64-bit account id is inserted as the profile path; xml=1 asks for the XML form of the
    /// profile. The community site is the setting STEAM_COMMUNITY_URL.
    /// </summary>
    private static string URL_FORMAT {
        get { return (Environment.GetEnvironmentVariable("STEAM_COMMUNITY_URL") ?? "http://127.0.0.1/") + "profiles/{0}/?xml=1"; }
    }

    public ulong accountIdLong;
    public string xpath;

    public AvatarWorker (ulong accountIdLong, string xpath)
    {
        this.accountIdLong = accountIdLong;
        this.xpath = xpath;
    }

    
    public event WorkerSuccess SuccessHandler;
    public event WorkerFailure FailureHandler;

    private void Succeed(string result) {
        if (SuccessHandler != null) {
            SuccessHandler(this, result);
        }
    }

    private void Fail(Exception cause) {
        if (FailureHandler != null) {
            FailureHandler(this, cause);
        }
    }
       
    /// <summary>
    /// Runs on a worker thread; every failure, including a missing node, is reported through Fail
    /// rather than thrown.
    /// </summary>
    public void ThreadRun () {
        try {
            string url = String.Format(URL_FORMAT, accountIdLong);

            // Connect and grab result
            WebClient client = new WebClient();
            string data = client.DownloadString(url);

            XmlDocument document = new XmlDocument();
            // A null resolver stops the document from fetching external DTDs or entities while
            // parsing.
            document.XmlResolver = null;

            document.LoadXml(data);

            XmlNodeList nodes  = document.SelectNodes(xpath);
            // An empty match leaves nodes[0] null, so InnerText throws and the request is reported
            // as a failure.
            XmlNode node = nodes[0];
            string avatarUrl = node.InnerText;
            
            Succeed(avatarUrl);
        } catch (Exception ex) {
            Fail(new SteamResolverException("Avatar URL could not be resolved.", ex));
        }
    }
}

/// <summary>
/// Uses the http://steamcommunity.com service to resolve raw XML data of user profiles, which contains the avatar URLs
/// </summary>
public class SteamXMLResolver {

    /// <summary>
    /// Index order must follow the numeric values of SteamAvatarImageSizes, since ResolveAvatar
    /// indexes by the enum.
    /// </summary>
    private static string[] AVATAR_XPATHS = {
        "/profile/avatarIcon",
        "/profile/avatarMedium",
        "/profile/avatarFull"
    };

    /// <summary>
    /// Default constructor
    /// </summary>
    public SteamXMLResolver () {
        resolutionQueue = new Queue();
        errorQueue = new Queue();
    }

    private Queue resolutionQueue;
    private Queue errorQueue;


    public event SteamResolverErrorHandler ErrorEncountered;
    public event SteamAvatarResolutionHandler AvatarResolved;
    
    private void KickOffWorker (AvatarWorker worker) {
        worker.SuccessHandler += WorkerSucceeded;
        worker.FailureHandler += WorkerFailed;

        try {
            // Kick off the thread
            ThreadStart starter = worker.ThreadRun;
            // One thread per request; results reach listeners only through the queues drained in
            // Tick.
            Thread request = new Thread(starter);
            request.Start();
        } catch (Exception ex) {
            throw new SteamResolverException("Thread could not be initialized.", ex);
        }
    }

    private void WorkerSucceeded(AvatarWorker worker, string avatarUrl) {
        // Get away from this queue quick
        lock(resolutionQueue) {
            // Worker threads enqueue under the lock; the main thread drains under the same lock.
            resolutionQueue.Enqueue(new SteamAvatarResolutionEvent(worker.accountIdLong, avatarUrl)); 
        }

        // Unsubscribing drops the resolver reference so a finished worker holds nothing.
        worker.SuccessHandler -= WorkerSucceeded;
    }
       
    private void WorkerFailed(AvatarWorker worker, Exception cause) {
        // Get away from this queue quick
        lock(errorQueue) {
            errorQueue.Enqueue(new SteamResolverErrorEvent(worker.accountIdLong, cause));
        }

        worker.FailureHandler -= WorkerFailed;
    }

    /// <summary>
    /// A method which is called from the SteamXMLResolverBehaviour class to trigger both callback events
    /// <see cref="SteamXMLResolver.AvatarResolved">and</see>
    /// <see cref="SteamXMLResolver.ErrorEncountered">in the main game thread. </see>
    /// </summary>
    public void Tick () {
        // Handlers run while the lock is held, so a handler that blocks also stalls workers trying
        // to enqueue.
        lock (resolutionQueue) {
            while (resolutionQueue.Count > 0) {
                SteamAvatarResolutionEvent ev = (SteamAvatarResolutionEvent) resolutionQueue.Dequeue();
                if (AvatarResolved != null) {
                    AvatarResolved(ev);
                }
            }
        }

        lock (errorQueue) {
            while (errorQueue.Count > 0) {
                SteamResolverErrorEvent ev = (SteamResolverErrorEvent)errorQueue.Dequeue();
                if (ErrorEncountered != null) {
                    ErrorEncountered(ev);
                }
            }
        }
    }
    
    /// <summary>
    /// Call this method to resolve the avatar URL by account ID and size on a background thread.
    /// The result is delivered through <see cref="SteamXMLResolver.AvatarResolved"/> on the next <see cref="Tick"/>.
    /// </summary>
    /// <param name="accountIdLong">A valid Steam 64-bit account ID</param>
    /// <param name="size">A valid size as defined in <see cref="SteamAvatarImageSizes">the avatar cache.</see></param>
    public void ResolveAvatar(ulong accountIdLong, SteamAvatarImageSizes size) {
        // An enum value outside the table range throws here on the calling thread, before any
        // thread starts.
        AvatarWorker worker = new AvatarWorker(accountIdLong, AVATAR_XPATHS[(int)size]);
        KickOffWorker(worker);
    }
    
}
