/*
 * Opens the inventory in bag view, hiding the cursor-mode display and mission menu and switching
 * to select mode; if the inventory is already open in shop view, it only switches back to bag
 * view.
 */
using UnityEngine;

public class BurrowBtn : UIButton {

    /// <summary>
    /// Trigger when click
    /// </summary>
    protected override void OnClick() {
        base.OnClick();

        InventoryUI ui = NestMenu.Instance.inventoryUI;

        if (!ui.Show) {
            MouseCursorMode.IsShow = false;
            NestMissionMenu.Instance.IsShow = false;
            NestMenu.Instance.cursorMode = NestMenu.CursorMode.SELECT;
            ui.ShowShop = false;
            ui.Show = true;
        } else {
            if (ui.ShowShop) {
                ui.ShowShop = false;
            }
        }
    }
}
