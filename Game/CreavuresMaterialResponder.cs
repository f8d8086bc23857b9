/*
 * Tweens the colour, emission and glow of a renderer's instance material in response to switch
 * events. Start records the starting colours and builds one payload per shader colour. It groups
 * the three payloads into one composite so that a single tween animates all of them. Activation
 * targets either a point on each colour curve at the group's progress or the final colours.
 * Completion targets the final colours, and reset returns to the starting ones.
 */
using UnityEngine;

public class CreavuresMaterialResponder : SwitchResponder {
    private const string COLOR_PARAM = "_Color";
    private const string EMISSION_PARAM = "_Emission";
    private const string GLOW_PARAM = "_Glow";
    public bool copyMaterialAttributesIntoTargets;
    [SerializeField]
    protected Renderer subject;
    [SerializeField]
    protected Color targetColor;
    [SerializeField]
    protected Color targetEmission;
    [SerializeField]
    protected Color targetGlow;

    private CurvableColor color;
    private CurvableColor emission;
    private CurvableColor glow;

    private MaterialColorPayload colorPayload;
    private MaterialColorPayload emissionPayload;
    private MaterialColorPayload glowPayload;
    private CompositeTweenPayload masterPayload;

    protected override void Awake () {
        base.Awake();
    }

    /// <summary>
    /// The starting colours are read only once, here, so reset always returns to the material's
    /// colours as they were at Start. Renderer.material gives a per-renderer instance, so the
    /// tweens leave the shared material asset unchanged.
    /// </summary>
    protected void Start() {
        color = new CurvableColor(materialColor, targetColor);
        emission = new CurvableColor(materialEmission, targetEmission);
        glow = new CurvableColor(materialGlow, targetGlow);

        colorPayload = new MaterialColorPayload(material, COLOR_PARAM, tweenDurationInSeconds);
        emissionPayload = new MaterialColorPayload(material, EMISSION_PARAM, tweenDurationInSeconds);
        glowPayload = new MaterialColorPayload(material, GLOW_PARAM, tweenDurationInSeconds);

        masterPayload = new CompositeTweenPayload(new TweenPayload[] {colorPayload, emissionPayload, glowPayload}, tweenDurationInSeconds);
    }

    protected override void DoActivationResponse(Switch s) {
        // Stopping first keeps the running tween from fighting the new targets. Every response
        // follows this stop, retarget, restart order.
        tween.Stop();
        if (respondInSteps) {
            // In stepped mode, intermediate colours come from the CurvableColor curves at the
            // progress that GetCurveBasedProgress derives from the master.
            float progress = GetCurveBasedProgress(s.Master);
            colorPayload.targetColor = color.Curve(progress);
            emissionPayload.targetColor = emission.Curve(progress);
            glowPayload.targetColor = glow.Curve(progress);
        } else {
            colorPayload.targetColor = color.Target;
            emissionPayload.targetColor = emission.Target;
            glowPayload.targetColor = glow.Target;
        }
        tween.Start(masterPayload);
    }

    protected override void DoCompletionResponse(SwitchMaster master) {
        tween.Stop();
        colorPayload.targetColor = color.Target;
        emissionPayload.targetColor = emission.Target;
        glowPayload.targetColor = glow.Target;
        tween.Start(masterPayload);
    }

    protected override void DoResetResponse(SwitchMaster master) {
        tween.Stop();
        colorPayload.targetColor = color.Initial;
        emissionPayload.targetColor = emission.Initial;
        glowPayload.targetColor = glow.Initial;
        tween.Start(masterPayload);
    }

    #region PRIVATE METHODS

    protected override void CollectDependencies() {
        base.CollectDependencies();
        // Falls back to cachedRenderer when no renderer is assigned in the inspector.
        if (subject == null) {
            Debug.Log("Setting subject of "+name+" to " + cachedRenderer);
            subject = cachedRenderer;
        }
    }

    private Material material {
        get { return subject.material; }
    }

    private Material sharedMaterial {
        get { return subject.sharedMaterial; }
    }

    private Color materialColor {
        get { return material.GetColor(COLOR_PARAM); }
    }

    private Color materialEmission {
        get { return material.GetColor(EMISSION_PARAM); }
    }

    private Color materialGlow {
        get { return material.GetColor(GLOW_PARAM); }
    }

    private Color sharedMaterialColor {
        get { return sharedMaterial.GetColor(COLOR_PARAM); }
    }

    private Color sharedMaterialEmission {
        get { return sharedMaterial.GetColor(EMISSION_PARAM); }
    }

    private Color sharedMaterialGlow {
        get { return sharedMaterial.GetColor(GLOW_PARAM); }
    }

    #endregion
}
