/// <summary>
/// PitcherPlant subclass with a serialized blender field that Awake copies into the inherited
/// _blender before base Awake; SetBlendTarget just forwards to the base.
/// </summary>
public class WRAP_PitcherPlant : PitcherPlant {
    [UnityEngine.SerializeField] 
	protected BlendTargetAnimator blender; 
    public WRAP_PitcherPlant() { }
    public override void SetBlendTarget( float val ) { base.SetBlendTarget( val ); }
    protected override void Awake() {
        _blender = blender;
        base.Awake();
    }
}
