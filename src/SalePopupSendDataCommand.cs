/*
 * Logs sale-popup-closed analytics when the button is pressed or, for a non-shop instance, when
 * Escape is released while "SalePopup" is the current popup and no ad is showing.
 */
using UnityEngine;
using System.Collections.Generic;

public class SalePopupSendDataCommand : ButtonCommand {
    public bool IsShopButton;

    protected override void HandlePressed(Button button)
    {
        base.HandlePressed(button);
        SendDataToServer();
    }

    public void SendDataToServer()
    {
        Debug.LogError("Sent");
        PluginManager.LogEvent("SALE_POPUP_CLOSED", new Dictionary<string, string> { { "Went_To_Shop", IsShopButton ? "1" : "0" } });
        // The flag goes into the event name itself via bool.ToString, so the name ends in "True"
        // or "False".
        PluginManager.LogEvent("SALE_POPUP_CLOSED_TO_SHOP_" + IsShopButton.ToString());
    }

    void Update()
    {
        if (!IsShopButton && Input.GetKeyUp(KeyCode.Escape) && MenuManager.Instance.CurrentPopupMenu != null && MenuManager.Instance.CurrentPopupMenu.name == "SalePopup" && !PluginManager.IsAdVisible())
            SendDataToServer();
    }
}
