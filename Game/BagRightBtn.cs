/*
 * On a left-button press, steps the parent InventoryUI's bag strip one icon forward unless the
 * strip has reached its scroll limit.
 */
using UnityEngine;

public class BagRightBtn : UIButton {

    public override void OnMouseButtonDown(int iButton)
    {
        base.OnMouseButtonDown(iButton);

        InventoryUI ui = transform.parent.GetComponent<InventoryUI>();

        if (iButton != 0 || !ui.bagControl.CanDragLeft) {
            return;
        }

        ui.bagControl.SlideRight = false;
    }
}
