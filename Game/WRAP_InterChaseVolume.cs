/// <summary>
/// InterChaseVolume subclass that adds nothing beyond an empty constructor.
/// </summary>
public class WRAP_InterChaseVolume : InterChaseVolume {
    public WRAP_InterChaseVolume() { }
}
