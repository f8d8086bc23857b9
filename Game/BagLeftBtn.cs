/*
 * On a left-button press, steps the parent InventoryUI's bag strip one icon back unless the strip
 * already sits at its start.
 */
using UnityEngine;

public class BagLeftBtn : UIButton {

    public override void OnMouseButtonDown(int iButton)
    {
        base.OnMouseButtonDown(iButton);

        InventoryUI ui = transform.parent.GetComponent<InventoryUI>();

        if (iButton != 0 || !ui.bagControl.CanDragRight) {
            return;
        }

        ui.bagControl.SlideRight = true;
    }
}
