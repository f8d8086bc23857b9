/// <summary>
/// SpringyMushroom subclass whose SetBlendTarget and DoThrow overrides each only call the base
/// implementation.
/// </summary>
public class WRAP_SpringyMushroom : SpringyMushroom {
    public WRAP_SpringyMushroom() { }
    public override void SetBlendTarget( float val ) {
        base.SetBlendTarget( val );
    }
    protected override void DoThrow() {
        base.DoThrow();
    }
}
