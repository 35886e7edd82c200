namespace IAP
{
    /// <summary>
    /// The in-app products: the level packs, the vehicles for sale and the bundle that holds them
    /// all. The name is the product id the billing knows.
    /// </summary>
    public enum IAPItemID
    {
        iap_level_Baby,
        iap_level_Kids,
        iap_level_Fun,
        iap_vehicle_Car1,
        iap_vehicle_Car2,
        iap_vehicle_Car3,
        iap_vehicle_Car4,
        iap_vehicle_Car5,
        iap_vehicle_Car6,
        iap_vehicle_Car7,
        iap_vehicle_Car8,
        iap_vehicle_Car9,
        iap_unlock_all
    }
}
