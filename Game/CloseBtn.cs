/*
 * Hides the inventory and shows again the cursor-mode display and mission menu that BurrowBtn
 * hides.
 */
using UnityEngine;

public class CloseBtn : UIButton {

    /// <summary>
    /// Trigger when click
    /// </summary>
    protected override void OnClick() {
        base.OnClick();

        InventoryUI ui = NestMenu.Instance.inventoryUI;
        ui.Show = false;

        MouseCursorMode.IsShow = true;
        NestMissionMenu.Instance.IsShow = true;
    }
}
