/*
 * Options screen with left-handed on/off toggles and two drag sliders for music and sound-effect
 * volume. Start and OnEnable hide other scenery and center the slider and text widgets. Start also
 * places each slider knob from the volume stored in PrefsDB. A press on a knob records the input
 * index and the grab offset. While that input is held, Update turns the pointer's x into a knob
 * position and a volume between 0 and 1, and writes it to PrefsDB. Back restores the scenery and
 * reactivates s_BackMenu, which must be set by the menu that opened this one.
 */
using UnityEngine;

public class OptionsMenu : MonoBehaviour {
    public UIWidget backButton;
    public UIWidget leftyOnButton;
    public UIWidget leftyOffButton;
    public UIWidget MusicSliderButton;
    public UIWidget SoundSliderButton;
    public static GameObject s_BackMenu;
    public GameObject previousBackground;
    public GameObject LogoParticle;
    public GameObject SkyParticle;
    public UIRoot theRoot;
    public Material HardInactiveMaterial;
    public Material NormalInactiveMaterial;
    public Material EasyInactiveMaterial;
    public Material HardActiveMaterial;
    public Material NormalActiveMaterial;
    public Material EasyActiveMaterial;
    public Material OnInactiveMaterial;
    public Material OffInactiveMaterial;
    public Material OnActiveMaterial;
    public Material OffActiveMaterial;
    /// <summary>
    /// Distance from the knob's center to the grab point, in the parent's scaled units. It is
    /// subtracted while dragging so the knob does not jump to center under the pointer.
    /// </summary>
    private float fMusicSliderInputOffset;
    private float fSoundSliderInputOffset;
    public float MinMusicSliderPos = 0.18f;
    public float MaxMusicSliderPos = 0.83f;
    public float MinSoundSliderPos = 0.18f;
    public float MaxSoundSliderPos = 0.83f;
    public GameObject LeftyStuff;
    public UIWidget MusicSlider;
    public UIWidget SoundFXSlider;
    public UIWidget MusicText;
    public UIWidget SoundFXText;
    /// <summary>
    /// Value -1 means the knob is not being dragged. Any other value, taken from MyButtonDown on
    /// press, turns on dragging in Update.
    /// </summary>
    private int MusicSliderInputIdx = -1;
    private int SoundSliderInputIdx = -1;
	// Use this for initialization
	void Start () {
        if (PrefsDB.LeftyFlag) {
            leftyOnButton.ActiveMaterial = OnActiveMaterial;
            leftyOffButton.ActiveMaterial = OffInactiveMaterial;
        } else {
            leftyOnButton.ActiveMaterial = OnInactiveMaterial;
            leftyOffButton.ActiveMaterial = OffActiveMaterial;
        }

        Vector2 tempV2 = MusicSliderButton.Position;
        // Maps a volume to a knob x inside [Min, Max]. With the defaults 0.18 and 0.83, a volume
        // of 0.5 gives 0.18 + 0.5 * 0.65 = 0.505.
        tempV2.x = MinMusicSliderPos + PrefsDB.MusicVolume * (MaxMusicSliderPos - MinMusicSliderPos);
        MusicSliderButton.Position = tempV2;

        tempV2 = SoundSliderButton.Position;
        tempV2.x = MinSoundSliderPos + PrefsDB.SfxVolume * (MaxSoundSliderPos - MinSoundSliderPos);
        SoundSliderButton.Position = tempV2;

        BlankForeground.SetActive(false);
        if (LogoParticle) {
            LogoParticle.active = false;
        }
        if (SkyParticle) {
            SkyParticle.active = false;
        }
        // The same hiding and centering runs again in OnEnable. Start adds only the toggle
        // materials, the knob positions and the layout broadcast.
        LeftyStuff.SetActiveRecursively(false);
        tempV2 = MusicSlider.Position;
        tempV2.x = 0.5f;
        MusicSlider.Position = tempV2;
        MusicSlider.Anchor = TextAnchor.MiddleCenter;

        tempV2 = SoundFXSlider.Position;
        tempV2.x = 0.5f;
        SoundFXSlider.Position = tempV2;
        SoundFXSlider.Anchor = TextAnchor.MiddleCenter;

        tempV2 = MusicText.Position;
        tempV2.x = 0.5f;
        MusicText.Position = tempV2;
        MusicText.Anchor = TextAnchor.MiddleCenter;

        tempV2 = SoundFXText.Position;
        tempV2.x = 0.5f;
        SoundFXText.Position = tempV2;
        SoundFXText.Anchor = TextAnchor.MiddleCenter;

        base.BroadcastMessage("OnLayoutChanged", theRoot);
	}

	void Awake () {
	}
	void OnEnable () {
        // Hides the background behind this menu. The back button turns it on again.
        if (previousBackground != null) {
            previousBackground.SetActiveRecursively(false);
        }

        BlankForeground.SetActive(false);
        if (LogoParticle) {
            LogoParticle.active = false;
        }
        if (SkyParticle) {
            SkyParticle.active = false;
        }
        LeftyStuff.SetActiveRecursively(false);

        Vector2 tempV2 = MusicSlider.Position;
        tempV2.x = 0.5f;
        MusicSlider.Position = tempV2;
        MusicSlider.Anchor = TextAnchor.MiddleCenter;

        tempV2 = SoundFXSlider.Position;
        tempV2.x = 0.5f;
        SoundFXSlider.Position = tempV2;
        SoundFXSlider.Anchor = TextAnchor.MiddleCenter;

        tempV2 = MusicText.Position;
        tempV2.x = 0.5f;
        MusicText.Position = tempV2;
        MusicText.Anchor = TextAnchor.MiddleCenter;

        tempV2 = SoundFXText.Position;
        tempV2.x = 0.5f;
        SoundFXText.Position = tempV2;
        SoundFXText.Anchor = TextAnchor.MiddleCenter;
    }

