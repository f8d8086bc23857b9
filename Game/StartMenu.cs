/*
 * Start screen. On the first visit it fades a proverb image in, holds it and fades it out, then
 * shows the menu. Because ShowProverb is static, later visits skip straight to the menu.
 * FinishedTransition shows the background and particles and picks the resume menu or the new-game
 * menu from PrefsDB.HasSave.
 */
using UnityEngine;

public class StartMenu : MonoBehaviour {
    public GameObject ResumeNewGameMenu;
    public GameObject NewGameMenu;
    public static bool ResumeMode = true;
    /// <summary>
    /// Static, so it lasts across scene loads. Update clears it once the proverb has finished.
    /// </summary>
    private static bool ShowProverb = true;
    public UIWidget Background;
    public UIWidget Proverb;
    public float ProverbWaitTime = 2.0f;
    public float ProverbFadeTime = 1.0f;
    public UIRoot theRoot;
    public GameObject LogoParticle;
    public GameObject SkyParticle;

    private Material proverbMat;
    private float proverbTimer;
    private UIWidget proverbWidget;

    void Start() {
        MeshRenderer mr = Proverb.GetComponent<MeshRenderer>();
        proverbWidget = Proverb.GetComponent<UIWidget>();
        proverbMat = mr.material;
        // The timer counts down from fade + wait + fade. With the defaults of 2 and 1, it starts
        // at 4.
        proverbTimer = ProverbFadeTime * 2.0f + ProverbWaitTime;

        ResumeMode = PrefsDB.HasSave;
        if (ShowProverb) {
            Proverb.gameObject.active = true;

            Color newColor = proverbMat.color;
            newColor.a = 0;
            proverbWidget.ActiveMaterial.color = newColor;
        } else {
            proverbTimer = -1;
            FinishedTransition();
        }
        BlankForeground.SetAlpha(0.0f);
        Screen.showCursor = true;
    }

	void Awake () {
        Screen.showCursor = true;
	}

    // Update is called once per frame
    void Update() {
        CheckScreenOrientation();
        // A negative timer means the transition is over. Update only clears ShowProverb from then
        // on.
        if ( proverbTimer < 0 ) {
            ShowProverb = false;
            return;
        }
        if (proverbTimer > 0) {
            proverbTimer -= Time.deltaTime;
            proverbTimer = Mathf.Clamp(proverbTimer, 0, ProverbFadeTime * 2.0f + ProverbWaitTime);
        }

        Color newColor = proverbWidget.ActiveMaterial.color;
        // With defaults, from 4 down to 3 alpha rises from 0 to 1. From 3 down to 1 it is not
        // changed and stays at 1. From 1 down to 0, alpha equals the timer and fades out.
        if (proverbTimer >= ProverbFadeTime + ProverbWaitTime) {
            newColor.a = 1 - (proverbTimer - (ProverbFadeTime + ProverbWaitTime)) / ProverbFadeTime;
        } else if (proverbTimer <= ProverbFadeTime) {
            newColor.a = proverbTimer / ProverbFadeTime;
        }
        proverbWidget.ActiveMaterial.color = newColor;

        // The clamp makes the timer land exactly on 0. That triggers the switch to the menu once,
        // because FinishedTransition sets the timer to -1.
        if (proverbTimer == 0) {
            FinishedTransition();
        }
    }

    private void FinishedTransition() {
        Proverb.gameObject.active = false;

        Background.gameObject.active = true;
        LogoParticle.active = true;
        SkyParticle.active = true;
        if (ResumeMode) {
            this.ResumeNewGameMenu.SetActiveRecursively(true);
        } else {
            this.NewGameMenu.SetActiveRecursively(true);
        }
        BlankForeground.StartFadeOut(1 - 0, 0);
        proverbTimer = -1;
    }

    void CheckScreenOrientation() {
        
    }
}
