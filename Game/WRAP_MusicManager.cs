/// <summary>
/// MusicManager subclass with only an empty public constructor; all of its behaviour is inherited.
/// </summary>
public class WRAP_MusicManager : MusicManager {
    public WRAP_MusicManager() { }
}
