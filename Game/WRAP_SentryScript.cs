/// <summary>
/// SentryScript subclass whose behaviour all comes from SentryScript itself.
/// </summary>
public class WRAP_SentryScript : SentryScript {
    public WRAP_SentryScript() { }
}
