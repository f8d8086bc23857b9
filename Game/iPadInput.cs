/*
 * Keeps right- and left-handed layouts of the on-screen touch buttons. Setting Righty stores the
 * inverse as PrefsDB.LeftyFlag. Once an instance exists, the setter also calls UpdateHandedness,
 * which reads the flag back, activates one layout and deactivates the other. It then takes that
 * layout's jump, special and swap buttons and places special and swap at fixed offsets from the
 * jump button. Start records the instance and then deactivates the whole object with its children.
 */
using UnityEngine;

public class iPadInput : ManagedCode
{
    // hand swapping
    public GameObject RightyButtons;
    public GameObject LeftyButtons;
    public GameObject RightyJumpButton;
    public GameObject RightySpecialButton;
    public GameObject RightySwapButton;
    public GameObject LeftyJumpButton;
    public GameObject LeftySpecialButton;
    public GameObject LeftySwapButton;
    public Vector3 SpecialButtonOffset;
    public Vector3 SwapButtonOffset;
    private TouchInputButton JumpButton;
    private TouchInputButton SpecialButton;
    private TouchInputButton SwapButton;

    // For Pet swapping
    public Texture JumpTexture;
    public Texture ClimbTexture;
    private GUITexture JumpBtn;

    public Texture BiteTexture;
    public Texture RollTexture;
    public Texture CarryTexture;
    public Texture ZapTexture;
    public Texture PokeTexture;
    private GUITexture SpecialActionGuiButton;

    // Extra Data
    public float TopThreshold = 0.82f;
    public float BottomThreshold = 0.08f;
    public float LeftThreshold = 0.09f;
    public float RightThreshold = 0.91f;
    
    public float WidthPercentage = 0.5f;

    public static bool righty = true;
    public static bool Righty { get { return righty; } 
        set { 
            righty = value;
            // The preference is written before UpdateHandedness because that method reads
            // handedness back from PrefsDB rather than from the value.
            PrefsDB.LeftyFlag = !value;
            if(instance != null)
                instance.UpdateHandedness();
        } 
    }

    private Creavure CurrentCreavure;
    private static iPadInput instance = null;

    protected override void Start()
    {
        base.Start();
        instance = this;
        gameObject.SetActiveRecursively(false);
    }

    private void UpdateHandedness()
    {
        righty = !PrefsDB.LeftyFlag;
        instance.RightyButtons.SetActiveRecursively(righty);
        instance.LeftyButtons.SetActiveRecursively(!righty);

        if (righty)
        {
            SpecialButton = RightySpecialButton.GetComponent<TouchInputButton>();
            SwapButton = RightySwapButton.GetComponent<TouchInputButton>();
            JumpButton = RightyJumpButton.GetComponent<TouchInputButton>();
        }
        else
        {
            SpecialButton = LeftySpecialButton.GetComponent<TouchInputButton>();
            SwapButton = LeftySwapButton.GetComponent<TouchInputButton>();
            JumpButton = LeftyJumpButton.GetComponent<TouchInputButton>();
        }

        JumpBtn = JumpButton.GetComponent<GUITexture>();
        Vector3 pos = new Vector3();
        if (righty)
            pos = RightyJumpButton.transform.position;
        else
            pos = LeftyJumpButton.transform.position;

        // Both buttons follow the chosen jump button. A jump button at (0.9, 0.1, 0) with
        // SpecialButtonOffset (-0.1, 0, 0) puts the special button at (0.8, 0.1, 0).
        SpecialButton.cachedTransform.position = pos + SpecialButtonOffset;
        SwapButton.cachedTransform.position = pos + SwapButtonOffset;

        SpecialActionGuiButton = SpecialButton.GetComponent<GUITexture>();
    }
}
