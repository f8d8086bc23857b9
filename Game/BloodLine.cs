/// <summary>
/// Draws a bar from two GUITexture insets and animates its fill toward a target value. In Start,
/// BloodHandler is registered with the inventory system under keys 7 and 3, and it sets the target
/// when the reported id equals bloodType. Setting StartUpdate to true restarts the timer. Update
/// then moves currentBlood toward the target by a step that grows with elapsed time, snaps once
/// within ristrict and stops. Setting TargetBlood alone does not start the animation, so callers
/// must also set StartUpdate.
/// </summary>
public class BloodLine : UnityEngine.MonoBehaviour {
    public int bloodType;
    public float maxBlood;
    public UnityEngine.Vector2 posInScreen;
    public UnityEngine.GUITexture bloodFrame;
    public UnityEngine.GUITexture bloodBlock;
    public float frameSizeWidth;
    public float frameSizeHeight;
    /// <summary>
    /// The step per frame is timer * speed, so the bar speeds up the longer it runs; with speed
    /// 0.08 and 1 second elapsed, each frame moves 0.08.
    /// </summary>
    public float speed = 0.08f;
    /// <summary>
    /// Once the gap is below this value, currentBlood snaps to the target and updating stops.
    /// </summary>
    public float ristrict = 0.2f;
    private float currentBlood;
    private bool startUpdate;
    private float targetBlood;
    private bool initError;
    private float timer;
    public BloodLine() {
    }
    public bool StartUpdate {
        get {
            return this.startUpdate;
        }
        // Resetting timer makes every new animation start with a near-zero step.
        set {
            this.startUpdate = value;
            this.timer = 0f;
        }
    }
    public float TargetBlood {
        get {
            return this.targetBlood;
        }
        set {
            this.targetBlood = value;
        }
    }
    /// <summary>
    /// Either missing texture sets initError, and Update then does nothing for the life of this
    /// component.
    /// </summary>
    private void Start() {
        if (this.bloodFrame == null) {
            this.initError = true;
            MuseLog.LogError("[Error] The blood frame is null, please check it.");
        }
        if (this.bloodBlock == null) {
            this.initError = true;
            MuseLog.LogError("[Error] The blood block is null, please check it.");
        }
        MuseSingleton<InventorySystem>.Instance.RegisterUpdateHandler(7, new ItemUpdateHandler(this.BloodHandler));
        MuseSingleton<InventorySystem>.Instance.RegisterUpdateHandler(3, new ItemUpdateHandler(this.BloodHandler));
    }
    private void BloodHandler(int itemId, int itemCount) {
        if (this.bloodType == itemId) {
            // For example, a basic attribute of 100 and an itemCount of 20 give a target of 120.
            this.targetBlood = (float)(MuseSingleton<InventorySystem>.Instance.GetBasicAttribute(itemId) + itemCount);
            return;
        }
        MuseLog.LogWarning("[Warn] Send the wrong id to the wrong handler, self type:" + this.bloodType + " itemId:" + itemId);
    }
    private void Update() {
        if (!this.initError) {
            if (this.startUpdate) {
                this.timer += UnityEngine.Time.deltaTime;
                float blockWidth = 0f;
                if (this.maxBlood > 0f) {
                    // The snap runs before the move, so on the snapping frame the values are equal
                    // and the warning branch below runs.
                    if (UnityEngine.Mathf.Abs(this.currentBlood - this.targetBlood) < this.ristrict) {
                        this.startUpdate = false;
                        this.currentBlood = this.targetBlood;
                    }
                    if (this.currentBlood > this.targetBlood) {
                        // Max and Min clamp the step so it never overshoots the target.
                        this.currentBlood = UnityEngine.Mathf.Max(this.currentBlood - this.timer * this.speed, this.targetBlood);
                    } else if (this.currentBlood < this.targetBlood) {
                        this.currentBlood = UnityEngine.Mathf.Min(this.currentBlood + this.timer * this.speed, this.targetBlood);
                    } else {
                        MuseLog.LogWarning(string.Format("[Warn] currentBlood {0} is equal to targetBlood {1}", this.currentBlood, this.targetBlood));
                    }
                    // For example, a frame width of 200, currentBlood of 50 and maxBlood of 100
                    // give 100; with maxBlood of 0 or less the width stays 0.
                    blockWidth = this.frameSizeWidth * this.currentBlood / this.maxBlood;
                    if (blockWidth >= this.frameSizeWidth) {
                        blockWidth = this.frameSizeWidth;
                    }
                }
                // The block sits one pixel inside the frame at the top and bottom.
                this.bloodBlock.guiTexture.pixelInset = new UnityEngine.Rect(this.posInScreen.x, this.posInScreen.y + 1f, blockWidth, this.frameSizeHeight - 2f);
                this.bloodFrame.guiTexture.pixelInset = new UnityEngine.Rect(this.posInScreen.x, this.posInScreen.y, this.frameSizeWidth, this.frameSizeHeight);
                return;
            }
        }
    }
}
