using UnityEngine;

/// <summary>
/// Shows the currency price of an in-app item: the item it is showing.
/// </summary>
public class DisplayIAPCurrencyCost : MonoBehaviour
{
    public IAP.IAPItemID ItemID { get; set; }
}