	// Update is called once per frame
	void Update () {
        // Dragging ends once mouse button 0 is no longer held. The knob stays where it was, and
        // the last volume written stays stored.
        if ( MusicSliderInputIdx >= 0 && !Input.GetMouseButton(0) )
            MusicSliderInputIdx = -1;
        if ( SoundSliderInputIdx >= 0 && !Input.GetMouseButton(0) )
            SoundSliderInputIdx = -1;

        if ( MusicSliderInputIdx != -1 ) {
            Vector2 pos = Input.mousePosition;

            // Turns the screen x into the parent's local units: subtract the parent's world x and
            // divide by its scale. Adding 0.5 then puts the result in the knob's Position range,
            // centered on the parent, and removing the grab offset keeps the knob under the same
            // point.
            pos.x -= MusicSliderButton.myTransform.parent.position.x;
            pos.x /= MusicSliderButton.myTransform.parent.lossyScale.x;
            pos.x += 0.5f;
            pos.x -= fMusicSliderInputOffset;
            pos.x = MathLib.Clamp(pos.x, MinMusicSliderPos, MaxMusicSliderPos);
            pos.y = MusicSliderButton.Position.y;
            MusicSliderButton.Position = pos;

            ((MonoBehaviour)MusicSliderButton).SendMessage("OnLayoutChanged", theRoot);

            // The inverse of the mapping in Start. A knob at 0.505 gives (0.505 - 0.18) / 0.65 =
            // 0.5, and the clamp keeps the result in 0..1.
            float val = ( pos.x - MinMusicSliderPos ) 
                            / ( MaxMusicSliderPos - MinMusicSliderPos );
            PrefsDB.MusicVolume = val;
        }
        if ( SoundSliderInputIdx != -1 ) {
            Vector2 pos = Input.mousePosition;

            pos.x -= SoundSliderButton.myTransform.parent.position.x;
            pos.x /= SoundSliderButton.myTransform.parent.lossyScale.x;
            pos.x += 0.5f;
            pos.x -= fSoundSliderInputOffset;
            pos.x = MathLib.Clamp ( pos.x, MinSoundSliderPos, MaxSoundSliderPos );
            pos.y = SoundSliderButton.Position.y;
            SoundSliderButton.Position = pos;

            ((MonoBehaviour)SoundSliderButton).SendMessage("OnLayoutChanged", theRoot);

            // The same mapping for the sound-effect slider. It runs independently, so both knobs
            // can be dragged in the same frame.
            float val = ( pos.x - MinSoundSliderPos )
                            / ( MaxSoundSliderPos - MinSoundSliderPos );
            PrefsDB.SfxVolume = val;
        }
        CheckScreenOrientation ( );
	}

    void OnMouseButtonDownChild(UIWidget btn) {

        Vector2 pos = Input.mousePosition;
        if (MusicSliderButton == btn) {
            // The button index is stored here. Update tests only whether it is -1.
            MusicSliderInputIdx = MusicSliderButton.MyButtonDown;
            // The offset uses the same parent scale as Update, so both are in the same units.
            fMusicSliderInputOffset = ( pos.x - btn.myTransform.position.x )
                                    / btn.myTransform.parent.lossyScale.x;
            return;
        }
        if (SoundSliderButton == btn) {
            SoundSliderInputIdx = SoundSliderButton.MyButtonDown;
            fSoundSliderInputOffset = ( pos.x - btn.myTransform.position.x )
                                        / btn.myTransform.parent.lossyScale.x;
        }
	}

    void OnMouseButtonChild(UIWidget btn) {
	}

    void OnMouseButtonUpChild(UIWidget btn) {
        if (backButton == btn) {
            if (previousBackground != null) {
                previousBackground.SetActiveRecursively(true);
            }

            gameObject.SetActiveRecursively(false);
            // Brings back whichever menu opened this one, and lays it out again.
            s_BackMenu.gameObject.SetActiveRecursively(true);
            s_BackMenu.BroadcastMessage("OnLayoutChanged", theRoot);

            if (LogoParticle) {
                LogoParticle.active = true;
            }
            if (SkyParticle) {
                SkyParticle.active = true;
            }
            return;
        }

        // Stores the left-handed choice and swaps the two button materials, so the chosen option
        // shows as active.
        if (leftyOnButton == btn) {
            PrefsDB.LeftyFlag = true;
            leftyOnButton.ActiveMaterial = OnActiveMaterial;
            leftyOffButton.ActiveMaterial = OffInactiveMaterial;
            return;
        }
        if (leftyOffButton == btn) {
            PrefsDB.LeftyFlag = false;
            leftyOnButton.ActiveMaterial = OnInactiveMaterial;
            leftyOffButton.ActiveMaterial = OffActiveMaterial;
        }
    }

    void CheckScreenOrientation() {

    }
}
