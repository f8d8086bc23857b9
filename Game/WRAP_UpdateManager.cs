/// <summary>
/// UpdateManager subclass whose behaviour all comes from UpdateManager itself.
/// </summary>
public class WRAP_UpdateManager : UpdateManager {
    public WRAP_UpdateManager() { }
}
