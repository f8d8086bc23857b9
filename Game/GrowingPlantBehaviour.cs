/// <summary>
/// Switches a clicked plant between blend-shape growth stages 0 and 1. Awake builds a bounce-eased
/// Tween and a payload over the required BlendTargetAnimator. A click on this object retargets the
/// payload and restarts the tween. Update ticks the tween every frame, so without it the animation
/// would not advance.
/// </summary>
[UnityEngine.RequireComponent(typeof(BlendTargetAnimator))]
public class GrowingPlantBehaviour : UnityEngine.MonoBehaviour {
    private const float TWEEN_DURATION = 2f;
    private BlendTargetAnimator animator;
    private Tween tween;
    private BlendShapePayload shapePayload;
    public GrowingPlantBehaviour() {
    }
    protected void Awake() {
        this.animator = base.GetComponent<BlendTargetAnimator>();
        this.tween = new Tween();
        this.tween.Ease = TweenCurves.Bounce.EaseOut;
        this.tween.OnFinish += this.TweenDone;
        this.shapePayload = new BlendShapePayload(this.animator, 2f);
    }
    protected void Update() {
        if (UnityEngine.Input.GetMouseButtonUp(0)) {
            UnityEngine.RaycastHit raycastHit;
            // The ray starts at the main camera and has no distance limit, and it must hit this
            // object's own collider.
            if (UnityEngine.Physics.Raycast(UnityEngine.Camera.main.ScreenPointToRay(UnityEngine.Input.mousePosition), out raycastHit, float.PositiveInfinity) && base.gameObject == raycastHit.collider.gameObject) {
                // Any stage other than 0 returns to 0, so the plant only ever moves between stages
                // 0 and 1.
                if (this.shapePayload.TargetIndex == 0) {
                    this.ChangeGrowthStage(1);
                } else {
                    this.ChangeGrowthStage(0);
                }
            }
        }
        this.tween.Tick();
    }
    private void ChangeGrowthStage(int toStage) {
        // Stopping first lets a click during a running tween restart it toward the new stage.
        this.tween.Stop();
        this.shapePayload.TargetIndex = toStage;
        this.tween.Start(this.shapePayload);
    }
    private void TweenDone(Tween tween) {
    }
}
