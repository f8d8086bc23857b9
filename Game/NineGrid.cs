using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Nine-Grid Background
/// content pivot is ceneter
/// content only resize
/// other bg pivot location null
/// other background can't effect content size
/// </summary>
public class NineGrid : MonoBehaviour
{
    [SerializeField]
    private UIWidget topLeft;

    [SerializeField]
    private UIWidget topCenter;

    [SerializeField]
    private UIWidget topRight;

    [SerializeField]
    private UIWidget middleLeft;

    [SerializeField]
    private UIWidget middleCenter;

    [SerializeField]
    private UIWidget middleRight;

    [SerializeField]
    private UIWidget bottomLeft;

    [SerializeField]
    private UIWidget bottomCenter;

    [SerializeField]
    private UIWidget bottomRight;

    [SerializeField]
    private UnityEngine.Vector2 centerScalePercent = UnityEngine.Vector2.one;

    [SerializeField]
    private UILabel content;

    /// <summary>
    /// Built in Awake in fixed order; unassigned corners stay in the list as null and are skipped
    /// when laid out.
    /// </summary>
    private List<UIWidget> nineGrid;

    public TipHook tipHook { get; set; }

    /// <summary>
    /// topLeft is the positioning root; panels without a top row fall back to middleLeft.
    /// </summary>
    public UIWidget root
    {
        get
        {
            // usually topLeft is root
            if (topLeft != null)
            {
                return topLeft;
            }
            else
            {
                return middleLeft;
            }
        }
    }

    public UILabel Content
    {
        get
        {
            return content;
        }
    }

    public string contentText
    {
        get
        {
            return content.Text;
        }
        set
        {
            content.Text = value;
        }
    }

    void Awake()
    {
        nineGrid = new List<UIWidget>();
        nineGrid.Add(topLeft);
        nineGrid.Add(topCenter);
        nineGrid.Add(topRight);
        nineGrid.Add(middleLeft);
        nineGrid.Add(middleCenter);
        nineGrid.Add(middleRight);
        nineGrid.Add(bottomLeft);
        nineGrid.Add(bottomCenter);
        nineGrid.Add(bottomRight);

        // Sizes the pieces once at start from the content label's current scale.
        OnLayoutChanged(root.Root);
    }

    void Update()
    {
    }

    // this nine grid background is made by 9 sprites
    // content = topCenter + middleCenter + bottomCenter;       content.position = middleCener.position
    // content only resize
    // other bg can't effect content size
    public void OnLayoutChanged(UIRoot theRoot)
    {
        // resize top center sprite to fit "content"
        if (topCenter)
        {
            // Top and bottom centers are optional, but the middle row is always used and must be
            // assigned.
            topCenter.Scale = new UnityEngine.Vector2(content.Scale.x * centerScalePercent.x, topCenter.Scale.y);
        }

        // resize middle center sprite to fit "content"
        middleLeft.Scale = new UnityEngine.Vector2(middleLeft.Scale.x, content.Scale.y * centerScalePercent.y);
        // Example: content scale (200, 40) with centerScalePercent (1.1, 1) gives a middle center
        // of (220, 40).
        middleCenter.Scale = new UnityEngine.Vector2(content.Scale.x * centerScalePercent.x, content.Scale.y * centerScalePercent.y);
        middleRight.Scale = new UnityEngine.Vector2(middleRight.Scale.x, content.Scale.y * centerScalePercent.y);

        // resize bottom center sprite to fit "content"
        if (bottomCenter)
        {
            bottomCenter.Scale = new UnityEngine.Vector2(content.Scale.x * centerScalePercent.x, bottomCenter.Scale.y);
        }

        if (nineGrid != null)
        {

            // Pieces are laid out after resizing so each picks up its new scale.
            foreach (UIWidget w in nineGrid)
            {
                if (w != null)
                {
                    w.OnLayoutChanged(theRoot);
                }
            }
        }
    }
}
