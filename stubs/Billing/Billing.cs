// Stand-in for the app store's billing service: it takes no payment, so nothing is bought until the host reports a delivered purchase.
using System;

public static class Billing
{
    /// <summary>Raised with the product id of a purchase the store delivered.</summary>
    public static event Action<string> PurchaseDelivered;

    /// <summary>The host's call (a test's own purchase): the store delivers the product as paid.</summary>
    public static void DeliverPurchase(string productID)
    {
        if (PurchaseDelivered != null)
        {
            PurchaseDelivered(productID);
        }
    }
}
