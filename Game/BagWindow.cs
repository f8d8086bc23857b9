/*
 * Turns horizontal mouse drags inside this window into scrolling of whichever strip is showing,
 * the shop or the bag. Update arms a drag on a left press, DragBag moves the strip once the
 * pointer has travelled 5 pixels, and releasing the button clears BagBehavior.drag so the strip
 * snaps to an icon.
 */
using UnityEngine;

public class BagWindow : MonoBehaviour {
    private Vector2 lastPosition;
    private bool click;

    /// <summary>
    /// Use this for initialization
    /// </summary>
    protected void Start() {
    }

    /// <summary>
    /// Update is called once per frame
    /// </summary>
    public void Update() {
        if (Input.GetMouseButtonDown(0)) {
            Vector2 local = MouseLocation(Input.mousePosition);
            // Local coordinates run from 0 to 1 across the window; presses outside it, or on a
            // strip that cannot scroll either way, are ignored.
            if (local.x > 0 && local.y > 0 && local.x < 1 && local.y < 1) {
                InventoryUI ui = NestMenu.Instance.inventoryUI;
                BagBehavior bag = (ui.ShowShop) ? ui.shopControl : ui.bagControl;
                if (bag.CanDragLeft || bag.CanDragRight) {
                    lastPosition = Input.mousePosition;
                    click = true;
                }
            }
        }

        if (click) {
            InventoryUI ui = NestMenu.Instance.inventoryUI;
            BagBehavior bag = (ui.ShowShop) ? ui.shopControl : ui.bagControl;

            if (DragBag()) {
                bag.drag = true;
            }

            if (Input.GetMouseButtonUp(0)) {
                click = false;
                if (bag.drag) {
                    bag.drag = false;
                }
            }
        }
    }

    private bool DragBag() {
        float offset = Input.mousePosition.x - lastPosition.x;
        // Moves under 5 pixels leave lastPosition unchanged, so small jitter adds up: from x 100,
        // a move to 103 is ignored and a move to 106 slides.
        if (Mathf.Abs(offset) < 5) {
            return false;
        }
        InventoryUI ui = NestMenu.Instance.inventoryUI;
        BagBehavior bag = (ui.ShowShop) ? ui.shopControl : ui.bagControl;
 
        Vector2 lastLocal = MouseLocation(lastPosition);
        Vector2 nowLocal = MouseLocation(Input.mousePosition);

        float slide = nowLocal.x - lastLocal.x;
        if ((slide > 0 && bag.CanDragRight)
            || (slide < 0 && bag.CanDragLeft)) {
            bag.DragBag(slide);
        }

        lastPosition = Input.mousePosition;
        return true;
    }

    private void SlideBag(float passTime) {
    }

    /// <summary>
    /// Mouses the location.
    /// </summary>
    /// <returns>
    /// The location.
    /// </returns>
    /// <param name='mousePosition'>
    /// Mouse position.
    /// </param>
    private Vector2 MouseLocation(Vector2 mousePosition) {
        // Pixels become fractions of the screen, then are offset by the root's Position and
        // divided by its Scale. For example, x 600 on a 1000-pixel screen with Position 0.5 and
        // Scale 0.4 gives 0.25.
        UIRoot root = GetComponent<UIRoot>();
        Vector2 global = new Vector2(mousePosition.x / Screen.width,
            mousePosition.y / Screen.height);
        global -= root.Position;
        Vector2 local = new Vector2(global.x / root.Scale.x,
            global.y / root.Scale.y);
        return local;
    }
}
