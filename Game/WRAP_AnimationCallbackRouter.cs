/// <summary>
/// AnimationCallbackRouter subclass whose Signal override passes each animation event straight to
/// the base.
/// </summary>
public class WRAP_AnimationCallbackRouter : AnimationCallbackRouter {
    public WRAP_AnimationCallbackRouter() { }
    public override void Signal( UnityEngine.AnimationEvent ev ) {
        base.Signal( ev );
    }
}
