/// <summary>
/// BreakableRockBehaviour subclass whose Break override does nothing except call the base Break.
/// </summary>
public class WRAP_BreakableRockBehaviour : BreakableRockBehaviour {
    public WRAP_BreakableRockBehaviour() { }
    public override void Break() {
        base.Break();
    }
}
