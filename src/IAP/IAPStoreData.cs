using System.Collections.Generic;

namespace IAP
{
    /// <summary>
    /// What the products unlock: the item that sells each vehicle (a vehicle with none is free),
    /// and the items whose purchase includes another one.
    /// </summary>
    public static class IAPStoreData
    {
        public static readonly Dictionary<VehicleType, IAPItemID> vehiclesToIAPsMap = new Dictionary<VehicleType, IAPItemID>
        {
            { VehicleType.Car1, IAPItemID.iap_vehicle_Car1 },
            { VehicleType.Car2, IAPItemID.iap_vehicle_Car2 },
            { VehicleType.Car3, IAPItemID.iap_vehicle_Car3 },
            { VehicleType.Car4, IAPItemID.iap_vehicle_Car4 },
            { VehicleType.Car5, IAPItemID.iap_vehicle_Car5 },
            { VehicleType.Car6, IAPItemID.iap_vehicle_Car6 },
            { VehicleType.Car7, IAPItemID.iap_vehicle_Car7 },
            { VehicleType.Car8, IAPItemID.iap_vehicle_Car8 },
            { VehicleType.Car9, IAPItemID.iap_vehicle_Car9 }
        };

        /// <summary>
        /// Every item but the bundle is included in the bundle.
        /// </summary>
        public static readonly Dictionary<IAPItemID, IAPItemID[]> itemDependencies = new Dictionary<IAPItemID, IAPItemID[]>();

        static IAPStoreData()
        {
            foreach (IAPItemID item in System.Enum.GetValues(typeof(IAPItemID)))
            {
                if (item != IAPItemID.iap_unlock_all)
                {
                    itemDependencies[item] = new[] { IAPItemID.iap_unlock_all };
                }
            }
        }
    }
}
