/// <summary>
/// SpikeOriginBehaviour subclass whose behaviour all comes from the base class.
/// </summary>
public class WRAP_SpikeOriginBehaviour : SpikeOriginBehaviour {
    public WRAP_SpikeOriginBehaviour() { }
}
