/*
 * Moves this object to serve as the camera's anchor. It follows the active player, or in edit mode
 * it moves under input axes and mouse edge scrolling. Setting EditMode enables or disables every
 * PlayerCharacterControl in the scene. When an active player exists, it also points
 * CameraControl.Main at this object's CameraTarget or back at the player's. Update checks editMode
 * each frame, and in edit mode it keeps a new position only when CanMove finds an editRegion
 * collider behind it along negative x. self is assigned in Start, so setting EditMode to true
 * before Start hands the camera a null target.
 */
using UnityEngine;

public class NestControl : MonoBehaviour
{
    public Collider[] editRegion;

    private bool editMode;
    public bool CanActivePlayer
    {
        // Player input may resume only when edit mode is off and NestMenu's common dialog is not
        // showing.
        get{return !editMode && !NestMenu.Instance.commonDialog.Show;}
    }

    public void SetPlayerActive(bool active)
    {
        // Scans the scene on every call, so controllers created later are also caught by the next
        // toggle.
        PlayerCharacterControl[] chars = FindObjectsOfType(typeof(PlayerCharacterControl)) as PlayerCharacterControl[];
        foreach(PlayerCharacterControl controller in chars)
            controller.enabled = active;
    }

    public bool EditMode
    {
        set{
            editMode = value;
            if(value == true)
                SetPlayerActive(false);
            else
                SetPlayerActive(true);
            
            // With no active player the camera keeps its current target, but controllers and
            // editMode have already been switched.
            InterPlayer player = LevelManager.Instance.ActivePlayer;
            if(player != null)
                CameraControl.Main.Target = (value? self : player.CameraTarget);
        }
        get{return editMode;}
    }

    private CameraTarget self;

    void Start()
    {
        self = GetComponent<CameraTarget>();
        // Replaces any inspector value of mouseMoveSpeed with 0.06 at startup.
        mouseMoveSpeed = 0.06f;
    }

    public float speed = 1f;
	public float mouseMoveSpeed = 0.06f;
	private int mouseMoveEdgeHeight = 100;
	private int mouseMoveEdgeWidth = 100;

    /// <summary>
    /// Screen areas where edge scrolling is suppressed. The single entry is rewritten every frame
    /// in Update.
    /// </summary>
    Rect[] mouseOverNoMoveRect = new Rect[1];
    
	void Update ()
    {
		if(!editMode)   //Map Follows the Player
		{
            InterPlayer player = LevelManager.Instance.ActivePlayer;
            if(player != null)
                this.transform.position = player.transform.position;
        }
        else    //Map Follows the Input
        {
            // Reads input from slot 1 of MuseInput.
            InputDriver driver = MuseInput.Instance[1];
            // Vertical maps to world y and Horizontal to world z, with x unchanged. Scaling by
            // deltaTime makes speed a rate in units per second.
            Vector3 target_pos = transform.position + new Vector3(0,driver.Vertical * Time.deltaTime * speed,
                driver.Horizontal * Time.deltaTime * speed) ;
			
			Vector2 mousePos = Input.mousePosition;
			
			// Recomputed each frame so the bands follow the resolution. At 1920x1080 the bands are
			// 162 px high and 345 px wide.
			mouseMoveEdgeHeight = (int)(Screen.height * 0.15f);
			mouseMoveEdgeWidth = (int)(Screen.width * 0.18f);
			
            // Mouse coordinates start at the bottom-left, so this 100x100 rect is the top-right
            // corner of the screen.
            mouseOverNoMoveRect[0].x = Screen.width - 100;
            mouseOverNoMoveRect[0].y = Screen.height - 100;
            mouseOverNoMoveRect[0].width = 100;
            mouseOverNoMoveRect[0].height = 100;

            bool isOverNoMoveRect = false;

            foreach (var rect in mouseOverNoMoveRect) {
                if (rect.Contains(mousePos)) {
                    isOverNoMoveRect = true;
                    break;
                }
            }

            if (!isOverNoMoveRect) {
                /* Mouse Up */
                if (mousePos.y > Screen.height - mouseMoveEdgeHeight && mousePos.y <= Screen.height)
                {
                    // The rate grows with depth into the band. At height 1080 with the mouse at
                    // the very top, the offset is 162, giving 162 * 0.06 = 9.72 units per second.
                    target_pos.y += (mousePos.y - Screen.height + mouseMoveEdgeHeight) * Time.deltaTime * mouseMoveSpeed;
                }
                /* Mouse Down */
                if (mousePos.y < mouseMoveEdgeHeight && mousePos.y >= 0)
                {
                    // The offset is negative here. At y = 0 it is -162, so the target moves down
                    // at 9.72 units per second.
                    target_pos.y += (mousePos.y - mouseMoveEdgeHeight) * Time.deltaTime * mouseMoveSpeed;
                }
                /* Mouse Right */
                if (mousePos.x > Screen.width - mouseMoveEdgeWidth && mousePos.x <= Screen.width)
                {
                    target_pos.z += (mousePos.x - Screen.width + mouseMoveEdgeWidth) * Time.deltaTime * mouseMoveSpeed;
                }
                /* Mouse Left */
                if (mousePos.x < mouseMoveEdgeWidth && mousePos.x >= 0)
                {
                    target_pos.z += (mousePos.x - mouseMoveEdgeWidth) * Time.deltaTime * mouseMoveSpeed;
                }
            }

            // A move that leaves the region is rejected whole rather than clamped, so scrolling
            // stops at the boundary.
            if (CanMove(target_pos))
                transform.position = target_pos;
        }
	}

    /// <summary>
    /// Casts an infinite ray from the position toward negative x against each editRegion collider
    /// in turn, returning true on the first hit. An empty editRegion always returns false.
    /// </summary>
    bool CanMove(Vector3 position)
    {
        // Filled by each Raycast but never read afterwards.
        RaycastHit info = new RaycastHit();
        
        foreach(var col in editRegion)
        {
            bool range = col.Raycast(new Ray(position,new Vector3(-1,0,0)),out info,Mathf.Infinity);
            if(range)
                return range;
        }
        return false;
    }
}
